/*
 * Counts frames and turns the count into a frame rate every half second of real time. The rate is
 * drawn as text near the top right through IMGUI, with the GUI matrix scaled to a 335 by 595
 * layout.
 */
using UnityEngine;

public class Fps : MonoBehaviour
{
    /// <summary>FPS表示間隔</summary>
    private const float INTERVAL = 0.5f;
    /// <summary>FPS計測用の時刻格納変数</summary>
    private float _OldTime;
    /// <summary>フレーム数のカウント用</summary>
    private int _Frame;
    /// <summary>フレームレート計算結果</summary>
    private float _FrameRate;
    /// <summary>String型FPS値</summary>
    string _View;
    // Use this for initialization
    void Start()
    {
        _OldTime = Time.realtimeSinceStartup;
    }
    void Update()
    {
        ++_Frame;
        // Real time ignores timeScale. For example, 31 frames over 0.52 s gives about 59.62.
        float time = Time.realtimeSinceStartup - _OldTime;
        if (time >= INTERVAL)
        {
            _FrameRate = _Frame / time;
            _View = string.Format("fps:{0:f2}", _FrameRate);
            _OldTime = Time.realtimeSinceStartup;
            _Frame = 0;
        }
    }

    public void OnGUI()
    {
        // 解像度に応じてGUI行列を設定する
        GUIUtility.ScaleAroundPivot(
            new Vector2(Screen.width / 335.0f, Screen.height / 595.0f), Vector2.zero);

        // The text stays null until the first interval ends, so nothing is drawn during the first
        // half second.
        if (_View != null)
        {
            GUI.TextArea(new Rect(265, 0, 70, 25), _View);
        }

        // GUI行列を元に戻す
        GUI.matrix = Matrix4x4.identity;
    }
}
