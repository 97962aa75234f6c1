/*
 * シーン Game のレイアウト.
 * FadeManager on its own object (the first copy stays for Title and StageSelect, later ones destroy
 * themselves); the managers (GameManager with its data and panels, HistoryManager,
 * PartsPrefabManager); the stage:
 * 6x6 floor tiles with colliders, the left wall standing along z = 6 and the right wall along x = 6
 * (turned 90 degrees, so its local x runs along -z), each built of wallXY blocks one unit (two
 * levels) high, so that GameManager.CreateStage's ball starts in the wall at the board's edge; the
 * orthographic camera under the CameraControll pivot, seeing the whole board; and the HUD: stage
 * number, buttons, parts panels, operate panel, the popups and the TutorialManager with its markers.
 */
using UnityEngine;
using UnityEngine.UI;
using static PrefabLayout;

/// <summary>
/// Builds the Game scene in code, using the PrefabLayout helpers imported with "using static".
/// </summary>
public static class GameLayout
{
    public static void Build()
    {
        // Created with only the component type; no fields are set here.
        new GameObject("FadeManager", typeof(FadeManager));

        // マネージャー（GameManager の Awake が TutorialManager の Awake より先）
        var managers = new GameObject("GameManager", typeof(GameManager), typeof(HistoryManager), typeof(PartsPrefabManager));
        var game = managers.GetComponent<GameManager>();
        var history = managers.GetComponent<HistoryManager>();
        // Resources.Load returns null when "stage" or "clear" is missing from a Resources folder.
        game.StageData = Resources.Load<StageAsset>("stage");
        game.ClearData = Resources.Load<ClearAsset>("clear");
        // The scene starts on stage 1.
        game.StageNo = 1;
        new GameObject("Fps", typeof(Fps));

        // ステージ
        var stage = new GameObject(Define.GO_NAME_STAGE).transform;
        var floor = Obj("floor", stage).transform;
        var left = Obj("wall_left", stage).transform;
        var right = Obj("wall_right", stage).transform;
        // The left wall's origin sits at z = FLOOR_Y, so its blocks, at local z 0.5, stand just
        // beyond the board's far edge.
        left.localPosition = new Vector3(0, 0, Define.FLOOR_Y);
        right.localPosition = new Vector3(Define.FLOOR_X, 0, Define.FLOOR_Y);
        // After the 90-degree turn, local (a, b, c) maps to world (c, b, -a) plus the origin. A
        // block at local (x + 0.5, y + 0.5, 0.5) therefore lands at (FLOOR_X + 0.5, y + 0.5,
        // FLOOR_Y - x - 0.5). For example, x = 0 gives z = FLOOR_Y - 0.5.
        right.localRotation = Quaternion.Euler(0, 90, 0);
        for (int x = 0; x < Define.FLOOR_X; x++)
        {
            for (int y = 0; y < Define.FLOOR_Y; y++)
            {
                // The name joins the two digits, so (2, 3) becomes "Floor_normal23". The
                // BoxCollider gives raycasts something to hit.
                var tile = Obj("Floor_normal" + x + y, floor, typeof(BoxCollider)).transform;
                // Each tile is half a unit thick and centred at -0.25, so its top is at y 0, where
                // level 0 parts stand.
                tile.localPosition = new Vector3(x + 0.5f, -0.25f, y + 0.5f);
                tile.localScale = new Vector3(1, 0.5f, 1);
            }
            // Each wall block is one unit high and spans two levels. Block y covers levels 2y and
            // 2y + 1, and the loop runs STAGE_H / 2 blocks high.
            for (int y = 0; y < Define.STAGE_H / 2; y++)
            {
                Obj("wall" + x + y, left).transform.localPosition = new Vector3(x + 0.5f, y + 0.5f, 0.5f);
                // Both walls reuse the same local positions and names; only their parent's
                // transform differs.
                Obj("wall" + x + y, right).transform.localPosition = new Vector3(x + 0.5f, y + 0.5f, 0.5f);
            }
        }

        // カメラ（盤の中心を軸に 45 度、40 度見下ろす）
        var pivot = new GameObject("CameraControll");
        // The pivot stands over the middle of a 6 by 6 board and is turned 45 degrees so the board
        // is seen corner-on.
        pivot.transform.position = new Vector3(3, 1, 3);
        pivot.transform.rotation = Quaternion.Euler(0, 45, 0);
        var control = pivot.AddComponent<CameraControll>();
        var eye = Obj("Main Camera", pivot.transform);
        eye.tag = "MainCamera";
        eye.transform.localRotation = Quaternion.Euler(40, 0, 0);
        // Rotating (0, 0, -20) by the camera's own tilt puts the eye 20 units back along its view
        // line, so it looks straight at the pivot.
        eye.transform.localPosition = eye.transform.localRotation * new Vector3(0, 0, -20);
        control.Camera = eye.AddComponent<Camera>();
        control.Camera.orthographic = true;
        // In an orthographic camera, a size of 8 means half the view's height is 8 world units,
        // with no perspective.
        control.Camera.orthographicSize = 8;

        // HUD
        var hud = UI("HUD", null);
        var h = hud.transform;
        // The full-screen touch layer sends release to OnTouchUp and drag begin, move and end to
        // the camera control. It has no press or exit handlers.
        Events(UI("touch", h), null, control.OnTouchUp, null, control.OnDragStart, control.OnDrag, control.OnDragEnd);
        control.Stick = UI("stick", h);
        // The stick has an inner stick that starts hidden and a RawImage named natural.
        UI("stick", control.Stick.transform).SetActive(false);
        UI<RawImage>("natural", control.Stick.transform);

        // ヘッダー
        var header = UI("header", h).transform;
        var number = UI<Text>("StageNumber", header);
        number.text = "WORLD ";
        number.gameObject.AddComponent<StageNumber>();
        // Return, previous stage and next stage are wired straight to GameManager methods.
        Btn("back", header, game.OnReturn);
        Btn("prev", header, game.PrevStage);
        Btn("next", header, game.NextStage);

        // ポップアップ
        var hint = UI<Hint>("Hint", h);
        var failed = UI<Failed>("Failed", h);
        var clear = UI<Clear>("Clear", h);
        var screenShot = UI<ScreenShot>("ScreenShot", h);
        var gimmick = UI<TutorialGimmick>("TutorialGimmick", h);
        // The popups are created active here. Each one is hidden further down, after its children
        // are built.
        game.Hint = hint;
        game.FailedObject = failed;
        game.ClearObject = clear;
        game.GimmickTutorial = gimmick;
        // Both dialogs come from the same Review helper and differ only by name.
        game.Review = Review("Review", h);
        game.ReleaseStagePopup = Review("ReleaseStagePopup", h);

        // フッター
        var footer = UI("footer", h).transform;
        Circle("start", footer, game.OnStart);
        Circle("reset", footer, game.OnReset);
        // Only the hint circle button is kept, in GameManager._buttonHint.
        game._buttonHint = Circle("hint", footer, hint.OnHint);
        Circle("screenshot", footer, screenShot.OnOpen);
        Btn("undo", footer, history.Undo);
        Btn("trash", footer, game.OnDelete);
        // Btn gets no action here. The RedoButton component is added afterwards, and its OnTouch
        // is wired to the button.
        var redo = Btn("redo", footer, null).gameObject.AddComponent<RedoButton>();
        redo.GetComponent<Button>().onClick.AddListener(redo.OnTouch);
        redo.Image = redo.gameObject.AddComponent<RawImage>();
        redo.TextBack = UI<Text>("text", redo.transform);
        redo.TutorialPanel = UI("tutorial", redo.transform);
        redo.TutorialPanel.SetActive(false);

        // パーツパネル（置けるパーツごと）
        var select = UI("parts", h);
        game.PartsPanelSelect = select;
        // Makes one panel for each enum value from 0 up to but not including Goal, named by its
        // enum name. Each panel has its image, a count text, a mesh holder and a hidden disable
        // overlay.
        for (int i = 0; i < (int)Define.Parts.Goal; i++)
        {
            var panel = UI<PartsPanel>(((Define.Parts)i).ToString(), select.transform);
            panel.Parts = (Define.Parts)i;
            panel.gameObject.AddComponent<RawImage>();
            UI<Text>("num", panel.transform);
            UI("mesh", panel.transform);
            UI("disable", panel.transform).SetActive(false);
            // The parts panels react to press, release and pointer exit, not to drags.
            Events(panel.gameObject, panel.OnTouchDown, panel.OnTouchRelease, panel.OnPointerExit);
        }

        // 操作パネル（画面下 800 の中のフリックで向きを変える）
        var operate = UI<PartsPanelOperate>("operate", h);
        var o = operate.transform;
        game.PartsPanelOperate = operate;
        // The panel is a full-width area 800 high. With the default centre pivot, the offset of
        // 400 puts its bottom edge at the anchor.
        var rect = Size(operate.gameObject, Define.BASE_SCREEN_WIDTH, 800);
        rect.anchoredPosition = new Vector2(0, 400);
        // Four rules 90 degrees apart, each with a DegRange of 45 from Rule, call the flick
        // handlers by method name.
        operate.gameObject.AddComponent<Flick>().rules = new[] { Rule(45, "OnFlickRight"), Rule(135, "OnFlickDown"), Rule(225, "OnFlickLeft"), Rule(315, "OnFlickUp") };
        operate.PanelMesh = UI<PartsPanelMesh>("mesh", o);
        // The array has room for every kind up to Max, but only the entries below Goal are filled.
        // The rest stay null.
        operate.PanelMesh.PartsMesh = new GameObject[(int)Define.Parts.Max];
        for (int i = 0; i < (int)Define.Parts.Goal; i++)
        {
            operate.PanelMesh.PartsMesh[i] = UI(((Define.Parts)i).ToString(), operate.PanelMesh.transform);
            operate.PanelMesh.PartsMesh[i].SetActive(false);
        }
        Events(operate.PanelMesh.gameObject, operate.OnMeshTouchDown, operate.OnMeshTouchUp, null);
        operate.ButtonDecide = Btn("decide", o, operate.OnDecide);
        operate.ButtonCancel = Btn("cancel", o, operate.OnCancelButton);
        operate.ButtonDelete = Btn("delete", o, operate.OnDelete);
        operate.Arrow = UI<RawImage>("arrow", o);
        // Makes one arrow button for each direction, named by its enum name.
        for (int i = 0; i < (int)Define.Direction.Max; i++)
        {
            // The loop variable is copied because a C# for variable is shared by every closure.
            // Without the copy, every button would pass the final value of i.
            int dir = i;
            Btn(((Define.Direction)i).ToString(), operate.Arrow.transform, () => operate.OnArrow(dir));
        }
        operate.TutorialOk = UI("tutorial_ok", o);
        operate.TutorialOk.SetActive(false);

        // ヒント（子は開くまで非表示、step3 に答えの絵）
        hint.Hud = hud.AddComponent<Canvas>();
        // The hint is given the stage number and footer rects, set to 150 and 300 high.
        hint.StageNumber = Size(number.gameObject, Define.BASE_SCREEN_WIDTH, 150);
        hint.Footer = Size(footer.gameObject, Define.BASE_SCREEN_WIDTH, 300);
        hint.Bg = UI("bg", hint.transform);
        hint.Step1 = UI("step1", hint.transform);
        hint.Step2 = UI("step2", hint.transform);
        hint.Step3 = UI("step3", hint.transform);
        hint.Image = UI<Image>("image", hint.Step3.transform);
        Size(hint.Image.gameObject, Define.BASE_SCREEN_WIDTH, 1200);
        Btn("close", hint.Step3.transform, hint.OnClose);
        hint.Failed = failed.gameObject;
        // Hides every child built so far: bg and step1 to step3, with the image and close button
        // under step3.
        for (int i = 0; i < hint.transform.childCount; i++)
        {
            hint.transform.GetChild(i).gameObject.SetActive(false);
        }

        // 失敗
        failed.Hint = Btn("hint", failed.transform, hint.OnHint);
        Btn("retry", failed.transform, failed.OnRetry);
        Btn("close", failed.transform, failed.OnClose);
        // Deactivated only after its buttons exist, so it starts hidden with its children ready.
        failed.gameObject.SetActive(false);

        // クリア
        clear.SelectPanel = UI("select", clear.transform);
        var c = clear.SelectPanel.transform;
        // The next, close, stage select and screenshot buttons all sit under the select panel. The
        // twitter button is not stored.
        clear.NextStageButton = Btn("next", c, clear.OnNext);
        clear.Close = Btn("close", c, clear.OnClose);
        clear.StageSelect = Btn("stage_select", c, clear.OnStageSelect);
        clear.SSBtn = Btn("screenshot", c, clear.OnScreenShot);
        Btn("twitter", c, clear.OnButtonTwitter_Click);
        clear.WaitPanel = UI("wait", clear.transform);
        // The clear popup keeps the screenshot popup so it can reach it later.
        clear.SS = screenShot;
        clear.gameObject.SetActive(false);

        // スクリーンショットと共有メニュー
        var s = screenShot.transform;
        // ShareMenu sits on the screenshot object itself. Its Bg and Menu are child objects.
        var share = screenShot.gameObject.AddComponent<ShareMenu>();
        screenShot.Image = UI<Image>("image", s);
        screenShot.AdHeader = Size(UI("header", s), Define.BASE_SCREEN_WIDTH, 150);
        UI("share", s);
        Btn("close", s, screenShot.OnClose);
        Btn("save", s, screenShot.OnSave);
        Btn("open", s, share.OpenMenu);
        share.Bg = UI("bg", s);
        share.Menu = UI("menu", s);
        // The four share buttons sit one level down, under share_menu. The menu's close button
        // sits beside share_menu.
        var menu = UI("share_menu", share.Menu.transform).transform;
        Btn("twitter", menu, screenShot.OnTwitter);
        Btn("line", menu, screenShot.OnLine);
        Btn("instagram", menu, screenShot.OnInstagram);
        Btn("facebook", menu, screenShot.OnFacebook);
        Btn("close", share.Menu.transform, share.CloseMenu);
        screenShot.gameObject.SetActive(false);

        // ギミック説明
        gimmick.Image = UI<RawImage>("image", gimmick.transform);
        gimmick.Description = UI<Text>("description", gimmick.transform);
        Btn("close", gimmick.transform, gimmick.OnClose);
        gimmick.gameObject.SetActive(false);

        // レビュー依頼
        var comment = UI<ObrarexComment.CommentController>("Comment", h);
        comment.Panel = UI("panel", comment.transform);
        Btn("close", comment.Panel.transform, comment.CloseCommentPanel);
        comment.Panel.SetActive(false);
        // _commentController is private, so it is written through reflection by PrefabLayout.Set.
        Set(game, "_commentController", comment);

        // チュートリアル（ナビはこの下に出る）
        var tutorial = UI<TutorialManager>("Tutorial", h);
        // The tutorial's red markers are built under the operate panel, the clear select panel and
        // the parts panel, so each one is shown only when its parent is.
        tutorial.Message = UI<Text>("message", tutorial.transform);
        tutorial.RedArrow = UI("red_arrow", o);
        tutorial.RedNextWorld = UI("red_next", c);
        tutorial.RedPartsPanel = UI("red_panel", select.transform);
        tutorial.RedArrow.SetActive(false);
        tutorial.RedNextWorld.SetActive(false);
        tutorial.RedPartsPanel.SetActive(false);
        // The operate panel is hidden last, after the tutorial's red arrow has been placed under
        // it.
        operate.gameObject.SetActive(false);
    }

