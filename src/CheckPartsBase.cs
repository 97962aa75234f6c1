/*
 * 配置チェックの基底（GameManager.CreateCheckPartsObject / ReplaceCheckPartsObject が選択中オブジェクトに付ける）
 * 置けるセルごとに BoxCollider の目印を子に作り（IsChangedObject で作り直し）、目印のタップでパーツを置く。
 * 種類ごとの違い（種類、2段の高さ、足場）だけを CheckParts* が書く。
 */
using System;
using UnityEngine;

/// <summary>
/// Shows tap markers for the cells where this panel's part may go, and places the part when a
/// marker is tapped. Subclasses only choose Kind, Tall, Param and, if needed, IsBase. Update
/// rebuilds the markers whenever the tutorial step array or GameManager.IsChangedObject changes. A
/// tap goes through Put, and Put rebuilds them again.
/// </summary>
public abstract class CheckPartsBase : MonoBehaviour
{
    /// <summary>
    /// Invoked with no null check after every placement, so it must be assigned before the first
    /// tap.
    /// </summary>
    public Action OnPutObject;                      // 置いた（数を減らす）
    /// <summary>
    /// Not called here; it is handed to each placed part, and that part calls it when it is erased.
    /// </summary>
    public Action OnEraseObject;                    // 消した（数を戻す）、パーツに渡す
    /// <summary>
    /// Read once per placement to give the new part its facing, with no null check.
    /// </summary>
    public Func<Define.Direction> OnGetDirection;   // 置く向き
    /// <summary>
    /// Non-null means move mode. Update then stops working once the panel leaves move mode, and Put
    /// takes the move path instead of the new-part path.
    /// </summary>
    public Func<int, int, int, bool> CheckEnableSet; // 移動中だけ：置いてよいセル

    /// <summary>
    /// A shared empty array that stands for "in the tutorial but not a PutParts step". Its length
    /// is below 3, so IsEnable rejects every cell and no markers appear.
    /// </summary>
    static readonly int[] NoStep = new int[0];
    /// <summary>
    /// The kinds that count as footing for the level above in the default IsBase.
    /// </summary>
    static readonly Define.Parts[] Flat = { Define.Parts.HalfBlock, Define.Parts.Block, Define.Parts.Bridge, Define.Parts.LightBlock };

    /// <summary>
    /// Starts as NoStep. Outside the tutorial the first Update therefore sees null, which differs,
    /// and builds the markers once.
    /// </summary>
    int[] _Step = NoStep;           // チュートリアルの PutParts のセル（null はチュートリアル外）
    /// <summary>
    /// Vector3.down works as "no marker": markers sit at y = h * 0.5, which is never below 0, so no
    /// real marker matches it.
    /// </summary>
    Vector3 _Down = Vector3.down;   // 押し始めた目印

    /// <summary>パーツ種別</summary>
    protected abstract Define.Parts Kind { get; }
    /// <summary>2段の高さ（坂、ブロック、エレベーター）</summary>
    protected virtual bool Tall => false;
    /// <summary>PartsPrefabManager.Get のパラメーター</summary>
    protected virtual int Param(int x, int y, int h) => 0;

    /// <summary>足場：床の上か平らなパーツの上</summary>
    protected virtual bool IsBase(int x, int y, int h)
    {
        var gm = Singleton<GameManager>.Instance;
        // At level 0 the floor tile must be Normal. Higher up, the cell one level below must hold
        // one of the Flat kinds. For example, h = 2 needs a HalfBlock, Block, Bridge or LightBlock
        // reported at level 1.
        return h == 0 ? gm.Floor[x, y] == Define.Floor.Normal : Array.IndexOf(Flat, gm.GetPartsFromSetObject(x, y, h - 1)) >= 0;
    }

