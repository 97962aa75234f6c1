/*
 * Defines the tutorial script format and builds two scripts as static lists of command records.
 * Each Data pairs a Cmd with an object Param whose type depends on the command: a Button for
 * ButtonOn and TapButton, a float for Wait and WaitFailed, an int for TapPanel and FontSize, an
 * int or int[] for OnViewFloor, a float[] pair for TapNaviOn, an int[] for PutParts and a
 * Define.Direction for TapArrow. The static constructor fills both lists once, before Tutorial1 or
 * Tutorial2 is first read, and whatever reads an entry has to cast its Param to the type used
 * here.
 */
using System.Collections.Generic;

/// <summary>
/// チュートリアルコマンド
/// </summary>
public class TutorialCommand {
    /// <summary>
    /// ボタンタイプ
    /// </summary>
    public enum Button {
        /// <summary>
        /// Members take the values 0 through 13 in the order listed; inside this class the name
        /// Button means this enum, since the file imports no UI namespace.
        /// </summary>
        Reset,
        ScreenShot,
        Start,
        Hint,
        Decide,
        Move,
        Delete,
        Close,
        NextWorld,
        WorldSelect,
        Back,
        Next,
        Stick,
        /// <summary>
        /// None is last, and no entry in these lists uses it.
        /// </summary>
        None,
    }
    /// <summary>
    /// コマンド
    /// </summary>
    public enum Cmd {
        /// <summary>
        /// メッセージ表示
        /// </summary>
        Text,

        /// <summary>
        /// メッセージ表示とボタンの表示
        /// </summary>
        TextTap,

        /// <summary>
        /// メッセージ表示のみ（タップ）
        /// </summary>
        TextTapOnly,

        /// <summary>
        /// メッセージ非表示
        /// </summary>
        TextHide,

        /// <summary>
        /// アイテムが配置完了してボール配置を行う
        /// </summary>
        StartBall,

        /// <summary>
        /// ブロックで視点移動
        /// </summary>
        OnViewFloor,

        /// <summary>
        /// ブロック視点終了
        /// </summary>
        OffViewFloor,

        /// <summary>
        /// ボタン表示
        /// </summary>
        ButtonOn,

        /// <summary>
        /// ボタン非表示
        /// </summary>
        ButtonOff,

        /// <summary>
        /// メッセージをタップすると指でナビを描く
        /// </summary>
        TapNaviOn,
 
        /// <summary>
        /// 指定したボタンをタップさせる
        /// </summary>
        TapButton,

        /// <summary>
        /// ブロックをタップ
        /// </summary>
        TapPanel,

        /// <summary>
        /// 矢印ボタンをタップ
        /// </summary>
        TapArrow,

        /// <summary>
        /// アイテムを決定する
        /// </summary>
        DecideParts,

        /// <summary>
        /// アイテムを置く
        /// </summary>
        PutParts,

        /// <summary>
        /// ボールのクリアを待つ
        /// </summary>
        WaitClear,

        /// <summary>
        /// ボールの落下を待つ
        /// </summary>
        WaitFailed,

        /// <summary>
        /// 設定パネルを閉じる
        /// </summary>
        ActClosePanel,

        /// <summary>
        /// タイマーまで待つ
        /// </summary>
        Wait,

        /// <summary>
        /// デモカメラを開始
        /// </summary>
        DemoCamera,

        /// <summary>
        /// フォントサイズ変更
        /// </summary>
        FontSize,
    }
    /// <summary>
    /// コマンドデータ
    /// </summary>
    public class Data {
        /// <summary>
        /// コマンド
        /// </summary>
        public Cmd Command;

        /// <summary>
        /// パラメータ
        /// </summary>
        public object Param;
    }
    /// <summary>
    /// ステージ１チュートリアル
    /// </summary>
    public static List<Data> Tutorial1;

    /// <summary>
    /// ステージ２チュートリアル
    /// </summary>
    public static List<Data> Tutorial2;

