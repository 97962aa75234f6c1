/*
 * シーン Title のレイアウト.
 * Title's start and stage-select buttons, the BGM toggle (BGMSetting), the rotating Logo and the
 * DebugPanel's five save presets.
 */
using UnityEngine;
using UnityEngine.UI;
using static PrefabLayout;

public static class TitleLayout
{
    public static void Build()
    {
        // Title is added before any button because each button's handler is a method group bound
        // to this instance.
        var root = UI("Title", null);
        root.AddComponent<Canvas>();
        var title = root.AddComponent<Title>();
        var t = root.transform;
        Btn("start", t, title.OnButtonStart_Click);
        Btn("stage_select", t, title.OnButtonSelectStage_Click);
        UI<Logo>("logo", t);

        // BGM 設定
        var bgm = Btn("bgm", t, null).gameObject.AddComponent<BGMSetting>();
        bgm.Image = bgm.gameObject.AddComponent<RawImage>();
        bgm.BgmOn = Resources.Load<Texture>("ui/title_btn_bgm_on");
        bgm.BgmOff = Resources.Load<Texture>("ui/title_btn_bgm_off");
        bgm.GetComponent<Button>().onClick.AddListener(bgm.OnClick);

        // デバッグ
        var debug = UI<DebugPanel>("debug", t);
        // The five preset buttons are children of the DebugPanel object, so they share its active
        // state.
        Btn("init", debug.transform, debug.DebugSaveInit);
        Btn("all_open", debug.transform, debug.DebugSaveAllOpen);
        Btn("all_clear", debug.transform, debug.DebugSaveAllClear);
        Btn("tutorial_clear", debug.transform, debug.DebugSaveTutorialClear);
        Btn("under75", debug.transform, debug.DebugSaveUnder75);
    }
}
