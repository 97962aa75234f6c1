/*
 * Drives a ball across a conveyor with a small state machine held in _Exec. Reset arms ExecInit,
 * and the first MoveBall call compares the ball's direction with SetData.Dir to pick a mode that
 * later calls keep using until the next Reset. A ball travelling with the belt speeds up, and one
 * travelling against it slows until it stops and is turned around. A ball crossing it sideways is
 * turned back and slows normally. _Ball points at the passed ball only for the length of one
 * MoveBall call.
 */
using UnityEngine;

//=======================================================================
//
/// <summary>
/// コンベアー
/// </summary>
//=======================================================================
public class PartsConveyor : PartsBase
{
	private System.Action _Exec = null;
	private Ball _Ball = null;
    // 加速度
    private readonly float _Acceleration = Define.CONVEYOR_ACCELERATION;
	//===========================================================================
	/// <summary>
	/// コンストラクタ
	/// </summary>
	//===========================================================================
	public PartsConveyor()
	{
	}
	//===========================================================================
	/// <summary>
	/// スタート
	/// </summary>
	//===========================================================================
	void Start()
	{
		// The conveyor registers itself as Define.Parts.Dash, not as a separate conveyor type.
		Parts = Define.Parts.Dash;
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
	/// 壁判定
	/// </summary>
	/// <param name="ball"></param>
	//===========================================================================
	public override bool IsWall(Ball ball)
	{
		return true;
	}
	//===========================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	//===========================================================================
	private void ExecInit()
	{
		// Mode choice, example: with the belt facing Left, a ball facing Left gets ExecMove and a
		// ball facing Right gets ExecReverse. A ball facing Up or Down gets ExecReflect, with its
		// direction flipped here once, before the first reflected move.
		bool rev = (_Ball.Dir == SetData.Dir);
        if (rev)
        {
            _Exec = ExecMove;
        }
        else
        {
            rev = (Define.ReverseDirection(_Ball.Dir) == SetData.Dir);
            if (rev)
            {
                _Exec = ExecReverse;
            }
            else
            {
                _Exec = ExecReflect;
                _Ball.Dir = Define.ReverseDirection(_Ball.Dir);
            }
        }

        if (_Exec != null)
		{
			_Exec ();
		}
	}
	//===========================================================================
	/// <summary>
	/// 玉移動中処理
	/// </summary>
	//===========================================================================
	private void ExecMove()
	{
        // 加速
        _Ball.Speed += _Acceleration * Time.deltaTime;

        // 移動
        _Ball.transform.Translate (0f, 0f, _Ball.Speed * Time.deltaTime);
	}

	//===========================================================================
	/// <summary>
	/// 玉移動中処理
	/// </summary>
	//===========================================================================
	private void ExecReverse()
	{
        // 減速
        _Ball.Speed -= _Acceleration * Time.deltaTime;

        // Once the subtraction drives Speed below zero, it is clamped to 0 and the ball is turned
        // to face the belt, then ExecMove takes over on later frames. Example: Speed 0.1 with
        // _Acceleration * deltaTime of 0.3 gives -0.2, so the ball stands still this frame and
        // accelerates from 0 on the next.
        if (_Ball.Speed < 0f)
		{
			_Exec = ExecMove;
			_Ball.Speed = 0f;
			_Ball.Dir = Define.ReverseDirection(_Ball.Dir);
		}

        // 移動
        _Ball.transform.Translate (0f, 0f, _Ball.Speed * Time.deltaTime);
	}

    //===========================================================================
	/// <summary>
	/// 玉移動中処理
	/// </summary>
	//===========================================================================
	private void ExecReflect()
	{
        // 減速
        _Ball.Deceleration();

        // 移動
        _Ball.transform.Translate (0f, 0f, _Ball.Speed * Time.deltaTime);
	}
}
