/*
 * Placing parts by hand and the rules they rest on: pick a part in the parts panel, tap a candidate
 * cell, turn, decide, cancel, move, delete, trash mode, undo and redo, the candidate cells of each kind,
 * the history's steps, the flick's angle windows and the camera's limits.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlacementTests
{
    const Define.Parts HalfSlope = Define.Parts.HalfSlope, HalfBlock = Define.Parts.HalfBlock, Block = Define.Parts.Block,
        Elevator = Define.Parts.Elevator, Dash = Define.Parts.Dash, Bridge = Define.Parts.Bridge;

    static GameManager Boot(int stage) => GameRun.PlayStage(stage);

    // The candidate markers now shown, as "x_y_h".
    static string[] Cells()
    {
        var dummy = GameObject.Find(Define.GO_NAME_PARTS_DUMMY);
        return dummy == null ? new string[0] : dummy.GetComponentsInChildren<BoxCollider>().Select(b => b.name.Substring(5)).ToArray();
    }

    static void Pick(Define.Parts kind) => GameRun.Input("click HUD/parts/" + kind + "\nwait 0.1");

    // Taps the marker of a cell (its BoxCollider's world centre).
    static void TapCell(int x, int y, int h)
    {
        var box = GameObject.Find(Define.GO_NAME_PARTS_DUMMY).GetComponentsInChildren<BoxCollider>().First(b => b.name == $"cell_{x}_{y}_{h}");
        GameRun.Tap(box.transform.position + box.center);
        Host.Wait(0.1f);
    }

    // Taps a placed part low in its cell (below what stands on it).
    static void TapPart(int x, int y, int h)
    {
        GameRun.Tap(new Vector3(x + 0.5f, h * 0.5f + 0.1f, y + 0.5f));
        Host.Wait(0.1f);
    }

    static Define.Parts At(int x, int y, int h) => GameManager.Instance.GetPartsFromSetObject(x, y, h);

    static int Count(Define.Parts kind)
    {
        GameManager.Instance.GetPartsInfo(kind, out int num);
        return num;
    }

    static bool Active(string path) => GameObject.Find(path) != null;

    static float Angle(float a) => ((a % 360f) + 540f) % 360f - 180f;   // -180..180

    [Fact]
    public void PickTapTurnDecideCancel()
    {
        var game = Boot(46);
        Assert.Empty(Cells());
        Pick(Dash);
        Assert.Contains("5_2_0", Cells());
        TapCell(5, 2, 0);
        var dash = game.GetParts(5, 2, 0);
        Assert.Equal(Dash, dash.Parts);
        Assert.Equal(GameObject.Find(Define.GO_NAME_PARTS_FIXED).transform, dash.Object.transform.parent);
        Assert.Equal(0, Count(Dash));
        Assert.Equal("", GameObject.Find("HUD/parts/Dash/num").GetComponent<Text>().text);
        Assert.True(Active("HUD/operate"));
        Assert.False(HistoryManager.Instance.IsUndo);

        GameRun.Input("click HUD/operate/arrow/Left");
        Assert.Equal(Define.Direction.Left, dash.Dir);
        GameRun.Input("swipe 100 300 160 360");           // flick up-right
        Assert.Equal(Define.Direction.Right, dash.Dir);
        Assert.Equal(90f, Angle(dash.Object.transform.Find("mesh").rotation.eulerAngles.y), 1);
        GameRun.Input("click HUD/operate/decide");
        Assert.False(Active("HUD/operate"));
        Assert.Equal(Define.Direction.Right, dash.Dir);
        Assert.True(HistoryManager.Instance.IsUndo);

        // cancel keeps the new part, faced down
        Pick(HalfSlope);
        TapCell(4, 2, 0);
        GameRun.Input("click HUD/operate/arrow/Up");
        Assert.Equal(Define.Direction.Up, game.GetParts(4, 2, 0).Dir);
        GameRun.Input("click HUD/operate/cancel\nwait 0.1");
        Assert.False(Active("HUD/operate"));
        Assert.Equal(HalfSlope, At(4, 2, 0));
        Assert.Equal(Define.Direction.Down, game.GetParts(4, 2, 0).Dir);
        Assert.Equal(0, Count(HalfSlope));
        Assert.False(GameRun.Output.Contains("[error]"), GameRun.Output);
    }

    [Fact] // where each kind may go
    public void CandidateCells()
    {
        var game = Boot(36);     // goal (2,2) at h 2, stage block at (3,2)
        game.PartsList.First(p => p.parts == Elevator).num = 2;
        Pick(Block);
        var cells = Cells();
        Assert.Contains("0_0_0", cells);
        Assert.Contains("3_2_2", cells);                  // on top of a flat part
        Assert.DoesNotContain("3_2_0", cells);            // taken
        Assert.DoesNotContain("2_2_0", cells);            // the goal and its dummies
        Assert.DoesNotContain("2_2_2", cells);
        Pick(Elevator);
        TapCell(5, 5, 0);
        Assert.Contains("5_5_2", Cells());                // elevator on elevator
        TapCell(5, 5, 2);
        Assert.Equal(PartsElevator.SetType.Upper, game.GetParts(5, 5, 2).Object.GetComponent<PartsElevator>().Type);
        GameRun.Input("click HUD/operate/decide");
        Pick(Block);
        Assert.DoesNotContain("5_5_4", Cells());          // a block never on an elevator

        Boot(11);                // holes (3,2) (4,2), goal (2,2) at h 1 over its dummy
        Pick(HalfBlock);
        cells = Cells();
        Assert.DoesNotContain("3_2_0", cells);
        Assert.DoesNotContain("2_2_0", cells);
        Pick(Bridge);
        cells = Cells();
        Assert.Contains("2_1_0", cells);                  // held by the goal's dummy
        Assert.Contains("3_2_0", cells);                  // over a hole, held by the goal's dummy
        Assert.DoesNotContain("0_0_0", cells);            // nothing holds it
        TapCell(2, 1, 0);
        GameRun.Input("click HUD/operate/decide");
        Pick(HalfBlock);
        TapCell(2, 1, 1);                                 // on a bridge
        GameRun.Input("click HUD/operate/decide");
        Pick(Bridge);
        cells = Cells();
        Assert.Contains("1_1_1", cells);                  // held by the half block
        Assert.DoesNotContain("2_2_1", cells);            // the goal, though held

        Boot(46);                // goal (0,2) on the floor
        Pick(Dash);
        Assert.DoesNotContain("0_2_0", Cells());
        TapCell(5, 2, 0);
        GameRun.Input("click HUD/operate/decide");
        Pick(HalfSlope);
        Assert.DoesNotContain("5_2_1", Cells());          // a conveyor is not flat
        Assert.False(GameRun.Output.Contains("[error]"), GameRun.Output);
    }

    [Fact]
    public void MoveDeleteAndTrash()
    {
        Boot(36);
        Pick(Block);
        TapCell(4, 0, 0);
        GameRun.Input("click HUD/operate/decide");

        TapPart(4, 0, 0);                                 // operate panel, moving
        Assert.True(Active("HUD/operate"));
        Assert.DoesNotContain("4_0_0", Cells());          // not where it stands
        TapCell(4, 4, 0);
        GameRun.Input("click HUD/operate/decide\nwait 0.1");
        Assert.Equal(Define.Parts.None, At(4, 0, 0));
        Assert.Equal(Block, At(4, 4, 0));
        Assert.Equal(0, Count(Block));

        TapPart(4, 4, 0);
        GameRun.Input("click HUD/operate/delete\nwait 0.1");
        Assert.False(Active("HUD/operate"));
        Assert.Equal(Define.Parts.None, At(4, 4, 0));
        Assert.Equal(1, Count(Block));

        // trash mode: the tapped block goes with the elevator on it
        Pick(Block);
        TapCell(4, 0, 0);
        Pick(Elevator);
        TapCell(4, 0, 2);
        GameRun.Input("click HUD/operate/decide\nclick HUD/footer/trash");
        Assert.Equal(Elevator, At(4, 0, 2));
        TapPart(4, 0, 0);
        Assert.Equal(Define.Parts.None, At(4, 0, 0));
        Assert.Equal(Define.Parts.None, At(4, 0, 2));
        Assert.Equal(1, Count(Block));
        Assert.Equal(1, Count(Elevator));
        Assert.False(GameRun.Output.Contains("[error]"), GameRun.Output);
    }

    [Fact] // PartsBridge's footing
    public void BridgeWithoutFootingGoes()
    {
        Boot(11);
        Pick(HalfBlock);
        TapCell(5, 2, 0);
        Pick(Bridge);
        TapCell(5, 1, 0);                                 // held by the half block
        TapCell(1, 2, 0);                                 // held by the goal's dummy
        GameRun.Input("click HUD/operate/decide\nclick HUD/footer/trash");
        TapPart(5, 2, 0);
        Assert.Equal(Define.Parts.None, At(5, 2, 0));
        Assert.Equal(Define.Parts.None, At(5, 1, 0));
        Assert.Equal(Bridge, At(1, 2, 0));
        Assert.Equal(1, Count(Bridge));
        Assert.Equal(1, Count(HalfBlock));
    }

    [Fact]
    public void UndoRedo()
    {
        var game = Boot(46);
        Pick(Dash);
        TapCell(5, 2, 0);
        GameRun.Input("click HUD/operate/arrow/Left\nclick HUD/operate/decide\nclick HUD/footer/undo\nwait 0.1");
        Assert.Equal(Define.Parts.None, At(5, 2, 0));
        Assert.Equal(1, Count(Dash));
        GameRun.Input("click HUD/footer/redo\nwait 0.1");
        Assert.Equal(Dash, At(5, 2, 0));
        Assert.Equal(Define.Direction.Left, game.GetParts(5, 2, 0).Dir);
        Assert.Equal(0, Count(Dash));
    }

    [Fact] // a cancelled new part is a step of its own
    public void UndoAfterACancelledPartTakesBackOnlyTheNextOne()
    {
        Boot(2);
        Pick(HalfSlope);
        TapCell(3, 3, 0);
        GameRun.Input("click HUD/operate/cancel\nwait 0.1");
        Pick(HalfBlock);
        TapCell(4, 4, 0);
        GameRun.Input("click HUD/operate/decide\nclick HUD/footer/undo\nwait 0.1");
        Assert.Equal(HalfSlope, At(3, 3, 0));
        Assert.Equal(Define.Parts.None, At(4, 4, 0));
        Assert.Equal((1, 1), (Count(HalfSlope), Count(HalfBlock)));
    }

    [Fact] // HistoryManager
    public void HistorySteps()
    {
        Boot(46);
        Pick(Dash);
        TapCell(5, 2, 0);
        Pick(HalfSlope);
        TapCell(4, 2, 0);                                 // decides the conveyor first
        GameRun.Input("click HUD/operate/decide");
        TapPart(5, 2, 0);                                 // decide without a change: no step
        Assert.True(Active("HUD/operate"));
        GameRun.Input("click HUD/operate/decide\nclick HUD/footer/undo\nwait 0.1");
        Assert.Equal(Define.Parts.None, At(4, 2, 0));
        Assert.Equal(Dash, At(5, 2, 0));
        GameRun.Input("click HUD/footer/undo\nwait 0.1");
        Assert.Equal(Define.Parts.None, At(5, 2, 0));
        Assert.False(HistoryManager.Instance.IsUndo);
        GameRun.Input("click HUD/footer/redo\nwait 0.1");
        Assert.Equal(Dash, At(5, 2, 0));
        Assert.True(HistoryManager.Instance.IsRedo);
        Pick(HalfSlope);                                  // a new step drops the redo
        TapCell(3, 3, 0);
        GameRun.Input("click HUD/operate/decide\nwait 0.1");
        Assert.False(HistoryManager.Instance.IsRedo);
        GameRun.Input("click HUD/footer/undo\nwait 0.1");
        Assert.Equal(Define.Parts.None, At(3, 3, 0));
        Assert.Equal(Define.Parts.None, At(4, 2, 0));
        Assert.Equal(Dash, At(5, 2, 0));
    }

    [Fact] // Flick's angle windows
    public void FlickWindows()
    {
        var game = Boot(46);
        Pick(Dash);
        TapCell(5, 2, 0);
        var dash = game.GetParts(5, 2, 0);
        void Swipe(string line, Define.Direction dir)
        {
            GameRun.Input("swipe " + line);
            Assert.Equal(dir, dash.Dir);
        }
        Swipe("100 300 160 240", Define.Direction.Down);   // down-right
        Swipe("100 300 40 240", Define.Direction.Left);    // down-left
        Swipe("100 300 40 360", Define.Direction.Up);      // up-left
        Swipe("100 300 180 310", Define.Direction.Right);  // nearly right
        Swipe("100 300 80 280", Define.Direction.Right);   // too short (28 px)
        Swipe("100 900 40 960", Define.Direction.Right);   // above the panel
        Swipe("100 300 100 380", Define.Direction.Right);  // straight up: on the window's edge
        GameObject.Find("HUD/operate").GetComponentInChildren<Flick>().FlickTime = 0.1f;
        Swipe("100 300 40 240", Define.Direction.Right);   // held longer than the flick time
    }

    [Fact] // CameraControll's limits
    public void CameraDragLimitsAndReset()
    {
        var game = Boot(46);
        var view = GameObject.Find("CameraControll").transform;
        var stick = GameObject.Find("HUD/stick").transform;
        GameRun.Input("drag HUD/touch 540 1000 640 1000");
        Assert.Equal(62.5f, view.rotation.eulerAngles.y, 1);
        Assert.Equal(90f, Angle(stick.GetChild(0).localEulerAngles.z), 1);   // the arrow
        Assert.False(game.IsMoveCamera);
        Assert.False(stick.GetChild(0).gameObject.activeSelf);
        Assert.True(stick.GetChild(1).gameObject.activeSelf);

        GameRun.Input("drag HUD/touch 40 1500 1040 500");                    // far right and down
        Assert.Equal(80f, view.rotation.eulerAngles.y, 1);
        Assert.Equal(30f, Angle(view.rotation.eulerAngles.x), 1);
        GameRun.Input("drag HUD/touch 1040 500 40 1500");                    // far left and up
        Assert.Equal(10f, view.rotation.eulerAngles.y, 1);
        Assert.Equal(-30f, Angle(view.rotation.eulerAngles.x), 1);

        GameRun.Input("click HUD/touch\nwait 0.5\nclick HUD/touch");         // too slow
        Assert.Equal(10f, view.rotation.eulerAngles.y, 1);
        GameRun.Input("click HUD/touch");                                     // double tap
        Assert.Equal(45f, view.rotation.eulerAngles.y, 1);
        Assert.Equal(0f, Angle(view.rotation.eulerAngles.x), 1);
    }
}