    /// <summary>丸ボタン（子 0 の位置が中心）</summary>
    static Button Circle(string name, Transform parent, UnityEngine.Events.UnityAction action)
    {
        // A CircleButton with one child, "image", which becomes child 0.
        var button = UI<CircleButton>(name, parent);
        button.onClick.AddListener(action);
        UI("image", button.transform);
        return button;
    }

    /// <summary>レビューダイアログ（本文と左右のボタン）</summary>
    static ReviewDialog Review(string name, Transform parent)
    {
        // Builds the box, the comment text and the left and right buttons, each button with a text
        // child, then hides the dialog.
        var dialog = UI<ReviewDialog>(name, parent);
        dialog.Box = UI("box", dialog.transform).GetComponent<RectTransform>();
        dialog.Comment = UI<Text>("comment", dialog.Box);
        dialog.ButtonL = UI<Text>("text", Btn("left", dialog.Box, dialog.OnLeftButton).transform);
        dialog.ButtonR = UI<Text>("text", Btn("right", dialog.Box, dialog.OnRightButton).transform);
        dialog.gameObject.SetActive(false);
        return dialog;
    }

    static Flick.FlickCallBackRule Rule(int deg, string callback)
    {
        // Every rule gets the same DegRange of 45. The callback is named as a string, not passed
        // as a delegate.
        return new Flick.FlickCallBackRule { Deg = deg, DegRange = 45, CallbackName = callback };
    }
}