    void Update()
    {
        var gm = Singleton<GameManager>.Instance;
        var tm = Singleton<TutorialManager>.Instance;
        // 移動が終わった（決定、キャンセル）
        if (CheckEnableSet != null && !gm.PartsPanelOperate.IsModeMove)
            return;

        // 候補の表示
        int[] step = !tm.IsTutorial ? null : tm.CurrentCmd == TutorialCommand.Cmd.PutParts ? (int[])tm.CurrentParam : NoStep;
        // The arrays are compared by reference, so a new tutorial parameter array rebuilds the
        // markers even when its values are the same. IsChangedObject rebuilds them after the board
        // changes.
        if (step != _Step || gm.IsChangedObject)
        {
            _Step = step;
            Show();
        }

        // タップ（同じ目印の上で押して離す）
        if (gm.IsEnableButton && !gm.IsMoveCamera && (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0)))
        {
            RaycastHit hit;
            Vector3 p = Vector3.down;
            // Only hits on this object's direct children (the markers) count. A hit on anything
            // else, or no hit, leaves p at the sentinel.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity) && hit.collider.transform.parent == transform)
                p = hit.collider.transform.position;
            if (Input.GetMouseButtonDown(0))
                _Down = p;
            else if (p == _Down && p != Vector3.down)
                Put((int)p.x, (int)p.z, Mathf.RoundToInt(p.y * 2));
        }
    }

    //===========================================================
    // <summary>候補セルに目印を作り直す</summary>
    //===========================================================
    void Show()
    {
        // Loops backwards over the children while destroying them. Destroy takes effect only after
        // the current frame, so each child is deactivated first to stop its collider from taking
        // this frame's raycasts.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            var old = transform.GetChild(i).gameObject;
            old.SetActive(false);
            Destroy(old);
        }

        // Every cell is tested at every level, so the marker count follows whatever IsEnable
        // accepts.
        for (int x = 0; x < Define.FLOOR_X; x++)
            for (int y = 0; y < Define.FLOOR_Y; y++)
                for (int h = 0; h < Define.STAGE_H; h++)
                {
                    if (!IsEnable(x, y, h))
                        continue;
                    var go = new GameObject(string.Format("cell_{0}_{1}_{2}", x, y, h));
                    go.transform.SetParent(transform, false);
                    // The marker stands at the cell's corner, one level being 0.5 high. For
                    // example, level 3 puts it at y 1.5.
                    go.transform.position = new Vector3(x, h * 0.5f, y);
                    var box = go.AddComponent<BoxCollider>();
                    // A 0.1-high slab at the bottom of the cell, with its centre shifted by half a
                    // cell so that it covers the cell from its corner.
                    box.center = new Vector3(0.5f, 0.05f, 0.5f);
                    box.size = new Vector3(1f, 0.1f, 1f);
                }
    }

    //===========================================================
    // <summary>置けるか：空いていて高さに収まり、ゴールと穴でなく、足場がある</summary>
    //===========================================================
    bool IsEnable(int x, int y, int h)
    {
        var gm = Singleton<GameManager>.Instance;
        // A tall part takes levels h and h + 1. Both must be free, and the upper one must still be
        // below STAGE_H.
        int top = Tall ? h + 1 : h;
        // In the tutorial only the single (x, y, h) given by the step is accepted. An array
        // shorter than 3 rejects every cell.
        if (_Step != null && (_Step.Length < 3 || _Step[0] != x || _Step[1] != y || _Step[2] != h))
            return false;
        // A goal tile or a goal part at level 0 blocks the whole column at every level.
        if (top >= Define.STAGE_H || gm.Floor[x, y] == Define.Floor.Goal || gm.GetPartsFromSetObject(x, y, 0) == Define.Parts.Goal)
            return false;
        // 橋は支えがあれば穴の上にも渡せる
        if ((h == 0 && gm.Floor[x, y] == Define.Floor.None && Kind != Define.Parts.Bridge) || gm.IsSetObject(x, y, h) || gm.IsSetObject(x, y, top))
            return false;
        // The move filter is checked before the footing. The subclass IsBase runs only when the
        // cell has passed every other test.
        return (CheckEnableSet == null || CheckEnableSet(x, y, h)) && IsBase(x, y, h);
    }

    //===========================================================
    // <summary>パーツを置く</summary>
    //===========================================================
    void Put(int x, int y, int h)
    {
        var gm = Singleton<GameManager>.Instance;
        var op = gm.PartsPanelOperate;
        // 向きを選んでいる新規パーツは決定してから次を置く
        if (CheckEnableSet == null && op.gameObject.activeSelf && op.IsModeSet)
            op.OnDecide();

        // The part is built at the cell corner. Param picks the prefab variant, for example the
        // upper elevator.
        var obj = Instantiate(Singleton<PartsPrefabManager>.Instance.Get(Kind, Param(x, y, h)), new Vector3(x, h * 0.5f, y), Quaternion.identity);
        var parts = obj.GetComponent<PartsBase>();
        // Set runs before the kind and direction are written, because Set makes a new SetData with
        // the default Down direction.
        parts.Set(x, y, h);
        parts.SetData.Parts = Kind;
        parts.SetDirection(OnGetDirection());
        gm.AddObject(parts.SetData);
        obj.transform.parent = GameObject.Find(Define.GO_NAME_PARTS_FIXED).transform;
        OnPutObject();
        // The erase callback is attached only after OnPutObject has counted the part as used.
        parts.OnEraseObject = OnEraseObject;

        if (Singleton<TutorialManager>.Instance.IsTutorial)
            Singleton<TutorialManager>.Instance.IsEndAction = true;

        // In move mode the part is fixed at once and handed back to the panel as the moved object.
        if (CheckEnableSet != null)
        {
            // 移動先
            parts.Put();
            op.OnMovePut(obj);
        }
        else
        {
            // 決定もキャンセル（下向き）も置いたまま、キャンセルも履歴に残す
            op.OnRun(Kind, mesh => parts.Put(), () => { parts.Put(); Singleton<HistoryManager>.Instance.Push(); }, obj, PartsPanelOperate.Mode.Set);
        }
        // The new part now fills its cells, so the markers are rebuilt right away, without waiting
        // for IsChangedObject.
        Show();
    }
}
