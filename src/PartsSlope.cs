/*
 * Moves a ball across a slope cell with a small state machine held in _Exec. The first call
 * decides whether the ball rolls down, climbs from the low end, or falls off. Movement then
 * interpolates between two end points by the ball's Trans value. A direction change during the
 * move counts as a bounce that halves and reverses speed. _Exec becomes null when the ball reaches
 * the end, Reset re-arms it, and ExitMoveBall restores direction and positive speed when the ball
 * leaves.
 */
using UnityEngine;

public class PartsSlope : PartsBase
{
    // 実行中の処理
    System.Action _Exec;
    // ボールの参照
    Ball _Ball;

    /// <summary>
    /// High-end and low-end positions of the current pass, swapped when climbing.
    /// </summary>
    Vector3 _PosStart;
    Vector3 _PosEnd;

    readonly float _Acceleration = Define.SLOPE_ACCELERATION;    // 加速値
    readonly float _Deceleration = Define.SLOPE_DECELERATION;   // 減速値

    /// <summary>
    /// True when the ball entered from the low end and climbs against the slope.
    /// </summary>
    bool _Reverse;
    /// <summary>
    /// Set when the ball's direction changed partway along the slope.
    /// </summary>
    bool _Bound;
    Define.Direction _BallStartDir;

    //===========================================================
    // <summary>初期化</summary>
    //===========================================================
    void Start()
    {
        Parts = Define.Parts.Slope;
        if (SetData != null)
            SetData.Parts = Parts;
        Reset();
    }

    //===========================================================
    // <summary>リセット</summary>
    //===========================================================
    public override void Reset()
    {
        _Reverse = false;
        _Bound = false;
        _Exec = ExecInit;
    }

    //===========================================================
    // <summary>ボールの移動する処理</summary>
    // <param name="ball">ボール</param>
    //===========================================================
    public override void MoveBall(Ball ball)
    {
        // The ball reference is only valid during this call; nothing happens after the move has
        // ended until Reset.
        if (_Exec != null)
        {
            _Ball = ball;
            _Exec();
            _Ball = null;
        }
    }

    //===========================================================
    // <summary>処理：初期</summary>
    //===========================================================
    private void ExecInit()
    {
        _BallStartDir = _Ball.Dir;

        // 逆向きに移動してきた時
        if (SetData.Dir != _Ball.Dir)
        {
            // Entering head-on against the slope at the ball's current height means climbing. Any
            // other direction mismatch sends the ball to ExecFall.
            if (((_Ball.Dir == Define.Direction.Down && SetData.Dir == Define.Direction.Up) ||
                (_Ball.Dir == Define.Direction.Up && SetData.Dir == Define.Direction.Down) ||
                 (_Ball.Dir == Define.Direction.Right && SetData.Dir == Define.Direction.Left) ||
                 (_Ball.Dir == Define.Direction.Left && SetData.Dir == Define.Direction.Right)) &&
                 (_Ball.H == SetData.h))
            {
                _Reverse = true;
            }
            else
            {
                _Exec = ExecFall;
                return;
            }
        }

        // The start is the high end and the end the low end. For example, Dir Down at x=2, y=3,
        // h=4 gives a start of (2.5, 3, 4) and an end of (2.5, 2, 3).
        switch (SetData.Dir)
        {
            case Define.Direction.Down:
                _PosStart = new Vector3(SetData.x + 0.5f, SetData.h * 0.5f + 1, SetData.y + 1);
                _PosEnd = new Vector3(SetData.x + 0.5f, SetData.h * 0.5f, SetData.y);
                break;
            case Define.Direction.Left:
                _PosStart = new Vector3(SetData.x + 1, SetData.h * 0.5f + 1, SetData.y + 0.5f);
                _PosEnd = new Vector3(SetData.x, SetData.h * 0.5f, SetData.y + 0.5f);
                break;
            case Define.Direction.Up:
                _PosStart = new Vector3(SetData.x + 0.5f, SetData.h * 0.5f + 1, SetData.y);
                _PosEnd = new Vector3(SetData.x + 0.5f, SetData.h * 0.5f, SetData.y + 1);
                break;
            case Define.Direction.Right:
                _PosStart = new Vector3(SetData.x, SetData.h * 0.5f + 1, SetData.y + 0.5f);
                _PosEnd = new Vector3(SetData.x + 1, SetData.h * 0.5f, SetData.y + 0.5f);
                break;
        }

        // For a climb the end points swap and the target height goes up by 2 instead of down by 2.
        if (_Reverse == true)
        {
            // スタートで二回加算されているので、逆向きの時はエンドから始める
            var val = _PosStart;
            _PosStart = _PosEnd;
            _PosEnd = val;

            _Ball.NextH += 2;
        }
        else
        {
            _Ball.NextH -= 2;
        }
        _Exec = ExecMove;
        // The first move step runs in the same frame.
        ExecMove();
    }

