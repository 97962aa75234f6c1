/*
 * プレハブのレイアウト.
 * One builder per Resources path the scripts load as a GameObject (Define.PATH_PREFAB_*, EFT_*,
 * PREFAB_TUTORIAL_NAVI, the stage panel), and the small helpers the scene layouts share.
 * A part stands at its cell's corner (x, h * 0.5, y) with its script on the root and a "mesh"
 * child (MeshRenderer, and a BoxCollider on the placeable ones) filling the cell, one level 0.5 high.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Static helpers and prefab builders, imported by the scene layouts through "using static".
/// </summary>
public static class PrefabLayout
{
    /// <summary>
    /// Maps each Resources path to a builder that makes a new GameObject on every call. A duplicate
    /// key would make the initializer throw ArgumentException. The fixed stage pieces, the light
    /// bridge and the goal are built without a mesh collider. The placeable parts keep the default
    /// collider.
    /// </summary>
    public static readonly Dictionary<string, Func<GameObject>> Table = new Dictionary<string, Func<GameObject>>
    {
        { Define.PATH_PREFAB_START, () => Pillar(Part<StartController>("start", 0.5f, false)) },
        { Define.PATH_PREFAB_TUNNEL0, () => Tunnel(Define.GO_NAME_PARTS_TUNNEL0) },
        { Define.PATH_PREFAB_TUNNEL1, () => Tunnel(Define.GO_NAME_PARTS_TUNNEL1) },
        { Define.PATH_PREFAB_GOAL, () => Goal(false) },
        { Define.PATH_PREFAB_STAGE_SWITCH_GOAL, () => Goal(true) },
        { Define.PATH_PREFAB_GOAL_DUMMY, () => Part<PartsGoalDummy>(Define.GO_NAME_GOAL_DUMMY, 0.5f, false) },
        { Define.PATH_PREFAB_STAGE_BLOCK, () => Part<PartsBlock>("stage_block", 1, false) },
        { Define.PATH_PREFAB_STAGE_SWITCH, () => Part<PartsSwitchBlock>("stage_switch", 1, false) },
        { Define.PATH_PREFAB_BALL, MakeBall },
        { Define.PATH_PREFAB_REPLACE_CTRL, () => Obj(Define.GO_NAME_REPLACE_CONTROLLER, null, typeof(PartsReplaceControler)) },
        { Define.PATH_PREFAB_DELETE_CTRL, () => Obj(Define.GO_NAME_DELETE_CONTROLLER, null, typeof(PartsDeleteControler)) },
        { Define.PATH_PREFAB_PARTS_HALF_SLOPE, () => Part<PartsHalfSlope>("parts_half_slope", 0.5f) },
        { Define.PATH_PREFAB_PARTS_HALF_BLOCK, () => Part<PartsHalfBlock>("parts_half_block", 0.5f) },
        { Define.PATH_PREFAB_PARTS_SLOPE, () => Part<PartsSlope>("parts_slope", 1) },
        { Define.PATH_PREFAB_PARTS_BLOCK, () => Part<PartsBlock>("parts_block", 1) },
        { Define.PATH_PREFAB_PARTS_ARROW, () => Part<PartsArrow>("parts_arrow", 0.5f) },
        { Define.PATH_PREFAB_PARTS_ELEVATOR_BASE, () => Elevator(PartsElevator.SetType.Base) },
        { Define.PATH_PREFAB_PARTS_ELEVATOR_UPPER, () => Elevator(PartsElevator.SetType.Upper) },
        { Define.PATH_PREFAB_PARTS_CONVEYOR, () => Part<PartsConveyor>("parts_conveyor", 0.5f) },
        { Define.PATH_PREFAB_PARTS_BRIDGE, () => Part<PartsBridge>("parts_bridge", 0.5f) },
        { Define.PATH_PREFAB_PARTS_LIGHT_BLOCK, () => Part<PartsLightBlock>("parts_light_block", 0.5f) },
        { Define.PATH_PREFAB_PARTS_LIGHT_BRIDGE, () => Part<PartsLightBridge>(Define.GO_NAME_PARTS_LIGHT_BRIDGE, 0.5f, false) },
        { Define.PATH_PREFAB_PARTS_SWITCH, Switch },
        { Define.EFT_BALL_FAILED, () => Obj("eff_dead", null) },
        { Define.EFT_GOAL, () => Obj("eff_goal", null) },
        { Define.PATH_PREFAB_TUTORIAL_FLOOR, () => Obj("tutorial_floor", null, typeof(MeshRenderer)) },
        { Define.PREFAB_TUTORIAL_NAVI, () => UI("navi", null) },
        { Define.PATH_PREFAB_PANEL_STAGE, PanelStage },
    };

    //===========================================================
    // 共通
    //===========================================================
    /// <summary>オブジェクト（親の下、部品つき）</summary>
    public static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        // The GameObject constructor adds the listed components. SetParent with worldPositionStays
        // false keeps the new local transform at identity. A null parent leaves the object at the
        // scene root.
        var go = new GameObject(name, types);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>UI オブジェクト</summary>
    public static GameObject UI(string name, Transform parent)
    {
        // The RectTransform is given at creation, so it takes the place of the plain Transform.
        return Obj(name, parent, typeof(RectTransform));
    }

    /// <summary>UI 部品つきオブジェクト</summary>
    public static T UI<T>(string name, Transform parent) where T : Component
    {
        return UI(name, parent).AddComponent<T>();
    }

    /// <summary>押すと action を呼ぶボタン</summary>
    public static Button Btn(string name, Transform parent, UnityAction action)
    {
        var button = UI<Button>(name, parent);
        // With a null action the button has no listener. Callers such as the redo button and the
        // stage panel wire their own listener or none.
        if (action != null) button.onClick.AddListener(action);
        return button;
    }

    /// <summary>GUIEvent（押す、離す、外れる、ドラッグ開始・中・終了）</summary>
    public static GUIEvent Events(GameObject go, UnityAction down, UnityAction up, UnityAction exit, UnityAction begin = null, UnityAction drag = null, UnityAction end = null)
    {
        // Every GUIEvent slot gets a UnityEvent, even without an action, so none of them is null.
        // Pointer enter never has a listener.
        var e = go.AddComponent<GUIEvent>();
        e.eventPointerDown = Listen(down);
        e.eventPointerUp = Listen(up);
        e.eventPointerExit = Listen(exit);
        e.eventPointerEnter = Listen(null);
        e.eventBeginDrag = Listen(begin);
        e.eventDrag = Listen(drag);
        e.eventEndDrag = Listen(end);
        return e;
    }

    static UnityEvent Listen(UnityAction action)
    {
        var e = new UnityEvent();
        if (action != null) e.AddListener(action);
        return e;
    }

    /// <summary>インスペクターで設定する private フィールド</summary>
    public static void Set(object target, string field, object value)
    {
        // Only non-public instance fields declared on the target's runtime type are found, not
        // private fields of a base class. A wrong name makes GetField return null, so SetValue
        // throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }

    /// <summary>矩形の大きさ</summary>
    public static RectTransform Size(GameObject go, float width, float height)
    {
        // Needs a RectTransform, so it works only on objects built with UI.
        var rect = go.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    //===========================================================
    // パーツ
    //===========================================================
    /// <summary>スクリプトつきの root と、セルを埋める mesh 子（高さ height）</summary>
    static GameObject Part<T>(string name, float height, bool collider = true) where T : Component
    {
        // The mesh is centred half a cell in and half its height up, and scaled to that height.
        // For example, 0.5 fills y 0 to 0.5, one level, and 1 fills two levels.
        var go = Obj(name, null, typeof(T));
        var mesh = Obj("mesh", go.transform, typeof(MeshRenderer));
        mesh.transform.localPosition = new Vector3(0.5f, height / 2, 0.5f);
        mesh.transform.localScale = new Vector3(1, height, 1);
        if (collider) mesh.AddComponent<BoxCollider>();
        return go;
    }

    static GameObject MakeBall()
    {
        var go = Obj(Define.GO_NAME_BALL, null, typeof(Ball));
        // The ball's mesh sits 0.35 above the ball's origin.
        Obj("mesh", go.transform, typeof(MeshRenderer)).transform.localPosition = new Vector3(0, 0.35f, 0);
        return go;
    }

    /// <summary>ゴール（mesh/wall_shadow、アニメする gate）、スイッチゴールはスイッチブロックも</summary>
    static GameObject Goal(bool isSwitch)
    {
        var go = Part<PartsGoal>("goal", 0.5f, false);
        // wall_shadow goes under the mesh child. The animated gate is a direct child of the goal.
        Obj("wall_shadow", go.transform.Find("mesh"));
        Obj("gate", go.transform, typeof(Animation));
        // A switch goal adds a second script, PartsSwitchBlock, with IsGoal set.
        if (isSwitch) go.AddComponent<PartsSwitchBlock>().IsGoal = true;
        return go;
    }

    /// <summary>トンネル（壁の穴、三段下の Renderer が光る）</summary>
    static GameObject Tunnel(string name)
    {
        var go = Obj(name, null, typeof(StartController));
        // The light sits three levels down, under mesh/frame, with its material loaded from
        // Resources.
        var light = Obj("light", Obj("frame", Obj("mesh", go.transform).transform).transform, typeof(MeshRenderer));
        light.transform.localPosition = new Vector3(0.5f, 0.5f, 0.5f);
        light.GetComponent<MeshRenderer>().material = Resources.Load<Material>("material/tunnel_light");
        return Pillar(go);
    }

    /// <summary>StartController が高さまで伸ばす柱</summary>
    static GameObject Pillar(GameObject go)
    {
        // The pillar starts at the cell centre at y 0.
        Obj("pillar", go.transform).transform.localPosition = new Vector3(0.5f, 0, 0.5f);
        return go;
    }

    /// <summary>エレベーター（mesh のライトのマテリアルを切り替える）</summary>
    static GameObject Elevator(PartsElevator.SetType type)
    {
        // The name comes from the enum, for example "parts_elevator_Base". The part is two levels
        // high.
        var go = Part<PartsElevator>("parts_elevator_" + type, 1);
        var elevator = go.GetComponent<PartsElevator>();
        elevator.Type = type;
        elevator.OnMaterial = Resources.Load<Material>("material/Elv_up_light_on");
        // Child 0 is the mesh made by Part. Its materials are replaced with a single light
        // material.
        go.transform.GetChild(0).GetComponent<MeshRenderer>().materials = new[] { Resources.Load<Material>("material/Elv_up_light") };
        return go;
    }

    /// <summary>スイッチ（押すとアニメする）</summary>
    static GameObject Switch()
    {
        var go = Part<PartsSwitch>("parts_switch", 0.5f);
        // The Animation goes on the mesh child, not on the root.
        go.transform.GetChild(0).gameObject.AddComponent<Animation>();
        return go;
    }

    //===========================================================
    // UI
    //===========================================================
    /// <summary>ステージ選択の一行（5 ステージ）：解放、クリア、ロック</summary>
    static GameObject PanelStage()
    {
        var go = UI("panel_stage", null);
        // Builds five stage slots. Each has a release button, a clear button and a lock button,
        // all hidden, and the slot itself starts hidden too.
        for (int i = 0; i < 5; i++)
        {
            var child = UI("panel_stage_child" + i, go.transform);
            foreach (var name in new[] { "release", "clear" })
            {
                // Each button has an up group, holding a hidden tutorial mark and a clear image,
                // and a down group holding the number text.
                var button = Btn(name, child.transform, null).gameObject;
                var up = UI("up", button.transform).transform;
                UI("tutorial", up).SetActive(false);
                UI<RawImage>("clear", up);
                UI<Text>("num", UI("down", button.transform).transform);
                button.SetActive(false);
            }
            var locked = Btn("lock", child.transform, null);
            // The lock button can never be pressed; it only shows that a stage is locked.
            locked.interactable = false;
            locked.gameObject.SetActive(false);
            child.SetActive(false);
        }
        return go;
    }
}
