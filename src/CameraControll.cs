/*
 * Turns this object's rotation in response to UI drag events. Each drag rotates from the angles
 * saved at its start, in proportion to the pointer's distance from the start point, within limits.
 * A stick arrow points along the drag. GameManager.IsMoveCamera is true from drag start to drag
 * end. A second tap within 0.3 s resets the view. During a tutorial, drags and taps are ignored,
 * and OnGUI instead dims or lights the stick's natural image.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraControll : MonoBehaviour
{
    public Camera Camera;

    public float SpeedY = 10f;
    public float SpeedXZ = 10f;

    /// <summary>矢印</summary>
    public GameObject Stick;
    private Vector2 _OldMousePos;
    private float _DoubleTouchTimer;
    /// <summary>初期値保管用</summary>
    private Vector2 _StartRot;

    // Start is called before the first frame update
    void Start()
    {
        // Keeps only the X and Y Euler angles; roll is dropped.
        _StartRot = this.transform.rotation.eulerAngles;
        if (TutorialManager.Instance.IsTutorial)
        {
            Stick.SetActive(false);
        }

    }

    // Update is called once per frame
    void Update()
    {
        //ダブルクリック判定
        if (_DoubleTouchTimer > 0f)
            _DoubleTouchTimer -= Time.deltaTime;
    }

    public void OnGUI()
    {
        if(IsTutorial())
        {
            for (int i = 0; i < Stick.transform.childCount; ++i)
            {
                var obj = Stick.transform.GetChild(i).gameObject;
                if (obj.name.Equals("natural"))
                {
                    var ui = obj.GetComponent<RawImage>();
                    var col = ui.color;
                    if (TutorialManager.Instance.IsActiveButton(TutorialCommand.Button.Stick))
                    {
                        col.a = 1;
                        // Tells the tutorial the stick step is done on every GUI pass while the
                        // stick button is active.
                        TutorialManager.Instance.IsEndAction = true;
                    }
                    else
                    {
                        col.a = 0.5f;
                    }
                    ui.color = col;
                }
            }
        }
    }

    /// <summary>
    /// カメラ向きリセット・システムから
    /// </summary>
    public void OnReset()
    {
        this.transform.rotation = Quaternion.Euler(0, 45, 0);
    }

    /// <summary>
    /// ドラッグ開始
    /// </summary>
    public void OnDragStart()
    {
        if (IsTutorial()) return;
        //移動量初期化
        _OldMousePos = Input.mousePosition;
        _StartRot = this.transform.rotation.eulerAngles;
        GameManager.Instance.IsMoveCamera = true;
        EnableArrow(true);
    }

    /// <summary>
    /// ドラッグ
    /// </summary>
    public void OnDrag()
    {
        if (IsTutorial()) return;
        Vector2 now = Input.mousePosition;
        // Measured from the drag's start point, not the last frame, so the rotation is absolute
        // relative to the saved start angles.
        Vector2 offset = _OldMousePos - now;
        float dis = Vector3.Distance(_OldMousePos, now);
        offset = Vector3.Normalize(offset);

        //スクロールに比例してカメラ角度を動かすように
        UpdateRotation(offset, dis);
    }

    public void UpdateRotation(Vector2 dir, float dist)
    {
        //矢印
        UpdateArrow(dir);

        //ピボット合わせ
        //行列化するのはめんどいのでこの形
        dir = dir * dist;
        // pivot scales with screen height. A drag of pivot pixels turns yaw by 35° or pitch by
        // 30°; when Screen.height equals BASE_SCREEN_HEIGHT, pivot is 200.
        float pivot = Screen.height / Define.BASE_SCREEN_HEIGHT * 200;
        //回転を求める
        Vector2 rot = _StartRot;

        //Y軸はドラッグで回転するだけ
        if (dir.x >= 0)
        {
            // Both branches equal start minus 35×dir.x/pivot. A 100-pixel drag to the left with
            // pivot 200 lowers yaw by 17.5°.
            rot.y = _StartRot.y - 35f * (dir.x / pivot);
        }
        else
        {
            rot.y = _StartRot.y + 35f * (Mathf.Abs(dir.x) / pivot);
        }
        //制限
        if (rot.y < 10f)
        {
            // Yaw is held between 10° and 80°.
            rot.y = 10f;
        }
        else if (rot.y > 80f)
        {
            rot.y = 80f;
        }

        //X軸は制限がある
        //下げすぎ防止
        if (dir.y >= 0)
        {
            rot.x = _StartRot.x + 30f * (dir.y / pivot);
        }
        else
        {
            rot.x = _StartRot.x - 30f * (Mathf.Abs(dir.y) / pivot);
        }
        if (rot.x < 180f && rot.x > 30f)
        {
            // Stored Euler X runs 0 to 360, so pitch is kept within ±30° around 0. Values from 30
            // to 180 clamp to 30, from 180 to 330 clamp to 330, and above 390 clamp to 30.
            rot.x = 30f;
        }
        else if (rot.x > 180f + 180 + 30f)
        {
            rot.x = 30f;
        }
        else if (rot.x > 180f && rot.x < 180f + 180 - 30)
        {
            rot.x = 180f + 180 - 30f;
        }

        else if (rot.x < 0f && rot.x < -30f)
        {
            // A negative result below -30 is clamped to -30.
            rot.x = -30f;
        }
        this.transform.rotation = Quaternion.Euler(rot);
    }

    /// <summary>
    /// 矢印動作
    /// </summary>
    /// <param name="dir"></param>
    private void UpdateArrow(Vector2 dir)
    {
        // A zero-length direction leaves the arrow as it was.
        if (Mathf.Abs(dir.x) < Mathf.Epsilon && Mathf.Abs(dir.y) < Mathf.Epsilon)
            return;
        // Atan2(x, y) measures the angle from screen up; it is negated to get the arrow's
        // rotation.
        float theta = Mathf.Atan2(dir.x, dir.y);
        var arrow = Stick.transform.GetChild(0).GetComponent<RectTransform>();
        arrow.localEulerAngles = new Vector3(0, 0, Mathf.Rad2Deg * -theta);
    }
    /// <summary>
    /// 表示等切り替え
    /// </summary>
    /// <param name="enable"></param>
    public void EnableArrow(bool enable)
    {
        // The child named stick shows only while dragging, and every other child shows only when
        // not dragging.
        for (int i = 0; i < Stick.transform.childCount; ++i)
        {
            var obj = Stick.transform.GetChild(i).gameObject;
            if (obj.name.Equals("stick"))
            {
                obj.SetActive(enable);
            }
            else
            {
                obj.SetActive(!enable);
            }
        }
    }

    /// <summary>
    /// ドラッグ終了
    /// </summary>
    public void OnDragEnd()
    {
        if (IsTutorial()) return;
        GameManager.Instance.IsMoveCamera = false;
        EnableArrow(false);
    }

    public void OnTouchUp()
    {
        if (IsTutorial()) return;
        //ダブルタッチ判定
        if (_DoubleTouchTimer <= 0f)
        {
            // The first tap opens a 0.3 s window, counted down in Update; a tap inside it resets
            // the view.
            _DoubleTouchTimer = 0.3f;
        }
        else
        {
            OnReset();
        }
    }

    private bool IsTutorial()
    {
        return TutorialManager.Instance.IsTutorial;
    }
}
