/*
 * シーン StageSelect のレイアウト.
 * StageSelect with its scroll view (the CustomScrollRect three levels below it, whose content holds
 * page0 .. page3 one screen apart), the page buttons with on/off marks, the scrollbar, next and
 * previous, the extra menu with its close button, and back to the title.
 */
using UnityEngine;
using UnityEngine.UI;
using static PrefabLayout;

public static class StageSelectLayout
{
    public static void Build()
    {
        var root = UI("StageSelect", null);
        root.AddComponent<Canvas>();
        var select = root.AddComponent<StageSelect>();
        var t = root.transform;

        // スクロール（StageSelect/panel/view/scroll）
        var scroll = UI<CustomScrollRect>("scroll", UI("view", UI("panel", t).transform).transform);
        var content = UI("content", scroll.transform);
        scroll.content = content.GetComponent<RectTransform>();
        select.ScrollViewContext = content.transform;

        // ページとページボタン
        select.PageButton = UI("page", t);
        for (int i = 0; i < 4; i++)
        {
            int page = i;
            UI("page" + i, content.transform).transform.localPosition = new Vector3(Define.BASE_SCREEN_WIDTH * i, 0, 0);
            var button = Btn("page" + i, select.PageButton.transform, () => select.OnPageButton(page));
            UI("on", button.transform);
            UI("off", button.transform);
        }
        select.ScrollBar = UI<Scrollbar>("scrollbar", t);
        select.NextButton = Btn("next", t, select.OnNextButton);
        select.PrevButton = Btn("prev", t, select.OnPrevButton);
        Btn("back", t, select.OnTouchTop);

        // エクストラメニュー
        Btn("ext", t, select.OnTouchExt);
        select.MenuExt = UI("menu_ext", t);
        Btn("close", select.MenuExt.transform, select.OnTouchExtClose);
        select.MenuExt.SetActive(false);
    }
}
