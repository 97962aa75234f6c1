/*
 * Sizes the child named pillar once, at Start, into a column Height levels tall; nothing happens
 * if that child is missing, and Height must be set before Start runs.
 */
using UnityEngine;

//=======================================================================
/// <summary>
/// スタート（トンネル）の柱：子の「pillar」を床から高さまで伸ばす
/// </summary>
//=======================================================================
public class StartController : MonoBehaviour
{
	/// <summary>高さ（段数、1段0.5）、GameManagerが設定</summary>
	public int Height;

	//===========================================================================
	/// <summary>
	/// スタート
	/// </summary>
	//===========================================================================
	void Start()
	{
		Transform pillar = transform.Find("pillar");
		if (pillar != null)
		{
			// 中心の単位立方体を高さ分に伸ばし、下端を床に置く
			float h = Height * 0.5f;
			Vector3 scale = pillar.localScale;
			scale.y = h;
			pillar.localScale = scale;
			Vector3 pos = pillar.localPosition;
			// For example, Height 4 gives scale.y 2 and a centre at -1, so the column spans -2..0
			// below this object's origin.
			pos.y = -h * 0.5f;
			pillar.localPosition = pos;
		}
	}
}
