/*
 * Keeps an undo and redo history of the parts placed on the floor grid. Push snapshots the
 * editable parts from GameManager into a SetDataArray. It appends the snapshot only when it
 * differs from the entry at _Index, and it first drops any entries past _Index. Undo and Redo step
 * _Index and then rebuild the scene cell by cell, removing and instantiating parts until the grid
 * matches the target entry. Reset seeds the list with one empty entry, which is the state the
 * first Undo returns to.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;


/// <summary>
/// 操作履歴の管理クラス
/// </summary>
public class HistoryManager : Singleton<HistoryManager>
{
    /// <summary>
    /// Points at the entry in _Stack that matches what is on the grid now; entries after it are
    /// redo states.
    /// </summary>
    private int _Index;                                 // 現在の保持しているデータのindex
    /// <summary>
    /// Snapshots in time order, with the oldest at index 0.
    /// </summary>
    private List<SetDataArray> _Stack = new List<SetDataArray>();  // undo用


    /// <summary>
    /// セット情報
    /// </summary>
    [System.Serializable]
    public class SetData
    {
        /// <summary>
        /// One placed part: grid cell (x, y), height level h, part type and facing. Two SetData
        /// compare equal when all five fields match.
        /// </summary>
        public int x;                       // x
        public int y;                       // y
        public int h;                       // 高さ
        public Define.Parts parts;          // パーツ
        public Define.Direction dir;        // 方向

        /// <summary>
        /// ==オペレーター
        /// </summary>
        public static bool operator ==(SetData src, SetData dest)
        {
            // Both null count as equal and a single null as unequal. IsDiff and Edit compare a
            // missing cell with a present one, and this keeps that comparison from dereferencing
            // null.
            if (System.Object.ReferenceEquals(src, null) && System.Object.ReferenceEquals(dest, null))
            {
                return true;
            }

            if (System.Object.ReferenceEquals(src, null))
            {
                return false;
            }

            if (System.Object.ReferenceEquals(dest, null))
            {
                return false;
            }

            return src.x == dest.x && src.y == dest.y && src.h == dest.h && src.parts == dest.parts && src.dir == dest.dir;
        }
        /// <summary>
        /// !=オペレーター
        /// </summary>
        public static bool operator !=(SetData src, SetData dest)
        {
            return !(src == dest);
        }

        public override bool Equals(object obj)
        {
            return this == (SetData)obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// セット情報配列
    /// </summary>
    public class SetDataArray
    {
        /// <summary>
        /// Parts are stored in the order ScreenShot adds them: x outermost, then y, then h.
        /// </summary>
        public List<SetData> data = new List<SetData>();

        /// <summary>
        /// 指定座標のデータを取得する
        /// </summary>
        public SetData Get(int x, int y, int h)
        {
            // Linear search that returns the first part at the cell, or null when the cell is
            // empty in this snapshot.
            var q = from s in this.data
                    where s.x == x && s.y == y && s.h == h
                    select s;

            if (q.Count() > 0)
            {
                return q.First();
            }
            return null;
        }
    }


    private void Awake()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void OnGUI()
    {
    }

    /// <summary>
    /// リセット
    /// </summary>
    public void Reset()
    {
        // Discards all history, redo entries included.
        this._Stack = new List<SetDataArray>();

        // 初期値追加
        this._Stack.Add(new SetDataArray());

        this._Index = 0;
    }

    /// <summary>
    /// アンドゥできるか
    /// </summary>
    public bool IsUndo
    {
        get
        {
            // Needs an earlier entry to step back to, so this is false right after Reset (one
            // entry, index 0).
            return this._Stack.Count > 1 && this._Index > 0;
        }
    }

    /// <summary>
    /// リドゥできるか
    /// </summary>
    public bool IsRedo
    {
        get
        {
            // True while redo entries remain past _Index. A Push that records a change removes
            // them, so this turns false after any new edit.
            return this._Index < this._Stack.Count - 1;
        }
    }

    /// <summary>
    /// 現在の情報取得
    /// </summary>
    private SetDataArray ScreenShot()
    {
        // Scans every cell of the FLOOR_X × FLOOR_Y × STAGE_H grid in x, y, h order. It keeps only
        // placed parts that are neither stage objects nor dummies and whose type is one of the
        // listed kinds, so Undo and Redo rebuild only these kinds.
        SetDataArray ret = new SetDataArray();

        for (int x = 0; x < Define.FLOOR_X; x++)
        {
            for (int y = 0; y < Define.FLOOR_Y; y++)
            {
                for (int h = 0; h < Define.STAGE_H; h++)
                {
                    if (!Singleton<GameManager>.Instance.IsSetObject(x, y, h))
                    {
                        continue;
                    }

                    var o = Singleton<GameManager>.Instance.GetParts(x, y, h);

                    if (o.IsStageObject)
                    {
                        continue;
                    }

                    // ダミーは除外
                    if (o.IsDummy)
                    {
                        continue;
                    }

                    switch (o.Parts)
                    {
                        case Define.Parts.HalfSlope:
                        case Define.Parts.HalfBlock:
                        case Define.Parts.Slope:
                        case Define.Parts.Block:
                        case Define.Parts.Arrow:
                        case Define.Parts.Elevator:
                        case Define.Parts.Dash:
                        case Define.Parts.Bridge:
                        case Define.Parts.LightBlock:
                        case Define.Parts.Switch:

                            SetData s = new SetData();
                            s.x = x;
                            s.y = y;
                            s.h = h;
                            s.dir = o.Dir;
                            s.parts = o.Parts;

                            ret.data.Add(s);
                            break;
                    }
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// 前回記録した状態と差異があるか
    /// </summary>
    private bool IsDiff(SetDataArray now)
    {
        // With nothing recorded yet, any snapshot counts as a change.
        if (this._Stack.Count <= 0)
        {
            return true;
        }

        // Compares with the entry at _Index rather than the last entry, so after an Undo the
        // comparison is with the state actually on screen.
        SetDataArray old = this._Stack[this._Index];

        if (now.data.Count != old.data.Count)
        {
            return true;
        }

        // Both arrays come from ScreenShot's fixed scan order, so a position-by-position compare
        // works. The same parts at the same cells line up index for index, and any added, removed,
        // turned or swapped part makes the counts differ or some pair differ.
        for (int i = 0; i < now.data.Count; i++)
        {
            SetData n = now.data[i];
            SetData o = old.data[i];

            if (n != o)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// プッシュ
    /// </summary>
    public void Push()
    {
        // Records nothing when the grid matches the current entry, so repeated calls with no edits
        // leave the history unchanged.
        SetDataArray now = this.ScreenShot();

        // 前回の記録と違う値が検出された場合
        if (this.IsDiff(now))
        {
            // 過去に戻ってからプッシュ操作が行われた場合
            // プッシュした時点から先の履歴を破棄します。
            for (int n = this._Stack.Count - 1; n >= this._Index + 1; n--)
            {
                // Removing from the end keeps the lower indices valid. Example: with 5 entries and
                // _Index 2, indices 4 and 3 go, the new snapshot becomes entry 3 and _Index
                // becomes 3.
                this._Stack.RemoveAt(n);
            }

            // リストにデータを記録
            this._Stack.Add(now);

            // indexを更新
            this._Index = this._Stack.Count - 1;
        }
    }

    /// <summary>
    /// 取り消し
    /// </summary>
    public void Undo()
    {
        if (!this.IsUndo)
        {
            return;
        }

        // old is the state shown now and now is the state being restored. _Index is stepped before
        // the scene is rebuilt.
        SetDataArray old = this._Stack[this._Index];
        this._Index--;

        SetDataArray now = this._Stack[this._Index];

        // 座標順にチェック
        for (int x = 0; x < Define.FLOOR_X; x++)
        {
            for (int y = 0; y < Define.FLOOR_Y; y++)
            {
                for (int h = 0; h < Define.STAGE_H; h++)
                {
                    // Edit takes the target cell first and the current cell second. Every cell is
                    // visited so that both added and removed parts are caught.
                    SetData n = now.Get(x, y, h);
                    SetData o = old.Get(x, y, h);

                    this.Edit(n, o);
                }
            }
        }

        // アクティブなパーツ削除
        Singleton<GameManager>.Instance.DisableSelectingParts();
    }

    /// <summary>
    /// やり直し
    /// </summary>
    public void Redo()
    {
        if (!this.IsRedo)
        {
            return;
        }

        // Same rebuild as Undo, but moving one entry forward.
        SetDataArray old = this._Stack[this._Index];
        this._Index++;

        SetDataArray now = this._Stack[this._Index];

        // 座標順にチェック
        for (int x = 0; x < Define.FLOOR_X; x++)
        {
            for (int y = 0; y < Define.FLOOR_Y; y++)
            {
                for (int h = 0; h < Define.STAGE_H; h++)
                {
                    SetData n = now.Get(x, y, h);
                    SetData o = old.Get(x, y, h);

                    this.Edit(n, o);
                }
            }
        }

        // アクティブなパーツ削除
        Singleton<GameManager>.Instance.DisableSelectingParts();
    }
    /// <summary>
    /// 置換処理
    /// </summary>
    private void Edit(SetData old, SetData now)
    {
        // ----
        // 古いデータありで、新しいデータありの場合
        // new_x は削除し、old_x を生成します
        // ----
        if (old != null && now != null)
        {
            // Equal data leaves the existing object in place. Example: the target holds a Slope
            // and the screen a Block at that cell, so the Block is removed and a Slope is
            // instantiated.
            if (old != now)
            {
                this.Remove(now);
                this.Create(old);
            }
        }
        // ----
        // 古いデータありで、新しいデータなしの場合
        // new_xあり：new_xがold_xに書き換えられている
        // new_xなし：それ以降、newデータが記録されていない
        // ----
        else if (old != null)
        {
            // Cell is empty on screen but filled in the target, so it is only instantiated.
            this.Create(old);
        }
        // ----
        // 古いデータなしで、新しいデータありの場合
        // new_xあり：new_xがold_xに更新されていない
        // new_xなし：あり得ない
        // ----
        else if (now != null)
        {
            // Cell is filled on screen but empty in the target, so it is only removed.
            this.Remove(now);
        }
    }

    /// <summary>
    /// 生成処理
    /// </summary>
    private void Create(SetData data)
    {
        GameObject prefab_obj = null;

        // Elevators use prefab variant 1 when the cell one level below already holds an Elevator,
        // otherwise variant 0. Every other part uses variant 0.
        if (data.parts == Define.Parts.Elevator)
        {
            // バネの上は昇降機ではない
            int idx = Singleton<GameManager>.Instance.GetPartsFromSetObject(data.x, data.y, data.h - 1) != Define.Parts.Elevator ? 0 : 1;

            prefab_obj = Singleton<PartsPrefabManager>.Instance.Get(data.parts, idx);
        }
        else
        {
            prefab_obj = Singleton<PartsPrefabManager>.Instance.Get(data.parts, 0);
        }

        if (prefab_obj != null)
        {
            // Grid x and y map to world X and Z, and each height level is half a unit of Y, so h 3
            // sits at Y 1.5.
            GameObject obj = GameObject.Instantiate(prefab_obj
                                                   , new Vector3(data.x, data.h * 0.5f, data.y)
                                                   , Quaternion.identity);

            if (obj != null)
            {
                PartsBase p = obj.GetComponent<PartsBase>();
                if (p != null)
                {
                    // 座標セット
                    p.Set(data.x, data.y, data.h);

                    // Part type and direction are copied into the component before Put runs and
                    // before the part is registered with GameManager through AddObjectForce.
                    p.SetData.Parts = data.parts;
                    p.SetData.Dir = data.dir;

                    p.Put();

                    // 強制登録
                    Singleton<GameManager>.Instance.AddObjectForce(p);

                    // 方向をセット
                    p.SetDirection(data.dir);

                    var mesh = p.gameObject.transform.Find("mesh");

                    // A child named "mesh", when present, is moved to the Put layer.
                    if (mesh != null)
                    {
                        // 当たり判定用Meshは別レイヤーを設定
                        mesh.gameObject.layer = (int)Define.Layer.Put;
                    }
                }

                // パーツ生成を親にする
                GameObject parent = GameObject.Find(Define.GO_NAME_PARTS_FIXED);
                // Reparents the new object under the object found by Define.GO_NAME_PARTS_FIXED,
                // even when it has no PartsBase.
                obj.transform.parent = parent.transform;
            }
        }
    }

    /// <summary>
    /// 削除処理
    /// </summary>
    private void Remove(SetData data)
    {
        // Looks up what is at the cell before removal, so that a LightBlock can run OnDelete
        // first.
        var drag_data = Singleton<GameManager>.Instance.GetParts(data.x, data.y, data.h);

        // ライトブロックが退避していた場合は戻す
        if (drag_data != null && drag_data.Object != null && drag_data.Parts == Define.Parts.LightBlock)
        {
            var p = drag_data.Object.GetComponent<PartsBase>();

            // 削除時処理
            p.OnDelete();
        }


        // Clears the cell itself. Slope, Block and Elevator also clear the level above, while
        // other types clear only their own cell.
        Singleton<GameManager>.Instance.RemoveObject(data.x, data.y, data.h);

        switch (data.parts)
        {
            case Define.Parts.Slope:
            case Define.Parts.Block:
            case Define.Parts.Elevator:
                Singleton<GameManager>.Instance.RemoveObject(data.x, data.y, data.h + 1);
                break;
        }
    }
}
