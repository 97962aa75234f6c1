/*
 * A block or goal that sinks into the floor when a switch calls Run. Run snapshots the grid
 * entries stacked in its column. ExecMove, driven from Update, then lowers the block and the real
 * objects in that stack, decrementing grid heights as each half-unit level is crossed. Restart
 * restores the recorded heights and positions and returns the block to waiting.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartsSwitchBlock : PartsBase
{
    /// <summary>
    /// An entry lowered together with this block, plus its height before the move.
    /// </summary>
    class DownerData
    {
        public GameManager.SetData Data;    // データ
        public int H  = 0;                  // 保持する高さ（動かす前の高さを記録）
    }

    System.Action _Exec;
    public bool IsGoal = false;
    /// <summary>
    /// Base sinking speed in units per second; Start scales it by the block's height.
    /// </summary>
    float _DownSpeed = -2.3f;

    List<DownerData> _Data;
    bool _IsRunning;
    /// <summary>
    /// Height at start, which Restart returns to.
    /// </summary>
    int _InitH;

    //===========================================================
    // <summary>初期化</summary>
    //===========================================================
    void Start()
    {
        // IsGoal chooses the part type and also how far and how fast the block sinks.
        if (IsGoal == true)
            Parts = Define.Parts.Goal;
        else
            Parts = Define.Parts.Block;
        if (SetData != null)
        {
            SetData.Parts = Parts;
            _InitH = SetData.h;
            var tall = _InitH + (IsGoal == true? 0 : 2);
            // tall/2 uses integer division. For example, h=4 on a non-goal gives tall 6 and 3 ×
            // -2.3 − 2 × 1.5 = -9.9, while a goal at h=4 gives 2 × -2.3 − 1 × 1.5 = -6.1.
            _DownSpeed = ((tall/2) * _DownSpeed) - ((tall/2 - 1) * 1.5f);
        }
        _Exec = ExecWait;
        _IsRunning = false;
        // Forces the Down direction so the child models face a fixed way.
        SetDirection(Define.Direction.Down);
    }

    //===========================================================
    // <summary>更新</summary>
    //===========================================================
    public override void Update()
    {
        base.Update();
        if (_Exec != null)
            _Exec();
    }

    //===========================================================
    // <summary>リセット</summary>
    //===========================================================
    public override void Reset()
    {
    }

    //===========================================================
    // <summary>破棄された時の処理</summary>
    //===========================================================
    public override void OnDestroy()
    {
        base.OnDestroy();
        if (Singleton<GameManager>.Instance != null)
        {
            // Removes its grid entry by data, but only while a game manager instance exists.
            Singleton<GameManager>.Instance.RemoveObject(SetData);
        }
    }

    //===========================================================
    // <summary>再開時処理</summary>
    //===========================================================
    public override void Restart()
    {
        _Exec = ExecWait;
        _IsRunning = false;
        // The block returns to its initial level at the matching y position of h × 0.5.
        SetData.h = _InitH;
        var pos = transform.position;
        pos.y = SetData.h * 0.5f;
        transform.position = pos;
        if (_Data != null)
        {
            foreach (var data in _Data)
            {
                // Dummy entries only get their grid height back; real objects are also moved back
                // to h × 0.5.
                data.Data.h = data.H;
                if (data.Data.IsDummy == false)
                {
                    pos = data.Data.Object.transform.position;
                    pos.y = data.Data.h * 0.5f;
                    data.Data.Object.transform.position = pos;
                }
            }
            // Clearing the list lets the next Run take a fresh snapshot.
            _Data = null;
        }
    }

    //===========================================================
    // <summary>ボールの移動する処理</summary>
    // <param name="ball">ボール</param>
    //===========================================================
    public override void MoveBall(Ball ball)
    {
        ball.Deceleration();
        ball.transform.Translate(0, 0, ball.Speed * Time.deltaTime);
    }

    //===========================================================
    // <summary>Rayを足裏に当てた時に地面と判定するかどうかの判定</summary>
    // <param name="ball">ボール</param>
    // <returns>地面と判定するかどうか</returns>
    //===========================================================
    public override bool IsWall(Ball ball)
    {
        return true;
    }

    //===========================================================
    // <summary>方向を設定</summary>
    // <param name="dir">方向</param>
    //===========================================================
    public override void SetDirection(Define.Direction dir)
    {
        SetData.Dir = dir;

        // 方向反映（子要素を検索して、全部の方向を変更する）
        for (int i = 0; i < transform.childCount; ++i)
        {
            var child = transform.GetChild(i);
            if (child == null)
                continue;
            var rot = child.rotation.eulerAngles;
            // Every child gets y rotation 270 whatever dir is, and its other axes are kept.
            rot.y = 270;
            child.rotation = Quaternion.Euler(rot);
        }
    }

    //===========================================================
    // <summary>動作させる</summary>
    //===========================================================
    public void Run()
    {
        // Repeat calls are ignored until Restart clears the running flag.
        if (_IsRunning == true)
            return;
        _IsRunning = true;
        _Exec = ExecMove;
        _Data = new List<DownerData>();
        // Collects entries from height 0 upward, stopping at the first empty level and skipping
        // this block's own entry.
        for (int i = 0; i < Define.STAGE_H; ++i)
        {
            var data = Singleton<GameManager>.Instance.GetParts(SetData.x, SetData.y, i);
            if (data == null)
                break;
            if (data == SetData)
                continue;
            DownerData add = new DownerData();
            add.Data = data;
            add.H = data.h;
            _Data.Add(add);
        }
    }

    //===========================================================
    // <summary>処理：待機</summary>
    //===========================================================
    private void ExecWait()
    {
    }

    //===========================================================
    // <summary>処理：移動</summary>
    //===========================================================
    private void ExecMove()
    {
        // A level is crossed when world y drops below h × 0.5; at h=4 that is below y 2.
        float move = _DownSpeed * Time.deltaTime;
        bool steppedDown = false;
        transform.Translate(0, move, 0);
        bool end = false;
        if (transform.position.y < SetData.h * 0.5f)
        {
            SetData.h -= 1;
            if (IsGoal == true)
            {
                // A goal stops at level 0 with y set to 0.
                if (SetData.h < 0)
                {
                    SetData.h = 0;
                    var val = transform.position;
                    val.y = 0;
                    transform.position = val;
                    _Exec = ExecWait;
                    end = true;
                }
                else
                {
                    steppedDown = true;
                }
            }
            else
            {
                // A normal block stops at level -2.
                if (SetData.h < -2)
                {
                    SetData.h = -2;
                    var val = transform.position;
                    val.y = -1;// 当たり判定対策で、最終的な状態より少しだけ下げる
                    transform.position = val;
                    _Exec = ExecWait;
                    end = true;
                }
                else
                {
                    steppedDown = true;
                }
            }
        }
        foreach (var data in _Data)
        {
            // Dummy entries have no object to move, so they follow the block's level steps
            // exactly.
            if (data.Data.IsDummy == true)
            {
                if (steppedDown == true)
                {
                    data.Data.h -= 1;
                }
            }
            else
            {
                // Real objects move the same distance and track their own level crossings; on the
                // final frame they are snapped to their level instead.
                if (end == false)
                {
                    data.Data.Object.transform.Translate(0, move, 0);
                    if (data.Data.Object.transform.position.y < data.Data.h * 0.5f)
                    {
                        data.Data.h -= 1;
                    }
                }
                else
                {
                    // 処理終了時は、当たり判定をおかしくさせないために、確実に数値を地面に設置させる
                    var val = data.Data.Object.transform.position;
                    val.y = data.Data.h * 0.5f;
                    data.Data.Object.transform.position = val;
                }
            }
        }
    }
}
