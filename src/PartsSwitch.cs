/*
 * Acts as a floor switch. As the ball rolls across, it adds up the distance travelled, and once
 * that reaches half a cell it plays its child animation and starts the switch-driven blocks on the
 * stage. _Run limits it to one activation until Restart clears it; Reset only clears the distance.
 */
using UnityEngine;

public class PartsSwitch : PartsBase
{
    /// <summary>
    /// Distance the ball has travelled on this part.
    /// </summary>
    float _Trans = 0;
    bool _Run = false;

    //===========================================================
    // <summary>初期化</summary>
    //===========================================================
    void Start()
    {
        Parts = Define.Parts.Switch;
        if (SetData != null)
            SetData.Parts = Parts;
        Reset();
    }

    //===========================================================
    // <summary>リセット</summary>
    //===========================================================
    public override void Reset()
    {
        _Trans = 0;
    }

    //===========================================================
    // <summary>再開時の処理</summary>
    //===========================================================
    public override void Restart()
    {
        base.Restart();
        _Run = false;
    }

    //===========================================================
    // <summary>ボールの移動する処理</summary>
    // <param name="ball">ボール</param>
    //===========================================================
    public override void MoveBall(Ball ball)
    {
        ball.Deceleration();

        var translate = ball.Speed * Time.deltaTime;
        _Trans += translate;

        ball.transform.Translate(0, 0, translate);

        // Fires once the distance reaches 0.5; at speed 2 and 60 fps that takes about 15 frames.
        if (_Trans >= 0.5f && _Run == false)
        {
            SwitchOn();
        }
    }

    //===========================================================
    // <summary>Rayを足裏に当てた時に地面と判定するかどうかの判定</summary>
    // <param name="ball">ボール</param>
    // <returns>地面と判定するかどうか</returns>
    //===========================================================
    public override bool IsWall(Ball ball)
    {
        // Always reports that this part is not ground.
        return false;
    }

    //===========================================================
    // <summary>スイッチオン時処理</summary>
    //===========================================================
    private void SwitchOn()
    {
        _Run = true;
        // Only the first child's Animation is played, if it has one.
        var child = transform.GetChild(0);
        if (child != null)
        {
            Animation anim = child.GetComponent<Animation>();
            if (anim != null)
            {
                anim.Play();
            }
        }
        // Scans the whole grid for Block or Goal entries that are stage objects and not dummies,
        // and calls Run on each one's PartsSwitchBlock if it has one.
        for (int i = 0; i < Define.FLOOR_X; ++i)
        {
            for (int j = 0; j < Define.FLOOR_Y; ++j)
            {
                for (int h = 0; h < Define.STAGE_H; ++h)
                {
                    var data = Singleton<GameManager>.Instance.GetParts(i, j, h);
                    if (data == null)
                        continue;
                    if (data.Object == null)
                        continue;
                    if (data.Parts == Define.Parts.Block || data.Parts == Define.Parts.Goal)
                    {
                        if (data.IsStageObject == true && data.IsDummy == false)
                        {
                            PartsSwitchBlock block = data.Object.GetComponent<PartsSwitchBlock>();
                            if (block != null)
                            {
                                block.Run();
                            }
                            // After the first such entry in a column, the remaining heights of
                            // that column are skipped.
                            break;
                        }
                    }
                }
            }
        }
    }
}