    //===========================================================
    // <summary>処理：移動</summary>
    //===========================================================
    private void ExecMove()
    {
        // 方向が変わっている時
        if (_BallStartDir != _Ball.Dir)
        {
            // The speed flips sign and halves, so 4 becomes -2. The target height is then either
            // set back to the current height or moved another 2 in the slope's direction.
            _Bound = true;
            _BallStartDir = _Ball.Dir;
            _Ball.Speed = -_Ball.Speed * 0.5f; // 入口出口が左右反転するので速度を反転する
            if (_Ball.H != _Ball.NextH)
            {
                // 高さが違う場合は
                _Ball.NextH = _Ball.H;
            }
            else
            {
                if (_Reverse == true)
                    _Ball.NextH += 2;
                else
                    _Ball.NextH -= 2;
            }
        }
        // Trans advances by speed times frame time. Climbing adds the deceleration constant to
        // speed, and descending adds the acceleration constant.
        _Ball.Trans += _Ball.Speed * Time.deltaTime;
        if (_Reverse == true)
            _Ball.Speed += _Deceleration * Time.deltaTime;
        else
            _Ball.Speed += _Acceleration * Time.deltaTime;

        _Ball.transform.position = Vector3.Lerp(_PosStart, _PosEnd, _Ball.Trans);

        // Reaching Trans 1 commits the new height and ends the state machine.
        if (_Ball.Trans >= 1)
        {
            _Ball.H = _Ball.NextH;
            _Exec = null;
        }
    }

    //===========================================================
    // <summary>処理：落下</summary>
    //===========================================================
    private void ExecFall()
    {
        // A falling ball moves by its gravity in y and half its speed forward, and it restarts
        // once it drops to half a unit above this cell's base.
        _Ball.transform.Translate(0, _Ball.Gravity * Time.deltaTime, _Ball.Speed * 0.5f * Time.deltaTime);
        if (_Ball.transform.position.y <= SetData.h * 0.5f + 0.5f)
            _Ball.SetRestart();
    }

    //===========================================================
    // <summary>ボールから離れた時の処理</summary>
    // <param name="ball">ボール</param>
    //===========================================================
    public override void ExitMoveBall(Ball ball)
    {
        // A climbing ball that rolled back (negative speed) leaves facing the slope's direction
        // with positive speed.
        if (_Reverse == true && ball.Speed < 0)
        {
            ball.Dir = SetData.Dir;
            ball.Speed = Mathf.Abs(ball.Speed);
            _Reverse = false;
            if (ball.Trans >= 1 || _Exec == null)
                _Reverse = false;
        }
        // After a bounce the speed is made positive again on exit.
        if (_Bound == true)
        {
            _Bound = false;
            ball.Speed = Mathf.Abs(ball.Speed);

        }
    }

    //===========================================================
    // <summary>Rayを足裏に当てた時に地面と判定するかどうかの判定</summary>
    // <param name="ball">ボール</param>
    // <returns>地面と判定するかどうか</returns>
    //===========================================================
    public override bool IsWall(Ball ball)
    {
        // Reports ground unless the ball heads straight into the slope's face, meaning its
        // reversed direction equals the slope direction.
        Define.Direction revDir = Define.ReverseDirection(ball.Dir);
        if (revDir != SetData.Dir)
            return true;
        return false;
    }
}
