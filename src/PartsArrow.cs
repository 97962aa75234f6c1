/*
 * A floor part that turns the ball once per run. The ball slows down and keeps rolling forward
 * until the distance it has covered on this cell reaches 0.5. On that frame it is snapped to the
 * cell centre and given this part's direction. _Turned keeps the turn from happening twice, and
 * Reset clears it for the next run; Start also calls Reset. IsWall reports this part as a wall to
 * any ball.
 */
using UnityEngine;

//=======================================================================
/// <summary>
/// 矢印（上にのると中心で矢印の方向に進路変更）
/// </summary>
//=======================================================================
public class PartsArrow : PartsBase
{
	private bool _Turned = false;	//!< 進路変更済み
	//===========================================================================
	/// <summary>
	/// スタート
	/// </summary>
	//===========================================================================
	void Start()
	{
		Parts = Define.Parts.Arrow;
		// SetData is null until Set runs. When it exists, its kind is corrected to Arrow.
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
		_Turned = false;
	}
	//===========================================================================
	/// <summary>
	/// 玉移動中処理
	/// </summary>
	/// <param name="ball"></param>
	//===========================================================================
	public override void MoveBall(Ball ball)
	{
		// 減速
		ball.Deceleration();

		// The distance to move this frame at the speed reached after slowing down.
		float trans = ball.Speed * Time.deltaTime;
		// Example: Trans 0.4, speed 2 and a deltaTime of 0.05 give trans 0.1. The sum reaches 0.5,
		// so the ball turns, and it is not moved forward on that frame.
		if (!_Turned && ball.Trans + trans >= 0.5f)
		{
			// 中心で矢印の方向へ（向きは次のフレームで玉が反映）
			_Turned = true;
			Vector3 pos = ball.transform.position;
			// Snaps only x and z to the cell centre; the height is kept.
			pos.x = SetData.x + 0.5f;
			pos.z = SetData.y + 0.5f;
			ball.transform.position = pos;
			// Turns the ball to the direction stored in SetData.
			ball.Dir = SetData.Dir;
		}
		else
		{
			// Adds this frame's distance to Trans and moves the ball along its own forward axis.
			ball.Trans += trans;
			ball.transform.Translate (0f, 0f, trans);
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
		// Returns true for every ball, whatever its state.
		return true;
	}
}
