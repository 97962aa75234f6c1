/*
 * Shows an animated explanation of one gimmick type: OnOpen stores the type and activates the
 * object, OnEnable then loads that type's textures and description, and Update cycles the image
 * through the textures until OnClose deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ギミックチュートリアル
/// </summary>
public class TutorialGimmick : MonoBehaviour {
    /// <summary>
    /// 画像
    /// </summary>
    public RawImage Image;

    /// <summary>
    /// 説明文
    /// </summary>
    public Text Description;

    /// <summary>
    /// ギミックの種類
    /// </summary>
    private int _Type;

    /// <summary>
    /// アニメーション画像
    /// </summary>
    private Texture[] _Tex;

    /// <summary>
    /// 表示中の画像番号
    /// </summary>
    private int _Index;

    /// <summary>
    /// タイマー
    /// </summary>
    private float _Timer;

    /// <summary>
    /// 画像切り替え間隔
    /// </summary>
    private readonly float _Interval = 0.3f;

    /// <summary>
    /// 有効化イベント（開くたびに種類を読み直す）
    /// </summary>
    void OnEnable() {
        string[] paths = null;
        // Maps _Type to one of six texture path arrays; any other value leaves paths null, and
        // reading its Length below throws after the description has been set.
        switch (_Type) {
        case (int)Define.GimmickTutorial.Arrow:
            paths = Define.TEXTURE_TUTORIAL_ARROW;
            break;
        case (int)Define.GimmickTutorial.Bridge:
            paths = Define.TEXTURE_TUTORIAL_BRIDGE;
            break;
        case (int)Define.GimmickTutorial.Elevator:
            paths = Define.TEXTURE_TUTORIAL_ELEVATOR;
            break;
        case (int)Define.GimmickTutorial.Conveyor:
            paths = Define.TEXTURE_TUTORIAL_CONVEYOR;
            break;
        case (int)Define.GimmickTutorial.Switch:
            paths = Define.TEXTURE_TUTORIAL_SWITCH;
            break;
        case (int)Define.GimmickTutorial.LightBlock:
            paths = Define.TEXTURE_TUTORIAL_LIGHT_BLOCK;
            break;
        }
        Description.text = Define.GIMMICK_TUTORIAL_DESC[_Type];

        // 画像読み込み
        _Tex = new Texture[paths.Length];
        for (int index = 0; index < paths.Length; index++) {
            _Tex[index] = Resources.Load<Texture>(paths[index]);
        }
        _Index = 0;
        _Timer = 0f;
        Image.texture = _Tex[_Index];
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update() {
        _Timer += Time.deltaTime;
        // Every 0.3 seconds the next texture is shown, wrapping to 0; with three textures the
        // frames go 0, 1, 2, 0. Resetting the timer to 0 drops any time past the interval.
        if (_Timer >= _Interval) {
            _Timer = 0f;
            _Index++;
            if (_Index >= _Tex.Length) {
                _Index = 0;
            }
            Image.texture = _Tex[_Index];
        }
    }

    /// <summary>
    /// 開く
    /// </summary>
    public void OnOpen(int type) {
        // _Type is set before SetActive(true) because activation runs OnEnable; if the object is
        // already active, OnEnable does not run again and the new type is not loaded.
        _Type = type;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void OnClose() {
        gameObject.SetActive(false);
    }
}
