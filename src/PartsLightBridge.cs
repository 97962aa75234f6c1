/*
 * Acts as one dummy bridge piece laid by a light block. It behaves as flat ground that slows the
 * ball, and it clears its own grid entry when destroyed.
 */
using UnityEngine;

public class PartsLightBridge : PartsBase
{
    //===========================================================
    // <summary>初期化</summary>
    //===========================================================
    private void Start()
    {
        Parts = Define.Parts.LightBridge;
        if (SetData != null)
            SetData.Parts = Parts;
    }

    //===========================================================
    // <summary>リセット</summary>
    //===========================================================
    public override void Reset()
    {
    }

    //===========================================================
    // <summary>ボールの移動する処理</summary>
    // <param name="ball">ボール</param>
    //===========================================================
    public override void MoveBall(Ball ball)
    {
        // Same motion as a light block: decelerate, then advance along local z by speed times
        // frame time.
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
    // <summary>破棄された時の処理</summary>
    //===========================================================
    public override void OnDestroy()
    {
        // Skipped when there is no game manager instance, so the grid is not touched.
        if (Singleton<GameManager>.Instance == null)
            return;

        // Runs the base delete handling, then removes this piece's cell from the grid by its x, y
        // and h.
        base.OnDelete();
        Singleton<GameManager>.Instance.RemoveObject(SetData.x, SetData.y, SetData.h);
    }
}
