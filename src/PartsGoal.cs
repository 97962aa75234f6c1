/*
 * Finishes the stage when the ball reaches the goal. MoveBall steps through a fixed sequence in
 * _Exec: the ball rolls to the cell centre and the goal sound plays, then it drops below y -1 and
 * the goal effect spawns under the mesh child. It keeps dropping for 2.5 seconds, then the goal is
 * reported to the ball, the clear sound plays and the clear window opens, after which MoveEnd does
 * nothing. Reset rewinds to the first step.
 */
using UnityEngine;

//=======================================================================
//
/// <summary>
/// ゴール
/// </summary>
//=======================================================================
public class PartsGoal : PartsBase
{
	private System.Action _Exec = null;
	private Ball _Ball = null;
	private float _Timer	= 0f;

	//===========================================================================
	/// <summary>
	/// コンストラクタ
	/// </summary>
	//===========================================================================
	public PartsGoal()
	{
	}
	//===========================================================================
	/// <summary>
	/// スタート
	/// </summary>
	//===========================================================================
	void Start()
	{
		Parts = Define.Parts.Goal;
		if (SetData != null)
		{
			SetData.Parts = Parts;
		}

		Reset ();

		// Goals above layer 0 hide their wall_shadow mesh; on layer 0 it stays visible.
		if (SetData.h > 0)
		{
			// 二段目以降のゴールは影なしのゴールに置き換える
			var mesh = transform.Find ("mesh");
			if (mesh != null)
			{
				var wallMesh = mesh.Find ("wall_shadow");
				if (wallMesh != null)
				{
					wallMesh.gameObject.SetActive (false);
				}
			}
		}
	}
	//===========================================================================
	/// <summary>
	/// リセット
	/// </summary>
	//===========================================================================
	public override void Reset()
	{
		_Exec = ExecMove;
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
	/// 移動
	/// </summary>
	//===========================================================================
	void ExecMove()
	{
		float trans = _Ball.Speed * Time.deltaTime;
		// Trans measures forward travel into the cell, and reaching 0.5 ends the roll. Example:
		// Trans 0.4 with a step of 0.15 crosses 0.5, so the ball is placed at (SetData.x + 0.5,
		// SetData.y + 0.5) with y unchanged, and falling begins.
		if (_Ball.Trans + trans >= 0.5f)
		{
			// 溢れる分
			trans = 0.5f - _Ball.Trans;

			// 落下に移行
			_Exec = MoveFall;

			Vector3 pos = _Ball.transform.position;
			pos.x = SetData.x + 0.5f;
			pos.z = SetData.y + 0.5f;
			_Ball.transform.position = pos;

			// Goal SE
			Singleton<SoundManager>.Instance.PlaySe (SoundManager.Se.Goal);
		}
		else
		{
			_Ball.Trans +=  trans;

			// 移動
			_Ball.transform.Translate (0f, 0f, trans);
		}
	}
	//===========================================================================
	/// <summary>
	/// 移動
	/// </summary>
	//===========================================================================
	void MoveFall()
	{
		// Falls at a fixed 5 units per second whatever the Speed. Crossing y -1 switches to the
		// wait step once and resets its timer.
		_Ball.transform.Translate (0f, -5f * Time.deltaTime, 0f);
		if (_Ball.transform.position.y < -1f)
		{
			_Exec = MoveEffectWait;
			_Timer = 0f;

			// エフェクト
			GameObject effObj = Resources.Load (Define.EFT_GOAL) as GameObject;
			GameObject obj = GameObject.Instantiate (effObj, Vector3.zero, Quaternion.identity);
			Transform mesh = transform.Find("mesh");
			obj.transform.SetParent(mesh, false);
		}
	}
	//===========================================================================
	/// <summary>
	/// 移動
	/// </summary>
	//===========================================================================
	void MoveEffectWait()
	{
		_Ball.transform.Translate (0f, -5f * Time.deltaTime, 0f);

		_Timer += Time.deltaTime;
		// The timer counts only frames spent in this step, so the clear fires 2.5 seconds after
		// the effect spawns. Switching to MoveEnd first keeps OnGoal and the window from firing
		// again.
		if (_Timer > 2.5f)
		{
			_Exec = MoveEnd;
			_Ball.OnGoal();
			Singleton<SoundManager>.Instance.PlaySe (SoundManager.Se.Clear);
			Singleton<GameManager>.Instance.OnClearWindow();
		}
	}
	//===========================================================================
	/// <summary>
	/// 移動終了
	/// </summary>
	//===========================================================================
	void MoveEnd()
	{
	}
	//===========================================================================
	/// <summary>
	/// 壁判定
	/// </summary>
	/// <param name="ball"></param>
	//===========================================================================
	public override bool IsWall(Ball ball)
	{
		// The goal is a wall unless a PartsSwitchBlock on the same object is flagged IsGoal and
		// the ball is heading to that block's layer.
		PartsSwitchBlock switchBlock = GetComponent<PartsSwitchBlock> ();
		if (switchBlock != null)
		{
			if (switchBlock.IsGoal == true && ball.NextH == switchBlock.SetData.h)
			{
				return false;
			}
		}
		return true;
	}
}
