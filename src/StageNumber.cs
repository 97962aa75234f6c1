/*
 * Fills this object's Text with the bonus title on bonus stages, or otherwise appends the stage
 * number.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageNumber : MonoBehaviour
{
	//================================================================
	//  イベント
	//================================================================

	private void Start()
	{
		Text text = GetComponent<Text>();
		if (text != null && Singleton<GameManager>.Instance != null)
		{
			if (Singleton<GameManager>.Instance.IsBonusStage)
			{
				text.text = Define.TEXT_BONUS_TITLE;
			}
			else
			{
				// Using += keeps the label's existing text as a prefix to the number.
				text.text += Singleton<GameManager>.Instance.StageNo;
			}
		}
	}

	private void Update()
	{
	}
}
