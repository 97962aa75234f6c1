/*
 * Draws a full-screen black overlay whose alpha changes over time, to fade the screen. BlackOut
 * makes alpha rise from 0 to 1 and BlackIn makes it fall from 1 to 0, each over the given seconds.
 * Update advances the fade every frame, and OnGUI paints the overlay at the current alpha. When
 * the time runs out, the optional callback runs once. IsTransition is cleared by BlackOut and
 * becomes true again only when a BlackIn finishes. One instance survives scene loads, and later
 * copies destroy themselves.
 */
using UnityEngine;

/// <summary>
/// フェイドマネージャー.
/// </summary>
public class FadeManager : Singleton<FadeManager>
{
    /// <summary>
    /// フェイド状態.
    /// </summary>
    public enum Fade
    {
        None = 0,   // なし.
        FadeIn,     // フェイドイン.
        FadeOut,    // フェイドアウト.
        Max         // MAX.
    }

    //フェードの状態
    private Fade FadeState = Fade.FadeOut;

    private Texture2D Texture = null;       // テクスチャ.
    /// <summary>
    /// Stays between 0 and 1 because Mathf.Lerp clamps its t argument.
    /// </summary>
    private float FadeAlpha = 0.0f;         // フェイドアルファ度.
    private bool IsFading = false;          // フェイド中.
    private float FadeSecMax = 0.0f;        // フェイド時間.
    private float FadeSec = 0.0f;           // フェイド経過時間.

    // フェード完了時処理.
    private System.Action OnFinished = null;

    /**
     * プロパティ全遷移済みか否か（Black In->ロード<->Black Out）.
     */
    public bool IsTransition { get; set; }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Awake()
    {
        // Any copy other than the Singleton instance destroys itself before setting anything up,
        // so only one overlay exists.
        if (this != Singleton<FadeManager>.Instance)
        {
            Destroy(gameObject);
            return;
        }

        // シーン切替時にオブジェクト削除しない設定.
        DontDestroyOnLoad(gameObject);

        // 1×1pxの白テクスチャ生成.
        Texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        // A single white pixel, because GUI.color multiplies the texture: white times the black
        // color set in OnGUI gives pure black at FadeAlpha.
        Texture.SetPixel(0, 0, Color.white);
        Texture.Apply();

        IsTransition = true;
    }

    /// <summary>
    /// OnGUI.
    /// </summary>
    public void OnGUI()
    {
        // Only None hides the overlay. After a BlackIn ends the state stays FadeIn, so the overlay
        // is still drawn, at alpha 0.
        if (FadeState == Fade.None) { return; }

        // alphaの値と経過時間から描画色を設定.黒の透明度を徐々に変化する
		GUI.color = new Color(0.0f, 0.0f, 0.0f, FadeAlpha);

        // 画面全体に描画.
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture);
    }

    // Update フェード実行
    public void Update()
    {
         switch (FadeState)
        {
            case Fade.FadeIn:
                // フェードイン中の処理.
                FadeSec += Time.deltaTime;
                // Alpha follows elapsed time linearly: with sec 0.5, a BlackIn 0.25 s in gives
                // 0.5. With sec 0 the ratio becomes infinite and is clamped, so the end value is
                // reached on the first frame.
                FadeAlpha = Mathf.Lerp(1.0f, 0.0f, FadeSec / FadeSecMax);
                break;
            case Fade.FadeOut:
                // フェードアウト中の処理.
                FadeSec += Time.deltaTime;
                FadeAlpha = Mathf.Lerp(0.0f, 1.0f, FadeSec / FadeSecMax);
                break;
        }
        // フェード終了時
        if (FadeSec >= FadeSecMax)
        {
            // This block runs on every frame once the time is up, not just once. Clearing
            // OnFinished before calling it keeps the callback from repeating, and keeps a fade
            // that the callback starts with its own callback.
            IsFading = false;

            // フェードイン時のみ遷移可.
            if (FadeState == Fade.FadeIn)
            {
                // Only a finished BlackIn sets IsTransition again; a finished BlackOut leaves it
                // false.
                IsTransition = true;
            }

            // アクションの設定があれば.
            if (OnFinished != null)
            {
                // コールバックを実行し.
                System.Action func = OnFinished;
                OnFinished = null;
                func();
            }
        }
    }

    /// <summary>
    /// フェイド中か否か.
    /// </summary>
    public bool IsFade()
    {
        return IsFading;
    }

    /// <summary>
    /// 状態取得.
    /// </summary>
    /// <returns>状態.</returns>
    public Fade GetFade()
    {
        return FadeState;
    }

    /// <summary>
    /// BlackIn開始.
    /// </summary>
    public void BlackIn(float sec, System.Action func)
    {
        FadeState = Fade.FadeIn;
        FadeSec = 0.0f;
        FadeSecMax = sec;
        OnFinished = func;
        IsFading = true;
    }

    /// <summary>
    /// BlackOut開始.
    /// </summary>
    public void BlackOut(float sec, System.Action func)
    {
        FadeState = Fade.FadeOut;
        FadeSec = 0.0f;
        FadeSecMax = sec;
        OnFinished = func;
        IsFading = true;
        // Starting a BlackOut marks a transition as in progress. Within this class, only a
        // completed BlackIn sets it back to true.
        IsTransition = false;
    }
}
