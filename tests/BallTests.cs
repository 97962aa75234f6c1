/*
 * The stage and the ball through the start: the stage built from its data, the clear by the start
 * button, failure and restart, reset / previous / next / back, and the ball's rules: reversal, a fall's
 * landing level, elevators, the conveyor, the tunnel's exit, the switch, PartsBridge's footing. Stages
 * are shipped ones or an entry rewritten from JSON before the scene loads; parts are placed by
 * ClearAsset.Load from the stage's ClearData entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using D = Define.Direction;
using Parts = Define.Parts;

public class BallTests
{
    record struct P(int X, int Y, int H, D Dir, Vector3 Pos, float Speed, Ball Ball);

    /// <summary>Boots into stage n (its entry overwritten from JSON, ' for ") with the tutorials seen.</summary>
    static GameManager Play(int n, string stage = null, Action<SaveManager> save = null) => GameRun.PlayStage(n, s =>
    {
        if (stage != null)
        {
            JsonUtility.FromJsonOverwrite(stage.Replace('\'', '"'), Resources.Load<StageAsset>("stage").Stage[n]);
        }
        save?.Invoke(s);
    });

    /// <summary>Places parts (x, y, h, part, dir; five numbers each) as the stage's answer.</summary>
    static void Place(params int[] p)
    {
        var data = new List<ClearAsset.SetData>();
        for (int i = 0; i < p.Length; i += 5)
        {
            data.Add(new ClearAsset.SetData { x = p[i], y = p[i + 1], h = p[i + 2], parts = (Parts)p[i + 3], dir = (D)p[i + 4] });
        }
        var game = GameManager.Instance;
        game.ClearData.Clear[game.StageNo] = new ClearAsset.SetDataArray { data = data };
        game.ClearData.Load();
    }

    static Ball Ball => GameObject.Find("ball").GetComponent<Ball>();

    /// <summary>Presses start and logs the ball every frame.</summary>
    static List<P> Run(float seconds)
    {
        GameRun.Input("click HUD/footer/start");
        var log = new List<P>();
        for (int i = 0; i < seconds * 30; i++)
        {
            var b = Ball;
            log.Add(new P(b.X, b.Y, b.H, b.Dir, b.transform.position, b.Speed, b));
            Host.Frame();
        }
        return log;
    }

    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 30 * 20 && !done(); i++) Host.Frame();
    }

    static int Num(Parts part)
    {
        GameManager.Instance.GetPartsInfo(part, out int num);
        return num;
    }

    static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;

    static int Count(string line) => GameRun.Output.Split('\n').Count(l => l.Trim() == line);

    [Fact]
    public void StageBuildsFromItsData()
    {
        var game = Play(4, "{'Start':{'x':1,'y':3},'Goal':{'x':2,'y':1,'h':2},'Parts':[{'parts':0,'num':2},{'parts':7,'num':3}]," +
            "'StageParts':[{'x':0,'y':0,'h':0,'xx':-1,'yy':-1,'hh':-1,'Parts':3},{'x':5,'y':0,'h':0,'xx':-1,'yy':-1,'hh':-1,'Parts':9}," +
            "{'x':0,'y':5,'h':0,'xx':1,'yy':5,'hh':2,'Parts':3}]," +
            "'Tunnel':[{'x':3,'y':1,'left':true,'id':0},{'x':4,'y':1,'id':0}],'Floor':[{'x':4,'y':4},{'x':5,'y':5}]}");

        // floor holes
        Assert.False(game.IsFloor(4, 4) || GameObject.Find("stage/floor/Floor_normal44"));
        // the start in the right wall at x 1, level 3 (two wall blocks make way); the ball on it facing the board
        Assert.Null(GameObject.Find("stage/wall_right/wall11") ?? GameObject.Find("stage/wall_right/wall12"));
        Assert.Equal(3, GameObject.Find("stage/wall_right/start").GetComponent<StartController>().Height);
        var ball = Ball;
        Assert.Equal((6, 4, 3, D.Left), (ball.X, ball.Y, ball.H, ball.Dir));
        Assert.Equal(new Vector3(6.25f, 1.5f, 4.5f), ball.transform.position);
        // the goal two levels up with dummies below, closed by its gate until the tunnels are passed
        Assert.Null(GameObject.Find("stage/floor/Floor_normal21"));
        Assert.Equal(new Vector3(2, 1, 1), GameObject.Find("stage/floor/goal").transform.position);
        Assert.True(GameObject.Find("stage/floor/goal/gate").activeSelf);
        Assert.Null(game.GetGoal(2, 1, 2));
        Assert.True(game.GetParts(2, 1, 1).IsDummy && game.GetParts(2, 1, 0).Parts == Parts.Goal);
        // tunnels in both walls, paired by id
        Assert.NotNull(GameObject.Find("stage/wall_left/tunnel0"));
        Assert.Equal(0, game.IsTunnel(3, 6, 1));
        Assert.Equal(1, game.IsTunnel(6, 1, 1));
        // stage blocks (one, and a range every two levels) and the stage switch over its floor
        Assert.True(game.GetParts(0, 0, 0).IsStageObject && game.GetParts(0, 0, 1).IsDummy);
        Assert.Equal(Parts.Block, game.GetPartsFromSetObject(1, 5, 2));
        Assert.Null(game.GetParts(1, 5, 4));
        Assert.NotNull(game.GetParts(5, 0, 0).Object.GetComponent<PartsSwitchBlock>());
        // the parts panel with each part's count, and the stage number
        Assert.Equal("2", Text("HUD/parts/HalfSlope/num"));
        Assert.Equal("3", Text("HUD/parts/Bridge/num"));
        Assert.Null(GameObject.Find("HUD/parts/Slope/mesh"));
        Assert.Equal("WORLD 4", Text("HUD/header/StageNumber"));
        Assert.DoesNotContain("[error]", GameRun.Output);
    }

    [Fact]
    public void StartButtonClearsReleasesAndAsksForReview()
    {
        // six of stages 1..20 cleared: clearing stage 3 is the 7th, the review milestone
        var game = Play(3, save: s =>
        {
            for (int i = 1; i <= 10; i++) s.Stage[i].IsReleased = true;
            foreach (int i in new[] { 1, 2, 4, 5, 6, 7 }) s.Stage[i].IsClear = true;
        });
        game.ClearData.Load();
        int banners = Count("[ads] ShowBanner");
        GameRun.Input("click HUD/footer/start");
        Until(() => game.ClearObject.gameObject.activeSelf);

        var save = SaveManager.Instance;
        Assert.True(save.Stage[3].IsClear);
        // 7 of section 1..10 cleared: 11..20 and the first bonus stage are released
        Assert.True(Enumerable.Range(11, 10).All(i => save.Stage[i].IsReleased));
        Assert.False(save.Stage[21].IsReleased);
        Assert.True(save.BonusStage[1].IsReleased);
        Assert.True(GameRun.Find("HUD/Clear/select/next").GetComponent<Button>().interactable);
        // the review prompt holds the banner back until it closes; its callback saves
        Assert.NotNull(GameRun.Find("HUD/Comment/panel"));
        Assert.Equal(banners, Count("[ads] ShowBanner"));
        GameRun.Input("click HUD/Comment/panel/close\nwait 0.1");
        Assert.Null(GameRun.Find("HUD/Comment/panel"));
        Assert.Equal(banners + 1, Count("[ads] ShowBanner"));
        save.Load();
        Assert.True(save.Config.IsReview && save.Stage[3].IsClear);
    }

    [Fact]
    public void FailedBallFadesAndRestartsWithPartsKept()
    {
        var game = Play(1);
        Place(0, 0, 0, 0, 0);   // the half slope out of the way: the ball drops from the start
        var first = Ball;
        var log = Run(0.5f);
        Assert.Equal(0f, log.Last().Pos.y);
        Assert.StartsWith("ball_failed", first.GetComponentInChildren<MeshRenderer>().material.name);
        Assert.InRange(((Material)Resources.Load(Define.MAT_BALL_FAILED)).color.a, 0.01f, 0.9f);   // fading
        Host.Wait(1f);
        // a new ball at the start; the part and its count kept
        var second = Ball;
        Assert.NotSame(first, second);
        Assert.Equal((6, 2, 1, 0), (second.X, second.Y, second.H, Num(Parts.HalfSlope)));
        Assert.NotNull(game.GetParts(0, 0, 0));

        // a stall (no move for 5 s) breaks it too
        second.Speed = 0f;
        Run(4.5f);
        Assert.Same(second, Ball);
        Host.Wait(2f);
        Assert.NotSame(second, Ball);
        Assert.NotNull(game.GetParts(0, 0, 0));

        // the failed panel (opened by code only): close restarts the ball, retry resets the stage
        var third = Ball;
        game.FailedObject.OnOpen();
        GameRun.Input("click HUD/Failed/close\nwait 0.1");
        Assert.NotSame(third, Ball);
        Assert.NotNull(game.GetParts(0, 0, 0));
        game.FailedObject.OnOpen();
        GameRun.Input("click HUD/Failed/retry\nwait 0.1");
        Assert.Null(GameRun.Find("HUD/Failed"));
        Assert.Null(game.GetParts(0, 0, 0));
        Assert.Equal(1, Num(Parts.HalfSlope));
        Assert.Equal("1", Text("HUD/parts/HalfSlope/num"));
    }

    [Fact]
    public void HeaderAndFooterChangeTheStage()
    {
        Play(3);
        // previous from 3 plays 2, from 1 plays 100; next from 100 plays 1
        foreach (var (button, stage) in new[] { ("prev", 2), ("prev", 1), ("prev", 100), ("next", 1) })
        {
            GameRun.Input("click HUD/header/" + button + "\nwait 3");
            Assert.Equal(stage, GameManager.Instance.StageNo);
            Assert.Equal(stage, SaveManager.Instance.Config.RecordSelectStageIndex);
            Assert.Equal("WORLD " + stage, Text("HUD/header/StageNumber"));
        }
        // reset takes the placed parts back
        var game = GameManager.Instance;
        game.ClearData.Load();
        Assert.Equal(0, Num(Parts.HalfSlope));
        GameRun.Input("click HUD/footer/reset\nwait 0.1");
        Assert.Null(game.GetParts(5, 2, 0));
        Assert.Equal(1, Num(Parts.HalfSlope));
        // back to stage select
        GameRun.Input("click HUD/header/back\nwait 2");
        Assert.Equal(1, Count("[scene] StageSelect"));
        Assert.DoesNotContain("[error]", GameRun.Output);
    }

    [Fact]
    public void BallReversesOnWallAndUpwardSlopeThenStops()
    {
        // start in the right wall over row 5; half slope down at x 5, half block (a wall) at x 1
        Play(4, "{'Start':{'x':0,'y':1},'Parts':[{'parts':0,'num':1},{'parts':1,'num':1}]}");
        Place(5, 5, 0, 0, 1, 1, 5, 0, 1, 0);
        var first = Ball;
        var log = Run(5f).Where(p => p.Ball == first).ToList();
        // the wall turns it back one cell before the block
        int wall = log.FindIndex(p => p.Dir == D.Right);
        Assert.Equal(2, log[wall].X);
        Assert.All(log, p => Assert.True(p.X >= 2));
        // up the slope it slows, rolls back and leaves it downhill (never over the top)
        int slope = log.FindIndex(wall, p => p.X == 5);
        int back = log.FindIndex(slope, p => p.Dir == D.Left);
        Assert.True(log.Skip(slope).Take(back - slope).Any(p => p.Speed < 0));
        Assert.Equal(4, log[back].X);
        Assert.All(log.Skip(slope), p => Assert.True(p.X < 6));
        // friction stops it: the ball breaks and starts again
        Assert.Equal(0f, log.Last().Speed);
        Host.Wait(1.5f);
        Assert.NotSame(first, Ball);
    }

    [Fact]
    public void BallRidesElevatorsAndLandsOnThePartBelow()
    {
        // level 2 start; elevators at x 5 and 3; a half block at x 2 below the way
        Play(4, "{'Start':{'x':0,'y':2},'Parts':[{'parts':5,'num':2},{'parts':1,'num':1}]}");
        Place(5, 5, 0, 5, 0, 3, 5, 0, 5, 0, 2, 5, 0, 1, 0);
        var first = Ball;
        var log = Run(2.5f).Where(p => p.Ball == first).ToList();
        // down from level 2 to the floor at x 5, up from the floor to level 2 at x 3
        Assert.Contains(log, p => p.X == 5 && p.H == 0 && p.Pos.y == 0f);
        Assert.Contains(log, p => p.X == 3 && p.H == 2 && p.Pos.y == 1f);
        // off the top at x 2 it falls onto the half block (level 1, y 0.5) and breaks there
        Assert.Equal(0.5f, first.transform.position.y);
    }

    [Fact]
    public void ConveyorTurnsAndPushesBallToTheBoardEdge()
    {
        // a conveyor facing right at x 5, under the ball rolling left
        Play(4, "{'Start':{'x':0,'y':1},'Parts':[{'parts':6,'num':1}]}");
        Place(5, 5, 0, 6, 3);
        var log = Run(0.8f);
        // it slows to a stop, turns to the conveyor's way and is pushed faster and faster
        int turn = log.FindIndex(p => p.Dir == D.Right);
        Assert.Equal(5, log[turn].X);
        Assert.True(log[turn - 1].Speed < 1f && log[turn - 1].Speed < log[turn - 5].Speed);
        Assert.True(log[turn + 5].Speed > log[turn + 1].Speed + 1f);
        // the board's edge turns it back once its rim reaches x 6
        int edge = log.FindIndex(turn, p => p.Dir == D.Left);
        Assert.InRange(log[edge - 1].Pos.x, 5.5f, 5.65f);
        Assert.InRange(log[edge].Pos.x, 5.65f, 6f);
    }

    [Fact]
    public void TunnelCarriesBallToItsPairAndOpensGoal()
    {
        var game = Play(3);
        game.ClearData.Load();
        var gate = GameObject.Find("stage/floor/goal/gate").GetComponent<Animation>();
        Assert.False(gate.isPlaying);
        var log = Run(1f);
        // in at the right wall's tunnel (row 5), out of the left wall's at x 2, heading down at level 1
        int exit = log.FindIndex(p => p.X == 2);
        Assert.True(log[exit - 1].Pos.x > 6 && log[exit - 1].Dir == D.Right && log[exit - 1].Y == 5);
        Assert.Equal((6, 1, D.Down), (log[exit].Y, log[exit].H, log[exit].Dir));
        Assert.Equal(new Vector3(2.5f, 0.5f, 7f), log[exit].Pos);
        Assert.True(gate.isPlaying);
        Assert.NotNull(game.GetGoal(2, 5, 1));
    }

    [Fact]
    public void SwitchLowersStageBlocksAndSwitchGoal()
    {
        var game = Play(56);
        game.ClearData.Load();
        var block = game.GetParts(1, 3, 0).Object.GetComponent<PartsSwitchBlock>();
        var goal = game.GetParts(0, 3, 2).Object.GetComponent<PartsSwitchBlock>();
        Assert.True(goal.IsGoal);
        // the ball presses the switch at x 4, then rolls on through x 1 where the block stood
        var log = Run(1f).TakeWhile(p => p.X > 0).ToList();
        Assert.Contains(log, p => p.X == 1);
        Assert.All(log, p => Assert.Equal(D.Left, p.Dir));
        Assert.Null(game.GetParts(1, 3, 0));
        Assert.Equal((-2, -1f), (block.SetData.h, block.transform.position.y));
        Assert.Equal((0, 0f), (goal.SetData.h, goal.transform.position.y));
        Assert.NotNull(game.GetGoal(0, 3, 0));
        // the clear window's close restarts the ball: block and goal back up, the switch works again
        Until(() => game.ClearObject.gameObject.activeSelf);
        GameRun.Input("click HUD/Clear/select/close\nwait 0.1");
        Assert.Equal((0, 0f), (block.SetData.h, block.transform.position.y));
        Assert.Same(block.SetData, game.GetParts(1, 3, 0));
        Assert.True(game.GetParts(0, 3, 2).Object.GetComponent<PartsSwitchBlock>().IsGoal);
        Run(1f);
        Assert.Equal(-2, block.SetData.h);
    }

    [Fact]
    public void BallTurnedBackAtItsStartStopsAndBreaks()
    {
        Play(36);
        Place(5, 2, 0, 3, 0);   // a block right in front of the start
        var first = Ball;
        GameRun.Input("click HUD/footer/start\nwait 8");
        Assert.NotSame(first, Ball);
        Assert.Equal(1, Count("[analytics] RetryStage 36"));
    }

    [Fact]
    public void SwitchGoalStillLowersAfterAFailedRun()
    {
        var game = Play(56);
        Place(5, 3, 0, 2, 1);   // the slope alone: the raised stage block turns the ball back and it breaks
        var first = Ball;
        GameRun.Input("click HUD/footer/start");
        Until(() => Ball != first);
        // the answer's switch added by hand, then the ball lowers the goal and clears
        GameRun.Input("wait 1\nclick HUD/parts/Switch");
        GameRun.Tap(new Vector3(4.5f, 0f, 3.5f));
        GameRun.Input("wait 0.1\nclick HUD/operate/decide\nwait 0.1\nclick HUD/footer/start");
        Until(() => game.ClearObject.gameObject.activeSelf);
        Assert.True(game.ClearObject.gameObject.activeSelf);
        Assert.Equal(Parts.Switch, game.GetPartsFromSetObject(4, 3, 0));
        Assert.DoesNotContain("[error]", GameRun.Output);
    }

    [Fact]
    public void BridgeGoesWithoutFootingAndStaysWhenHeld()
    {
        // a row of four bridges between two half blocks, on row 2
        var game = Play(4, "{'Parts':[{'parts':1,'num':2},{'parts':7,'num':4}]}");
        Place(0, 2, 0, 1, 0, 5, 2, 0, 1, 0, 1, 2, 0, 7, 0, 2, 2, 0, 7, 0, 3, 2, 0, 7, 0, 4, 2, 0, 7, 0);
        GameRun.Input("wait 0.1\nclick HUD/footer/trash");
        // deletes the part at x (a tap in delete mode), then shows what stands in the row
        Func<int, string> delete = x =>
        {
            GameRun.Tap(new Vector3(x + 0.5f, 0.25f, 2.5f));
            Host.Frame();
            return string.Concat(Enumerable.Range(0, 6).Select(i => game.GetParts(i, 2, 0) != null ? "X" : "_"));
        };
        // one half block goes: the whole row stays, held through the bridges by the other
        Assert.Equal("_XXXXX", delete(0));
        // a middle bridge goes: the two beyond it lose their footing, the one by the half block stays
        Assert.Equal("____XX", delete(3));
        Assert.Equal((1, 3), (Num(Parts.HalfBlock), Num(Parts.Bridge)));
    }
}
