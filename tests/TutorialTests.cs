/*
 * Tutorials and the Game scene's popups, pressed as a person presses them: the tutorials of stages 1
 * and 2 played through and their gating (a press outside the current step does nothing), the gimmick
 * tutorial, the hint, the screenshot and its shares, the review dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TutorialCommand;

public class TutorialTests
{
    static TutorialManager Tm => TutorialManager.Instance;
    static GameManager Game => GameManager.Instance;

    /// <summary>Runs frames until done (fails after the seconds).</summary>
    static void Until(Func<bool> done, float seconds = 20f)
    {
        for (int i = 0; i < seconds * 30 && !done(); i++) Host.Frame();
        Assert.True(done(), "stuck at " + Tm.CurrentCmd + "\n" + GameRun.Output);
    }

    static void UntilStep(Cmd cmd) => Until(() => Tm.CurrentCmd == cmd);

    /// <summary>Boots, then opens the stage with both tutorials recorded as done.</summary>
    static void Open(int stage)
    {
        GameRun.Start();
        GameRun.Record(stage, s => { s.Config.IsTutorial1 = s.Config.IsTutorial2 = true; s.Stage[stage].IsReleased = true; });
        SceneManager.LoadScene("Game");
        Host.Wait(3f);
    }

    static bool Active(string path) => GameRun.Find(path) != null;

    [Fact]
    public void Tutorials1And2PlayedThroughFromFreshStart()
    {
        GameRun.Start();
        Assert.Equal(1, Game.StageNo);
        Assert.True(Tm.IsTutorial);

        // 1: start (the ball breaks), pick the half slope, put it on the red cell, turn it left, start
        GameRun.Input("click HUD/footer/start");
        UntilStep(Cmd.TapPanel);
        GameRun.Input("click HUD/parts/HalfSlope");
        UntilStep(Cmd.PutParts);
        GameRun.Tap(new Vector3(5.5f, 0.05f, 2.5f));
        UntilStep(Cmd.TapArrow);
        GameRun.Input("click HUD/operate/arrow/Left");
        UntilStep(Cmd.TapButton);
        GameRun.Input("wait 0.1\nclick HUD/footer/start");
        Until(() => Tm.CurrentCmd == Cmd.TapButton && (Button)Tm.CurrentParam == Button.NextWorld);
        // only the next-world button of the clear window answers
        GameRun.Input("wait 0.1\nclick HUD/Clear/select/close\nclick HUD/Clear/select/stage_select\nclick HUD/Clear/select/screenshot\nwait 1");
        Assert.True(Active("HUD/Clear") && !Active("HUD/ScreenShot"));
        GameRun.Input("click HUD/Clear/select/next\nwait 3");
        Assert.Equal(2, Game.StageNo);
        Assert.True(SaveManager.Instance.Config.IsTutorial1);   // read back from the file by the new scene
        Assert.True(Tm.IsTutorial);

        // 2: half block on (1,5), half slope on it, half slope on (1,4), each decided; start
        var steps = new[] { ("HalfBlock", new Vector3(1.5f, 0.05f, 5.5f)), ("HalfSlope", new Vector3(1.5f, 0.55f, 5.5f)), ("HalfSlope", new Vector3(1.5f, 0.05f, 4.5f)) };
        foreach (var (panel, cell) in steps)
        {
            UntilStep(Cmd.TapPanel);
            GameRun.Input("click HUD/parts/" + panel);
            UntilStep(Cmd.PutParts);
            GameRun.Tap(cell);
            UntilStep(Cmd.DecideParts);
            GameRun.Input("wait 0.1\nclick HUD/operate/decide");
        }
        UntilStep(Cmd.TapButton);
        GameRun.Input("wait 0.1\nclick HUD/footer/start");
        Until(() => Tm.CurrentCmd == Cmd.TapButton && (Button)Tm.CurrentParam == Button.NextWorld);
        GameRun.Input("wait 0.1\nclick HUD/Clear/select/next\nwait 3");
        Assert.Equal(3, Game.StageNo);
        Assert.True(SaveManager.Instance.Config.IsTutorial2);
        Assert.False(Tm.IsTutorial);
        Assert.DoesNotContain("[error]", GameRun.Output);
    }

    [Fact]
    public void TutorialStepGatesButtonsPanelsCellsAndArrows()
    {
        GameRun.Start();
        // step "tap start": a panel does nothing; reset, hint and screenshot are hidden
        GameRun.Input("click HUD/parts/HalfSlope\nwait 0.5");
        Assert.Equal(Define.Parts.None, Game.SelectParts);
        Assert.Equal(Cmd.TapButton, Tm.CurrentCmd);
        Assert.False(Active("HUD/footer/reset") || Active("HUD/footer/hint") || Active("HUD/footer/screenshot"));

        // step "tap the half slope panel": start does nothing
        GameRun.Input("click HUD/footer/start");
        UntilStep(Cmd.TapPanel);
        GameRun.Input("click HUD/footer/start\nwait 0.5");
        Assert.Equal(Cmd.TapPanel, Tm.CurrentCmd);
        Assert.True(Game.IsEnableButton);

        // step "put on (5,2)": another cell does nothing
        GameRun.Input("click HUD/parts/HalfSlope");
        UntilStep(Cmd.PutParts);
        GameRun.Tap(new Vector3(3.5f, 0.05f, 3.5f));
        Host.Wait(0.5f);
        Assert.False(Game.IsSetObject(3, 3, 0));
        Assert.Equal(Cmd.PutParts, Tm.CurrentCmd);

        // step "turn left": the up arrow, an upward flick, decide and cancel do nothing; a left flick does
        GameRun.Tap(new Vector3(5.5f, 0.05f, 2.5f));
        UntilStep(Cmd.TapArrow);
        GameRun.Input("wait 0.1\nclick HUD/operate/arrow/Up\nswipe 600 300 400 500\nclick HUD/operate/decide\nclick HUD/operate/cancel\nwait 0.2");
        Assert.Equal(Cmd.TapArrow, Tm.CurrentCmd);
        Assert.Equal(Define.Direction.Down, Game.GetParts(5, 2, 0).Dir);
        Assert.True(Game.PartsPanelOperate.gameObject.activeSelf);
        GameRun.Input("swipe 600 500 400 300\nwait 0.2");
        Assert.NotEqual(Cmd.TapArrow, Tm.CurrentCmd);
        Assert.Equal(Define.Direction.Left, Game.GetParts(5, 2, 0).Dir);

        // stage 2, step "tap the half block panel": the half slope panel does nothing
        GameRun.Record(2, s => s.Config.IsTutorial1 = true);
        SceneManager.LoadScene("Game");
        Host.Wait(3f);
        Assert.Equal(Cmd.TapPanel, Tm.CurrentCmd);
        GameRun.Input("click HUD/parts/HalfSlope\nwait 0.5");
        Assert.Equal(Define.Parts.None, Game.SelectParts);
        Assert.Equal(Cmd.TapPanel, Tm.CurrentCmd);
    }

    [Fact]
    public void GimmickTutorialFirstTimeOnlyInTheLanguage()
    {
        try
        {
            GameRun.Start(d => Application.systemLanguage = SystemLanguage.English);
            GameRun.Record(3, s => { s.Config.IsTutorial1 = s.Config.IsTutorial2 = true; s.Stage[3].IsReleased = true; });
            SceneManager.LoadScene("Game");
            Host.Wait(3f);
            var gimmick = Game.GimmickTutorial;
            Assert.True(gimmick.gameObject.activeSelf);
            Assert.Equal("Riding on it turns the ball the way the arrow points", gimmick.Description.text);
            // the arrow's pictures take turns
            var names = Define.TEXTURE_TUTORIAL_ARROW.Select(p => p.Substring(p.LastIndexOf('/') + 1)).ToList();
            var seen = new HashSet<string>();
            for (int i = 0; i < 30; i++, Host.Frame()) seen.Add(gimmick.Image.texture.name);
            Assert.True(seen.Count >= 3 && seen.All(names.Contains), string.Join(",", seen));

            GameRun.Input("click HUD/TutorialGimmick/close\nwait 0.2");
            Assert.False(Active("HUD/TutorialGimmick"));
            // opened again for another gimmick: its own text and pictures
            gimmick.OnOpen(4);
            Host.Frame();
            Assert.Equal(Define.GIMMICK_TUTORIAL_DESC[4], gimmick.Description.text);
            Assert.Same(Resources.Load<Texture>(Define.TEXTURE_TUTORIAL_SWITCH[0]), gimmick.Image.texture);
            GameRun.Input("click HUD/TutorialGimmick/close\nwait 0.2");
            // next stage and back: not shown again
            GameRun.Input("click HUD/header/next\nwait 3\nclick HUD/header/prev\nwait 3");
            Assert.Equal(3, Game.StageNo);
            Assert.False(Active("HUD/TutorialGimmick"));
        }
        finally
        {
            Application.systemLanguage = SystemLanguage.Japanese;
        }
    }

    [Fact]
    public void HintShowsAnswerAfterRewardedVideo()
    {
        Open(5);
        Assert.False(SaveManager.Instance.Stage[5].IsHint);
        GameRun.Input("click HUD/footer/hint\nwait 0.2");
        Assert.Contains("[ads] ShowRewardedVideo", GameRun.Output);
        Assert.True(Active("HUD/Hint/step3/image"));
        Assert.Same(Game.Hint.AnswerTex, Game.Hint.Image.sprite.texture);
        Assert.Contains("[analytics] HintStage 5", GameRun.Output);
        SaveManager.Instance.Load();
        Assert.True(SaveManager.Instance.Stage[5].IsHint);
        GameRun.Input("click HUD/Hint/step3/close\nwait 0.2");
        Assert.False(Active("HUD/Hint/step3"));
        Assert.False(Game.IsGUI);

        // saving a later stage's answer pads the list; a padded stage has no answer to load
        Game.StageNo = 90;
        Game.ClearData.Save();
        Game.StageNo = 80;
        Assert.Null(Record.Exception(() => Game.ClearData.Load()));
    }

    static void AssertPng(string file)
    {
        var head = File.ReadAllBytes(file).Take(8);
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, head);
    }

    [Fact]
    public void ScreenShotSavedAsPngSharedAndDeleted()
    {
        Open(2);
        string data = Application.persistentDataPath, ss = data + "/ss.png";
        var share = Game.ClearObject.SS.GetComponent<ShareMenu>();

        // the clear window: tweet, then its screenshot
        Game.ClearData.Load();
        Game.StartBall();
        Until(() => Active("HUD/Clear"));
        GameRun.Input("click HUD/Clear/select/twitter\nclick HUD/Clear/select/screenshot\nwait 1");
        Assert.Contains("[share] Twitter ", GameRun.Output);
        Assert.False(Active("HUD/Clear"));
        Assert.True(Active("HUD/ScreenShot/image"));
        Assert.Equal(new Vector2(742f, 1200f), Game.ClearObject.SS.Image.rectTransform.sizeDelta);
        AssertPng(ss);

        // Twitter gets a copy
        GameRun.Input("click HUD/ScreenShot/open\nclick HUD/ScreenShot/menu/share_menu/twitter\nwait 0.2");
        string tweet = GameRun.Output.Split('\n').Last(l => l.StartsWith("[share] startActivity"));
        Assert.Contains("package=com.twitter.android", tweet);
        Assert.Contains("stream=file://" + share.ImagePath, tweet);
        Assert.StartsWith(ss + "_", share.ImagePath);
        AssertPng(share.ImagePath);
        Assert.False(Active("HUD/ScreenShot/menu"));
        string copy = share.ImagePath;

        // the gallery gets a copy in Pictures
        GameRun.Input("click HUD/ScreenShot/save");
        AssertPng(data + "/Pictures/ss.png_copy");
        Assert.False(File.Exists(ss + "_copy"));

        // LINE gets a copy
        GameRun.Input("click HUD/ScreenShot/open\nclick HUD/ScreenShot/menu/share_menu/line\nwait 0.2");
        Assert.StartsWith(ss + "_", share.ImagePath);
        Assert.False(Active("HUD/ScreenShot/menu"));

        // closing deletes the pictures
        GameRun.Input("click HUD/ScreenShot/close\nwait 0.2");
        Assert.False(Active("HUD/ScreenShot"));
        Assert.False(File.Exists(ss) || File.Exists(copy));
        Assert.False(Game.IsGUI);

        // next stage: the footer's screenshot shared to Instagram
        GameRun.Input("click HUD/header/next\nwait 3\nclick HUD/footer/screenshot\nwait 1");
        share = Game.ClearObject.SS.GetComponent<ShareMenu>();
        GameRun.Input("click HUD/ScreenShot/open\nclick HUD/ScreenShot/menu/share_menu/instagram\nwait 0.2");
        Assert.StartsWith(ss + "_", share.ImagePath);
        AssertPng(ss);
        Assert.False(Active("HUD/ScreenShot/menu"));
        Assert.DoesNotContain("[error]", GameRun.Output);
    }

    [Fact]
    public void LineAndInstagramShareACopyAndTheSaveStillWorks()
    {
        Open(2);
        string data = Application.persistentDataPath;
        // the picture that the latest plugin call of the method hands on
        Func<string, string> shared = method => GameRun.Output.Split('\n').Last(l => l.StartsWith("[android] " + method + " ")).Split(' ').Last();
        GameRun.Input("click HUD/footer/screenshot\nwait 1\nclick HUD/ScreenShot/menu/share_menu/line\nwait 0.2");
        AssertPng(shared("ShareLine"));
        GameRun.Input("click HUD/ScreenShot/open\nclick HUD/ScreenShot/menu/share_menu/instagram\nwait 0.2");
        AssertPng(shared("ShareInstagram"));
        GameRun.Input("click HUD/ScreenShot/open\nclick HUD/ScreenShot/save\nwait 0.2");
        AssertPng(data + "/Pictures/ss.png_copy");
        Assert.DoesNotContain("[error]", GameRun.Output);
    }

    [Fact]
    public void ReviewDialogButtonsCloseAndRunTheirAction()
    {
        Open(5);
        string pressed = "";
        var dialog = Game.Review;
        dialog.OnOpen("Do you like it?", "Later", "Review", () => pressed += "L", () => pressed += "R");
        Host.Frame();
        Assert.Equal("Do you like it?", dialog.Comment.text);
        Assert.Equal("Later", dialog.ButtonL.text);
        Assert.Equal("Review", dialog.ButtonR.text);
        GameRun.Input("click HUD/Review/box/left");
        Assert.False(Active("HUD/Review"));
        dialog.OnOpen("Do you like it?", "Later", "Review", () => pressed += "L", () => pressed += "R");
        GameRun.Input("click HUD/Review/box/right");
        Assert.False(Active("HUD/Review"));
        Assert.Equal("LR", pressed);
    }
}