    // 静的コンストラクタ
    static TutorialCommand()
    {
        // 初回操作説明
        List<Data> tutorial1 = new List<Data>();

        // メッセージ コマンド
        tutorial1.Add(new Data() { Command = Cmd.ButtonOn, Param = TutorialCommand.Button.Start });
        // TutorialCommand.Button.Start here and Button.Start below name the same member. Button
        // steps come as a triple: ButtonOn shows the button, TapButton has the player tap it, and
        // ButtonOff, with no Param, follows.
        tutorial1.Add(new Data() { Command = Cmd.TapButton, Param = TutorialCommand.Button.Start });
        tutorial1.Add(new Data() { Command = Cmd.ButtonOff });
        // The first run of the ball is followed by WaitFailed with 0.5f; the second run near the
        // end uses WaitClear.
        tutorial1.Add(new Data() { Command = Cmd.StartBall });
        tutorial1.Add(new Data() { Command = Cmd.WaitFailed, Param = 0.5f });

        // In this list TapPanel and OnViewFloor take a plain int, whereas Tutorial2 gives
        // OnViewFloor an int[] of three, so the code reading OnViewFloor has to handle both types.
        tutorial1.Add(new Data() { Command = Cmd.TapPanel, Param = 0 });
        tutorial1.Add(new Data() { Command = Cmd.OnViewFloor, Param = 0 });
        tutorial1.Add(new Data() { Command = Cmd.Wait, Param = 1.5f });

        // Each OnViewFloor in both lists is closed by an OffViewFloor before the next view starts.
        tutorial1.Add(new Data() { Command = Cmd.OffViewFloor });
        tutorial1.Add(new Data() { Command = Cmd.OnViewFloor, Param = 1 });
        // The float pair is given just before the PutParts step it precedes.
        tutorial1.Add(new Data() { Command = Cmd.TapNaviOn, Param = new float[] { 256, 267 } });
        tutorial1.Add(new Data() { Command = Cmd.PutParts, Param = new int[] { 5, 2, 0 } });
        tutorial1.Add(new Data() { Command = Cmd.OffViewFloor });

        tutorial1.Add(new Data() { Command = Cmd.Wait, Param = 0.5f });
        tutorial1.Add(new Data() { Command = Cmd.TapArrow, Param = Define.Direction.Left });
        tutorial1.Add(new Data() { Command = Cmd.Wait, Param = 1f });
        tutorial1.Add(new Data() { Command = Cmd.ActClosePanel });

        // A second Start triple runs the ball again, this time followed by WaitClear and a 2f
        // Wait.
        tutorial1.Add(new Data() { Command = Cmd.ButtonOn, Param = Button.Start });
        tutorial1.Add(new Data() { Command = Cmd.TapButton, Param = Button.Start });
        tutorial1.Add(new Data() { Command = Cmd.ButtonOff });
        tutorial1.Add(new Data() { Command = Cmd.StartBall });
        tutorial1.Add(new Data() { Command = Cmd.WaitClear });
        tutorial1.Add(new Data() { Command = Cmd.Wait, Param = 2f });

        // 終了コマンド
        tutorial1.Add(new Data() { Command = Cmd.ButtonOn, Param = Button.Close });
        // Close is shown and hidden again with no TapButton between, unlike NextWorld, which the
        // player is made to tap as the final step.
        tutorial1.Add(new Data() { Command = Cmd.ButtonOff });
        tutorial1.Add(new Data() { Command = Cmd.ButtonOn, Param = Button.NextWorld });
        tutorial1.Add(new Data() { Command = Cmd.TapButton, Param = Button.NextWorld });
        tutorial1.Add(new Data() { Command = Cmd.ButtonOff });

        // 代入
        Tutorial1 = tutorial1;

        // 初回操作説明2
        List<Data> tutorial2 = new List<Data>();

        // メッセージ コマンド
        tutorial2.Add(new Data() { Command = Cmd.TapPanel, Param = 1 });
        // Tutorial2 repeats one block three times: TapPanel, OnViewFloor with an int[] of three,
        // TapNaviOn, PutParts with the same three values as that OnViewFloor, OffViewFloor, the
        // Decide button with DecideParts in place of TapButton, and ActClosePanel.
        tutorial2.Add(new Data() { Command = Cmd.OnViewFloor, Param = new int[] { 1, 5, 0 } });
        tutorial2.Add(new Data() { Command = Cmd.TapNaviOn, Param = new float[] { -340, 229 } });
        tutorial2.Add(new Data() { Command = Cmd.PutParts, Param = new int[] { 1, 5, 0 } });

        tutorial2.Add(new Data() { Command = Cmd.OffViewFloor });
        tutorial2.Add(new Data() { Command = Cmd.ButtonOn, Param = Button.Decide });
        tutorial2.Add(new Data() { Command = Cmd.DecideParts });
        tutorial2.Add(new Data() { Command = Cmd.ButtonOff });

        tutorial2.Add(new Data() { Command = Cmd.ActClosePanel });
        tutorial2.Add(new Data() { Command = Cmd.TapPanel, Param = 0 });
        tutorial2.Add(new Data() { Command = Cmd.OnViewFloor, Param = new int[] { 1, 5, 1 } });
        tutorial2.Add(new Data() { Command = Cmd.TapNaviOn, Param = new float[] { -340, 264 } });
        tutorial2.Add(new Data() { Command = Cmd.PutParts, Param = new int[] { 1, 5, 1 } });
 
        tutorial2.Add(new Data() { Command = Cmd.OffViewFloor });
        tutorial2.Add(new Data() { Command = Cmd.ButtonOn, Param = Button.Decide });
        tutorial2.Add(new Data() { Command = Cmd.DecideParts });
        tutorial2.Add(new Data() { Command = Cmd.ButtonOff });

        tutorial2.Add(new Data() { Command = Cmd.ActClosePanel });
        tutorial2.Add(new Data() { Command = Cmd.TapPanel, Param = 0 });
        tutorial2.Add(new Data() { Command = Cmd.OnViewFloor, Param = new int[] { 1, 4, 0 } });
        tutorial2.Add(new Data() { Command = Cmd.TapNaviOn, Param = new float[] { -250, 167 } });
        tutorial2.Add(new Data() { Command = Cmd.PutParts, Param = new int[] { 1, 4, 0 } });

        tutorial2.Add(new Data() { Command = Cmd.OffViewFloor });
        tutorial2.Add(new Data() { Command = Cmd.ButtonOn, Param = Button.Decide });
        tutorial2.Add(new Data() { Command = Cmd.DecideParts });
        tutorial2.Add(new Data() { Command = Cmd.ButtonOff });
        tutorial2.Add(new Data() { Command = Cmd.ActClosePanel });
        // After the third block the usual Start triple runs the ball, then WaitClear and a 2f Wait
        // as in Tutorial1.
        tutorial2.Add(new Data() { Command = Cmd.ButtonOn, Param = Button.Start });
        tutorial2.Add(new Data() { Command = Cmd.TapButton, Param = Button.Start });
        tutorial2.Add(new Data() { Command = Cmd.ButtonOff });
        tutorial2.Add(new Data() { Command = Cmd.StartBall });
        tutorial2.Add(new Data() { Command = Cmd.WaitClear });
        tutorial2.Add(new Data() { Command = Cmd.Wait, Param = 2f });

        // 終了コマンド
        tutorial2.Add(new Data() { Command = Cmd.FontSize, Param = 100 });
        // FontSize with 100 comes just before the final NextWorld triple; Tutorial1's ending has
        // no FontSize step.
        tutorial2.Add(new Data() { Command = Cmd.ButtonOn, Param = Button.NextWorld });
        tutorial2.Add(new Data() { Command = Cmd.TapButton, Param = Button.NextWorld });
        tutorial2.Add(new Data() { Command = Cmd.ButtonOff });

        // 代入
        Tutorial2 = tutorial2;
    }
}
