/*
 * Moves a ball along a slope that spans one cell and one H level, which is half a world unit. On
 * the first MoveBall, ExecInit compares the ball with SetData.Dir. A ball moving the slope's way
 * rolls from the high edge to the low one, and one moving against it at the slope's own height
 * climbs with start and end swapped. Any other approach drops into ExecFall. ExecMove interpolates
 * by Trans up to 1 and sets H; then _Exec is null until Reset.
 */
using UnityEngine;

//=======================================================================
//
/// <summary>
/// ハーフスロープ
/// </summary>
//=======================================================================
public class PartsHalfSlope : PartsBase
{
	private System.Action _Exec = null;
	private Ball _Ball = null;
    private Vector3 _PosStart;  //!< 開始位置
    private Vector3 _PosEnd;    //!< 終了位置
    private bool _Reverse = false;  //!< 流れる方向が逆
    private Define.Direction _BallStartDir;
    // 加速度
    private readonly float _Acceleration = Define.HALF_SLOPE_ACCELERATION;
    // 減速度
    private readonly float _Deceleration  = Define.HALF_SLOPE_DECELERATION;

    //===========================================================================
	/// <summary>
	/// コンストラクタ
	/// </summary>
	//===========================================================================
    public PartsHalfSlope()
	{
	}
	//===========================================================================
	/// <summary>
	/// スタート
	/// </summary>
	//===========================================================================
	void Start()
	{
		Parts = Define.Parts.HalfSlope;
		if (SetData != null)
		{
			SetData.Parts = Parts;
		}
		Reset ();
	}
	//===========================================================================
	/// <summary>
	/// リセット
	/// </summary>
	//===========================================================================
	public override void Reset()
	{
        _Reverse = false;
        _Exec = ExecInit;
	}
	//===========================================================================
	/// <summary>
	/// 玉移動中処理
	/// </summary>
	/// <param name="ball"></param>
	//===========================================================================
	public override void MoveBall(Ball ball)
	{
		if (_Exec != null)
		{
			_Ball = ball;
			_Exec ();

			_Ball = null;
		}
	}
	//===========================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	//===========================================================================
	private void ExecInit()
	{
        _BallStartDir = _Ball.Dir;
        // Example: with the slope facing Up, a ball moving Down at the slope's h climbs; the same
        // ball one level higher, or a ball moving Left or Right, falls.
        if (SetData.Dir != _Ball.Dir)
		{
            if (_Ball.Dir == Define.Direction.Down && SetData.Dir == Define.Direction.Up ||
                _Ball.Dir == Define.Direction.Up && SetData.Dir == Define.Direction.Down ||
                _Ball.Dir == Define.Direction.Right && SetData.Dir == Define.Direction.Left ||
                _Ball.Dir == Define.Direction.Left && SetData.Dir == Define.Direction.Right)
			{
				if (_Ball.H == SetData.h)
				{
                    // 逆方向
                    _Reverse = true;
                }
                else
				{
					// とりあえず落ちる
					_Exec = ExecFall;
					return;
				}
			}
			else
			{
                // とりあえず落ちる
                _Exec = ExecFall;
				return;
			}
		}

        // 移動計算
        switch (SetData.Dir)
        {
            // The high end is at y h * 0.5 + 0.5 and the low end at h * 0.5, on opposite cell
            // edges. The slope runs toward -z for Down, +z for Up, -x for Left and +x for Right.
            // Example: Right at x 2, y 3, h 1 runs from (2, 1.0, 3.5) to (3, 0.5, 3.5).
            case Define.Direction.Down:
                {
                    _PosStart = new Vector3(SetData.x + 0.5f, SetData.h * 0.5f + 0.5f, SetData.y + 1.0f);
                    _PosEnd = new Vector3(SetData.x + 0.5f, SetData.h * 0.5f, SetData.y);
                }
                break;
            case Define.Direction.Left:
                {
                    _PosStart = new Vector3(SetData.x + 1.0f, SetData.h * 0.5f + 0.5f, SetData.y + 0.5f);
                    _PosEnd = new Vector3(SetData.x, SetData.h * 0.5f, SetData.y + 0.5f);
                }
                break;
            case Define.Direction.Up:
                {
                    _PosStart = new Vector3(SetData.x + 0.5f, SetData.h * 0.5f + 0.5f, SetData.y);
                    _PosEnd = new Vector3(SetData.x + 0.5f, SetData.h * 0.5f, SetData.y + 1.0f);
                }
                break;
            case Define.Direction.Right:
                {
                    _PosStart = new Vector3(SetData.x, SetData.h * 0.5f + 0.5f, SetData.y + 0.5f);
                    _PosEnd = new Vector3(SetData.x + 1.0f, SetData.h * 0.5f, SetData.y + 0.5f);
                }
                break;
        }

        // 逆方向
        if(_Reverse)
        {
            // 逆方向
            Vector3 posTmp = _PosStart;
            // Climbing swaps the ends and raises NextH by one instead of lowering it.
            _PosStart = _PosEnd;
            _PosEnd = posTmp;
            _Ball.NextH ++;
        }
        else
        {
            // 次の高さ
            _Ball.NextH --;
        }

        _Exec = ExecMove;
        // ExecMove runs at once, so the ball already moves on the frame its mode is chosen.
        ExecMove();
	}
	//===========================================================================
	/// <summary>
	/// 移動
	/// </summary>
	//===========================================================================
	private void ExecMove()
	{
        // Start and end are fixed once chosen. So when the ball's direction has changed since the
        // last frame, the speed sign is flipped to move Trans back along the same line.
        if (_BallStartDir != _Ball.Dir)
        {
            _BallStartDir = _Ball.Dir;

            // 開始位置と終了位置が逆転しているための処理
            _Ball.Speed = -_Ball.Speed;
        }

        _Ball.Trans += _Ball.Speed * Time.deltaTime;

        // 加速度
        if (_Reverse)
        {
            // Climbing adds _Deceleration to Speed each frame and descending adds _Acceleration.
            _Ball.Speed += _Deceleration * Time.deltaTime;
        }
        else
        {
            _Ball.Speed += _Acceleration * Time.deltaTime;
        }

        _Ball.transform.position = Vector3.Lerp(_PosStart, _PosEnd, _Ball.Trans);

        // Trans is the Lerp fraction itself, so 1 is the far end; there H takes NextH and the
        // slope stops driving the ball.
        if (_Ball.Trans >= 1)
		{
			_Ball.H = _Ball.NextH;
            _Exec = null;
		}
	}
	//===========================================================================
	/// <summary>
	/// 落下
	/// </summary>
	//===========================================================================
	private void ExecFall()
	{
        // Falling moves by Gravity per second vertically and keeps going forward at half speed.
        // Once y sinks to a quarter unit above the slope base, the ball is restarted.
        _Ball.transform.Translate(0f, _Ball.Gravity * Time.deltaTime, (_Ball.Speed * 0.5f) * Time.deltaTime);

        if (_Ball.transform.position.y <= SetData.h * 0.5f + 0.25f)
        {
            _Ball.SetRestart();
        }
	}
	//===========================================================================
	/// <summary>
	/// 移動後処理
	/// </summary>
	/// <param name="ball"></param>
	//===========================================================================
	public override void ExitMoveBall(Ball ball)
	{
		// When a climb has reached negative speed, the ball is pointed along the slope, its speed
		// made positive and _Reverse cleared. If ExecMove runs again, it sees the changed
		// direction and negates the speed, so Trans runs back toward the start.
		if (_Reverse && ball.Speed < 0f)
		{
            ball.Dir = SetData.Dir;
            ball.Speed = Mathf.Abs(ball.Speed);
            _Reverse = false;

			if (ball.Trans >= 1 || _Exec == null)
			{
				_Reverse = false;
			}
		}
	}
    //===========================================================================
	/// <summary>
	/// 壁判定
	/// </summary>
	/// <param name="ball"></param>
	//===========================================================================
	public override bool IsWall(Ball ball)
    {
        // 逆方向ならば壁判定
        Define.Direction dir = Define.ReverseDirection(ball.Dir);
        // Only a ball heading opposite to SetData.Dir is let in; every other heading, including
        // along the slope, counts as a wall.
        if (dir != SetData.Dir)
        {
            return true;
        }
        return false;
    }
}
