/*
 * The flow around the stages: the start from Init, Title, stage select, the BGM setting, the debug
 * presets, the FPS counter, the fades and the persistent main object, the inspector buttons, and the
 * rules they rest on (FadeManager's callbacks and IsTransition, Define's helpers).
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using D = Define.Direction;

public class FlowTests
{
    const string Content = "StageSelect/panel/view/scroll/content";

    // What the host printed after the mark.
    static string Since(int mark) => GameRun.Output.Substring(mark);

    // Runs frames until the line is printed after the mark (at most max seconds).
    static void Until(string line, int mark, float max = 5f)
    {
        for (int i = 0; i < max * 30 && !Since(mark).Contains(line); i++) Host.Frame();
        Assert.Contains(line, Since(mark));
    }

    // Starts again on a copy of the save file of the last run.
    static void Restart()
    {
        string saved = Define.SAVE_FILE;
        GameRun.Start(data => File.Copy(saved, Path.Combine(data, "savedata.bin")), 0f);
    }

    // To Title as a person goes: stage select, then its back button (Title fades in).
    static int ToTitle()
    {
        SceneManager.LoadScene("StageSelect");
        Host.Wait(1f);
        int mark = GameRun.Output.Length;
        GameRun.Input("click StageSelect/back");
        Until("[scene] Title", mark);
        return mark;
    }

    // Init fades its splash in, sets up services and texts, then loads the recorded stage.
    [Fact]
    public void InitStartsServicesAndLoadsRecordedStage()
    {
        var desc = (string[])Define.GIMMICK_TUTORIAL_DESC.Clone();
        try
        {
            GameRun.Start();
            GameRun.Record(7);
            Application.systemLanguage = SystemLanguage.English;
            Restart();
            Host.Wait(0.5f);
            Assert.InRange(GameObject.Find("splash").GetComponent<CanvasGroup>().alpha, 0.4f, 0.6f);
            Assert.DoesNotContain("[ads]", GameRun.Output);

            Until("[scene] Game", 0);
            foreach (var line in new[] { "[ads] Init", "[ads] LoadBanner BOTTOM", "[ads] LoadInterstitial",
                "[analytics] FirstLogin", "[analytics] SelectStage 7", "[notification] WoodyBlock: New stages are waiting for you" })
                Assert.Contains(line, GameRun.Output);
            Assert.Equal("Riding on it turns the ball the way the arrow points", Define.GIMMICK_TUTORIAL_DESC[0]);
            Assert.Equal("Placing it lays a bridge between gimmicks", Define.GIMMICK_TUTORIAL_DESC[5]);
            Assert.Equal(7, GameManager.Instance.StageNo);
        }
        finally
        {
            Application.systemLanguage = SystemLanguage.Japanese;
            Array.Copy(desc, Define.GIMMICK_TUTORIAL_DESC, desc.Length);
        }
    }

    // Title plays BGM and fades in; presses during a fade do nothing; Start opens the recorded stage.
    [Fact]
    public void TitleStartsRecordedStage()
    {
        GameRun.Start();
        GameRun.Record(7);
        int mark = ToTitle();
        Host.Frame();
        Assert.False(FadeManager.Instance.IsTransition);
        GameRun.Input("click Title/start\nwait 1");
        Assert.DoesNotContain("[scene] Game", Since(mark));
        Assert.True(FadeManager.Instance.IsTransition);
        Assert.True(SoundManager.Instance.BgmSource.isPlaying);
        Assert.Equal(1f, SoundManager.Instance.BgmSource.volume, 3);

        mark = GameRun.Output.Length;
        GameRun.Input("click Title/start\nclick Title/stage_select");
        Until("[scene] Game", mark);
        Assert.DoesNotContain("[scene] StageSelect", Since(mark));
        Assert.Equal(7, GameManager.Instance.StageNo);
    }

    // The stage panels, the pages, the extra menu, back to Title, and a released stage opens Game.
    [Fact]
    public void StageSelectShowsPagesAndOpensStage()
    {
        var pageNum = typeof(StageSelect).GetField("_PageNum", BindingFlags.Static | BindingFlags.NonPublic);
        pageNum.SetValue(null, 0);   // the page is kept over visits (static)
        GameRun.Start();
        GameRun.Record(1, s =>
        {
            for (int i = 1; i <= 30; i++) s.Stage[i].IsReleased = true;
            foreach (int i in new[] { 1, 3, 5 }) s.Stage[i].IsClear = true;
        });
        SceneManager.LoadScene("Title");
        Host.Wait(1f);
        int mark = GameRun.Output.Length;
        GameRun.Input("click Title/stage_select");
        Until("[scene] StageSelect", mark);
        Host.Wait(1f);

        // 100 panels: 25 a page; released (or cleared) with number and tutorial mark, or locked.
        Transform Cell(int n) => GameObject.Find(Content + "/page" + (n - 1) / 25).transform
            .GetChild((n - 1) % 25 / 5).Find("panel_stage_child" + (n - 1) % 5);
        bool On(int n, string part) => Cell(n).Find(part).gameObject.activeSelf;
        Assert.Equal(27, Enumerable.Range(1, 100).Count(n => On(n, "release")));
        Assert.Equal(3, Enumerable.Range(1, 100).Count(n => On(n, "clear")));
        Assert.Equal(70, Enumerable.Range(1, 100).Count(n => On(n, "lock") && !On(n, "release") && !On(n, "clear")));
        Assert.True(On(1, "clear/up/tutorial"));
        Assert.False(Cell(1).Find("clear/up/clear").GetComponent<RawImage>().enabled);
        Assert.False(On(3, "clear/up/tutorial"));
        Assert.True(On(11, "release/up/tutorial"));
        Assert.False(On(12, "release/up/tutorial"));
        Assert.Equal("12", Cell(12).Find("release/down/num").GetComponent<Text>().text);
        Assert.Equal("5", Cell(5).Find("clear/down/num").GetComponent<Text>().text);

        // Pages: next, previous, a page button, swipes right (previous) and left (next); each scrolls there.
        var content = GameObject.Find(Content).transform;
        int from = 0;
        foreach (var (input, page) in new[] { ("click StageSelect/next", 1), ("click StageSelect/prev", 0),
            ("click StageSelect/page/page3", 3), ("drag StageSelect/panel/view/scroll 200 1000 800 1000", 2),
            ("drag StageSelect/panel/view/scroll 800 1000 200 1000", 3) })
        {
            GameRun.Input(input);
            Assert.InRange(content.localPosition.x, -1080f * Math.Max(from, page) + 1, -1080f * Math.Min(from, page) - 1);
            Host.Wait(1f);
            Assert.Equal(-1080f * page, content.localPosition.x, 1);
            Assert.True(GameObject.Find("StageSelect/page/page" + page + "/on").activeSelf, input);
            from = page;
        }
        Assert.False(GameObject.Find("StageSelect/next").GetComponent<Button>().interactable);

        GameRun.Input("click StageSelect/ext");
        Assert.NotNull(GameObject.Find("StageSelect/menu_ext"));
        GameRun.Input("click StageSelect/menu_ext/close");
        Assert.Null(GameObject.Find("StageSelect/menu_ext"));

        mark = GameRun.Output.Length;
        GameRun.Input("click StageSelect/back");
        Until("[scene] Title", mark);

        // Again: stage 12 (row 2 of page 0) is saved as the selection and opens Game.
        Host.Wait(1f);
        mark = GameRun.Output.Length;
        GameRun.Input("click Title/stage_select");
        Until("[scene] StageSelect", mark);
        Host.Wait(1f);
        GameRun.Input("click " + Content + "/page0/panel_stage(Clone)/panel_stage_child1/release#2");
        Until("[scene] Game", mark);
        Assert.Contains("[analytics] SelectStage 12", Since(mark));
        Assert.Equal(12, GameManager.Instance.StageNo);
        SaveManager.Instance.Load();
        Assert.Equal(12, SaveManager.Instance.Config.RecordSelectStageIndex);
        pageNum.SetValue(null, 0);
    }

    // The BGM toggle is saved and sets the music's volume, also at the next start.
    [Fact]
    public void BgmSettingIsSavedAndKept()
    {
        GameRun.Start();
        SceneManager.LoadScene("Title");
        Host.Wait(1f);
        Assert.Equal(1f, SoundManager.Instance.BgmSource.volume, 3);
        GameRun.Input("click Title/bgm\nwait 0.1");
        Assert.Equal(0f, SoundManager.Instance.BgmSource.volume);
        Assert.EndsWith("bgm_off", GameObject.Find("Title/bgm").GetComponent<RawImage>().texture.name);

        Restart();
        Host.Wait(4f);
        Assert.True(SoundManager.Instance.BgmSource.isPlaying);
        Assert.Equal(0f, SoundManager.Instance.BgmSource.volume);
        ToTitle();
        GameRun.Input("click Title/bgm\nwait 1");   // during the fade-in: ignored
        Assert.EndsWith("bgm_off", GameObject.Find("Title/bgm").GetComponent<RawImage>().texture.name);
        GameRun.Input("click Title/bgm\nwait 1");
        Assert.Equal(1f, SoundManager.Instance.BgmSource.volume, 3);
        SaveManager.Instance.Load();
        Assert.True(SaveManager.Instance.Config.IsBgm);
    }

    // Each debug preset rebuilds the save data from scratch and reloads the scene.
    [Fact]
    public void DebugPresetsRebuildSaveAndReload()
    {
        GameRun.Start();
        SceneManager.LoadScene("Title");
        Host.Wait(1f);
        var presets = new (string name, Func<SaveManager, bool> check)[]
        {
            ("all_clear", s => s.Stage[100].IsClear && s.Stage[100].IsHint && s.BonusStage[8].IsClear && s.Config.IsTutorial2),
            ("all_open", s => s.Stage[100].IsReleased && !s.Stage[100].IsClear && s.BonusStage[8].IsReleased && !s.BonusStage[8].IsClear),
            ("tutorial_clear", s => s.Stage[1].IsClear && s.Stage[2].IsClear && s.Stage[20].IsReleased && !s.Stage[21].IsReleased
                && !s.Stage[3].IsClear && s.BonusStage[2].IsReleased && !s.BonusStage[3].IsReleased && s.Config.IsTutorial1),
            ("under75", s => s.Stage[75].IsReleased && !s.Stage[76].IsReleased && !s.Stage[1].IsClear && s.BonusStage[8].IsReleased),
            ("init", s => s.Stage[1].IsReleased && !s.Stage[2].IsReleased && !s.BonusStage[1].IsReleased && !s.Config.IsTutorial1),
        };
        foreach (var (name, check) in presets)
        {
            int mark = GameRun.Output.Length;
            GameRun.Input("click Title/debug/" + name);
            Until("[scene] Title", mark, 0.2f);
            SaveManager.Instance.Load();
            Assert.True(check(SaveManager.Instance), name);
        }
    }

    // The FPS counter counts the frames of each half second and shows them on the screen.
    [Fact]
    public void FpsCounts()
    {
        GameRun.Start();
        GameRun.Input("wait 1\nscreen");
        Assert.Contains("gui \"fps:30.00\"", GameRun.Output);
    }

    // The main object survives the loads and a second one destroys itself; the logo turns.
    [Fact]
    public void MainPersistsAndLogoTurns()
    {
        GameRun.Start();
        var main = GameObject.Find("Main");
        var fade = FadeManager.Instance;
        Assert.Null(GameObject.Find("InitManager"));   // the Init scene's own objects are gone
        main.name = "Main0";
        SceneManager.LoadScene("Init");
        Host.Frame();
        Assert.Null(GameObject.Find("Main"));
        Assert.Same(main, GameObject.Find("Main0"));
        Host.Wait(4f);
        Assert.Same(fade, FadeManager.Instance);

        SceneManager.LoadScene("Title");
        Host.Wait(1f);
        Assert.Equal(340f, GameObject.Find("Title/logo").transform.localEulerAngles.z, 1);
    }

    // Each [Button] field's method exists and, called as the editor calls it, does its work.
    [Fact]
    public void InspectorButtonsRunTheirMethods()
    {
        var buttons = typeof(GameManager).Assembly.GetTypes()
            .SelectMany(t => t.GetFields().SelectMany(f => f.GetCustomAttributes<ButtonAttribute>().Select(a => (t, a))))
            .ToList();
        Assert.Equal(new[] { "GameManager.Jump", "SaveManager.Load", "SaveManager.Reset", "SaveManager.Save" },
            buttons.Select(b => b.t.Name + "." + b.a.Function).OrderBy(s => s));
        void Press(object target, string function)
        {
            var a = buttons.Single(b => b.t == target.GetType() && b.a.Function == function).a;
            var m = target.GetType().GetMethod(a.Function, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, a.Parameters.Select(p => p.GetType()).ToArray(), null);
            Assert.NotNull(m);
            m.Invoke(target, a.Parameters);
        }
        int Recorded() => BitConverter.ToInt32(File.ReadAllBytes(Define.SAVE_FILE), 0);

        GameRun.Start();
        var save = SaveManager.Instance;
        save.Config.RecordSelectStageIndex = 9;
        Press(save, "Save");
        Assert.Equal(9, Recorded());
        Press(save, "Reset");
        Assert.Equal(1, save.Config.RecordSelectStageIndex);
        Assert.False(save.Stage[1].IsReleased);
        Press(save, "Load");
        Assert.Equal(9, save.Config.RecordSelectStageIndex);
        Assert.True(save.Stage[1].IsReleased);

        int mark = GameRun.Output.Length;
        Press(GameManager.Instance, "Jump");
        Until("[scene] Game", mark);
        Assert.Equal(1, Recorded());
        Assert.Equal(1, GameManager.Instance.StageNo);
    }

    // FadeManager: alpha over time, IsTransition, callbacks once, the latest fade's callback wins.
    [Fact]
    public void FadeCallbacksAndTransition()
    {
        GameRun.Start();
        var fade = FadeManager.Instance;
        Assert.True(fade.IsTransition);
        int outs = 0, ins = 0, lost = 0;
        fade.BlackOut(1f, () => lost++);
        fade.BlackOut(0.5f, () => outs++);
        Assert.False(fade.IsTransition);
        Assert.True(fade.IsFade());
        Host.Wait(0.2f);
        Assert.Equal(0.4f, GUI.color.a, 3);
        Assert.Equal(0, outs);
        Host.Wait(1f);
        Assert.Equal(1, outs);
        Assert.Equal(0, lost);
        Assert.False(fade.IsFade());
        Assert.False(fade.IsTransition);

        fade.BlackIn(0.5f, () => ins++);
        Host.Wait(0.2f);
        Assert.Equal(0.6f, GUI.color.a, 3);
        Assert.False(fade.IsTransition);
        Host.Wait(1f);
        Assert.Equal(1, ins);
        Assert.True(fade.IsTransition);
        Assert.Equal(0f, GUI.color.a);

        // A zero-length fade ends on its first frame.
        fade.BlackOut(0f, () => outs++);
        Host.Frame();
        Assert.Equal(2, outs);
        Assert.Equal(1f, GUI.color.a);

        // A callback that starts the next fade keeps that fade's callback.
        fade.BlackOut(0f, () => fade.BlackIn(0.5f, () => ins++));
        Host.Wait(1f);
        Assert.Equal(2, ins);
    }

    // Define: opposite directions (Max falls back to Down) and stage names of worlds and bonus stages.
    [Fact]
    public void DefineHelpers()
    {
        Assert.Equal(new[] { D.Up, D.Down, D.Left, D.Right, D.Down },
            new[] { D.Down, D.Up, D.Right, D.Left, D.Max }.Select(Define.ReverseDirection));
        Assert.Equal("World12", Define.StageName(12));
        Assert.Equal("Bonus0", Define.StageName(1000));
        Assert.Equal("Bonus3", Define.StageName(1003));
    }
}
