/*
 * Shows a two-button dialog with a message, grows its box to fit the text, and runs the chosen
 * button's callback after hiding itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ReviewDialog : MonoBehaviour
{
	public Text Comment;		// コメント
	public Text ButtonL;		// 左ボタン
	public Text ButtonR;		// 右ボタン

	public RectTransform Box;	// 背景ボックス

	private Action _OnLeftButton;
	private Action _OnRightButton;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void OnOpen(string comment, string left, string right, Action eventL, Action eventR)
	{
		gameObject.SetActive(true);

		Comment.text = comment;

		ButtonL.text = left;
		// The right button's label is optional, since ButtonR may be unassigned.
		if (ButtonR)
		{
			ButtonR.text = right;
		}

		_OnLeftButton = eventL;
		_OnRightButton = eventR;

		// テキストの行数だけ伸びる
		int n = (int)(Comment.preferredHeight / 56);
		// Each whole 56 units of text height adds 54 to a base of 240. For example, a comment 120
		// high gives n = 2 and a box 348 high.
		int h = 240 + 54 * n;
		Vector2 s = Box.sizeDelta;
		s.y = h;
		Box.sizeDelta = s;
	}

	public void OnClose()
	{
		gameObject.SetActive(false);
    }

	public void OnLeftButton()
	{
		// The dialog closes before the callback runs, so the callback may reopen it.
		OnClose();
		if (_OnLeftButton != null)
		{
			_OnLeftButton();
        }
	}

	public void OnRightButton()
	{
		OnClose();
		if (_OnRightButton != null)
		{
			_OnRightButton();
		}
	}
}
