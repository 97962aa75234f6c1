/*
 * Detects swipes on the UI element this component sits on and turns them into SendMessage calls.
 * Update forwards mouse button 0 presses to Down and releases to Up. Down records the press
 * position only when it falls within the element's vertical range, and Up measures the distance
 * and angle from that position. If IsFlick accepts the swipe, the first rule whose angle window
 * contains the angle has its CallbackName sent as a message to this GameObject.
 */
using UnityEngine;

/// <summary>
/// フリック実装.
/// </summary>
public class Flick : MonoBehaviour
{
    /// <summary>
    /// コールバック詳細データ.
    /// </summary>
    [System.Serializable]
    public class FlickCallBackRule
    {
        /// <summary>
        /// Deg is the centre of the accepted window, in the degrees produced by getDeg; DegRange is
        /// its half-width; CallbackName is the method that SendMessage invokes.
        /// </summary>
        public int Deg;
		public int DegRange;
        public string CallbackName;
    }
    /// <summary>
    /// タッチ時間.
    /// </summary>
    public float TouchTime = 0.5f;       // タッチ時間.
    /// <summary>
    /// タッチ距離.
    /// </summary>
    public float TouchDistance = 20.0f;  // ブレ範囲.
    /// <summary>
    /// フリック時間.
    /// </summary>
    public float FlickTime = 0.5f;       // フリック時間.
    /// <summary>
    /// フリック最少距離.
    /// </summary>
    public float FlickMinDistance = 30.0f;// フリック判定に必要な最少の距離.
   
   /// <summary>
   /// ルールデータ.
   /// </summary>
    public FlickCallBackRule[] rules;
    /// <summary>
    /// タッチ状態.
    /// </summary>
    private bool _IsTouch;
    /// <summary>
    /// タッチ座標.
    /// </summary>
    private Vector3 _Pos;
    /// <summary>
    /// タッチ時刻.
    /// </summary>
    private float _Time;
	void Start () 
	{
	    
	}
	void Update () 
	{
        if (Input.GetMouseButtonDown(0))
        { 
            Down();
        }
        if (Input.GetMouseButtonUp(0))
        { 
            Up();
        }
	}
    /// <summary>
    /// タッチダウン処理.
    /// </summary>
    public void Down()
    {
        // 範囲外ならスルー
        if (!IsTouchRange())
        { 
            return;
        }
        // タッチ状態にする
        _Pos     = Input.mousePosition;
        _Time    = Time.time;
        _IsTouch = true;
    }
    /// <summary>
    /// フリックアップ処理.
    /// </summary>
    public void Up()
    {
        // 範囲外ならスルー
        if (!IsTouchRange())
        { 
            _IsTouch = false;
            return;
        }
        // タッチしてなかったらスルー
        if (!_IsTouch)
        { 
            return;
        }
        // 座標を取得する
        Vector3 pos = Input.mousePosition;
        // 座標同士の距離を求める
        float distance = Vector3.Distance(_Pos, pos);
        // 角度を求める
        int deg = getDeg(_Pos, pos);
        // フリック判定
        if ( IsFlick( Time.time - _Time , distance ) )
        {
            // 方向毎ループ
            foreach (FlickCallBackRule rule in rules )
            {
                // Rules are tried in array order and the loop stops at the first match, so where
                // windows overlap the earlier rule wins.
                if (CheckFlickDeg(rule.Deg, rule.DegRange, deg))
                {
                    // 呼び出し先関数を実行する
                    SendMessage(rule.CallbackName);
                    break;
                }
            }
        }
        // タッチ終了
        _IsTouch = false;
    }
    /// <summary>
    /// フリック判定.
    /// </summary>
    /// <param name="touchTime">該当時間.</param>
    /// <param name="distance">座標同士の距離.</param>
    private bool IsFlick(float touchTime, float distance)
    {
        // フリックに必要な時間以下または指定上の場合
        if (FlickTime < touchTime)
        {
            return false; // 判定終了
        }
        // フリックに必要な座標移動量以上の場合
        if (FlickMinDistance < distance)
        {
            // The distance test is strict and measured in screen pixels: with the default
            // FlickMinDistance of 30, a 30-pixel swipe is rejected and a 31-pixel one accepted.
            return true;
        }
        return false;
    }
    /// <summary>
    /// フリックの角度が指定の角度の範囲内か.
    /// </summary>
    /// <param name="ruleDeg">こっちが指定する.</param>
    /// <param name="degRange">角度の振り幅.</param>
    /// <param name="deg">実際の角度推進.</param>
    /// <returns>true:範囲内,false:範囲外.</returns>
    private bool CheckFlickDeg(int ruleDeg, int degRange, int deg)
    { 
		// Angles strictly between minDeg and maxDeg pass.
		int minDeg = ruleDeg - degRange;
		int maxDeg = ruleDeg + degRange;

		if (minDeg < deg && deg < maxDeg) // true判定
        {
            return true;
        }
		// A second try with the window moved up by 360 covers the wrap at the top. For ruleDeg 0
		// and range 45, the first window (-45, 45) takes 1 to 44 and this one (315, 405) takes 316
		// to 360; exactly 45 or 315 matches neither.
		minDeg += 360;
		maxDeg += 360;
		return minDeg < deg && deg < maxDeg;
    }
    /// <summary>
    /// 引数の座標を元に角度を求める.
    /// </summary>
    private int getDeg(Vector3 a, Vector3 b)
    {
        // Atan2 receives the x difference first, so the angle is measured from the vertical. After
        // adding 180 the result runs from 0 to 360: an upward swipe gives about 360 or 0, right
        // 90, down 180 and left 270.
        return Mathf.RoundToInt(180.0f + Mathf.Atan2(a.x - b.x, a.y - b.y) * Mathf.Rad2Deg);
    }
    /// <summary>
    /// タッチ範囲内か.
    /// </summary>
    private bool IsTouchRange()
    {
        // Requires a RectTransform on this GameObject; without one, rt is null and the next line
        // throws.
        RectTransform rt = GetComponent<RectTransform>();

        float py = rt.offsetMin.y;
        float ry = rt.rect.height;
        float my = Input.mousePosition.y;
        // Converts mouse y into the 1920-high reference space, so on a 960-pixel-high screen y 300
        // becomes 600. Only the top edge is tested: with offsetMin.y 0 and height 800, 600 is in
        // range, and so is any lower point.
        my = my * ( Define.BASE_SCREEN_HEIGHT / Screen.height );
        return my < (py + ry);
    }
}
