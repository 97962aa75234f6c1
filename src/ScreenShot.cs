/*
 * Captures the screen below the ad header into a PNG in persistent data, shows it in this dialog,
 * and hands files to ShareMenu for saving or sharing. OnOpen or OnOpenEx starts StartScreenShot,
 * and OnClose and OnDestroy delete the PNG and its numbered copies. _TwitterIndex is static, so
 * copy numbering carries across instances, and the cleanup loops cover every index used so far.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ScreenShot : MonoBehaviour
{
	public Image Image;
	public RectTransform AdHeader;

	private ShareMenu	_Share;

	/// <summary>
	/// Number of share copies made so far; copy i is named _Path followed by an underscore and i.
	/// </summary>
	private static int _TwitterIndex;

	private static string _Path { get { return Application.persistentDataPath + "/" + Define.PATH_NAME_SCREENSHOT; } }

	//================================================================
	//  制御部
	//================================================================

	private void Start()
	{
		_Share = GetComponent<ShareMenu>();
	}

	private void Update()
	{
	}

	public void OnDestroy()
	{
		File.Delete(_Path);
		for (int i = 0; i < _TwitterIndex; i++)
        {
			File.Delete(_Path + "_" + i);
        }
	}

	public void OnOpen()
	{	
		if (!Singleton<GameManager>.Instance.IsEnableButton) return;
		if (gameObject.activeSelf) return;

		Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.Decide);

		// UI有効化
		gameObject.SetActive(true);

		// GUI状態にする
		Singleton<GameManager>.Instance.IsGUI = true;

		// スクショ
		EnableChild(false);
		// EnableChild(false) hides every child, the share child included, before the capture
		// coroutine starts.
		StartCoroutine(StartScreenShot());
	}

	/// <summary>
	/// Same as OnOpen, but without GameManager's button-enabled check.
	/// </summary>
	public void OnOpenEx()
	{	
		if (gameObject.activeSelf) return;

		Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.Decide);

		// UI有効化
		gameObject.SetActive(true);

		// GUI状態にする
		Singleton<GameManager>.Instance.IsGUI = true;

		// スクショ
		EnableChild(false);
		StartCoroutine(StartScreenShot());
	}

	public void OnClose()
	{	
		// UI無効化
		gameObject.SetActive(false);

		// スクショファイルを削除する
		File.Delete(_Path);
		for (int i = 0; i < _TwitterIndex; i++)
        {
			File.Delete(_Path + "_" + i);
        }
		
		// ゲーム状態にする
		Singleton<GameManager>.Instance.IsGUI = false;

		// SE
		Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.Cancel);
    }

	/// <summary>
	/// The child named share is always hidden here, whatever the flag; only EnableShare shows it.
	/// </summary>
	private void EnableChild(bool enable)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.name.Equals("share"))
			{
				t.gameObject.SetActive(false);
				continue;
			}

			t.gameObject.SetActive(enable);
		}
	}

	private void EnableShare(bool enable)
	{
		// シェアボタンだけ
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.name.Equals("share"))
			{
				t.gameObject.SetActive(enable);
				break;
			}
		}
	}

	/// <summary>
	/// Deletes any old PNG and waits until it is gone, then shows only the share child. It waits
	/// for the end of the frame so ReadPixels reads a finished frame, and writes and displays the
	/// image. Finally it waits for the file before restoring the other children and sizing the
	/// preview.
	/// </summary>
	public IEnumerator StartScreenShot()
	{
		// スクショ設定
		File.Delete(_Path);
		while (File.Exists(_Path))
		{
			yield return new WaitForEndOfFrame();
		}

		// 詳細ボタン
		EnableShare(true);

		// スクショ
		yield return new WaitForEndOfFrame();
		{
			// ヘッダーの高さを計算
			float headerHeight = AdHeader.rect.height * Screen.height / Define.BASE_SCREEN_HEIGHT;
			// ReadPixels counts rows from the bottom, so reading y rows from row 0 leaves out the
			// header at the top. For example, a 100-unit header on a screen 1.5 times the base
			// height removes 150 pixels.
			int y = (int)(Screen.height - headerHeight);

			// ヘッダーの下から切り取る
			Texture2D texture = new Texture2D(Screen.width, y, TextureFormat.RGB24, false);
			texture.ReadPixels(new Rect(0, 0, Screen.width, y), 0, 0);
			texture.Apply();
			File.WriteAllBytes(_Path, texture.EncodeToPNG());

			Sprite sprite = Sprite.Create(texture, new Rect(0, 0, Screen.width, y), new Vector2(0.5f, 0.5f));
			Image.sprite = sprite;
		}

		// 詳細ボタン
		EnableShare(false);

		// スクショ設定
		while (!File.Exists(_Path))
		{
			yield return new WaitForEndOfFrame();
		}

		// スクショ
		EnableChild(true);

		// 画像のサイズを画面サイズにあわせて調整
		try
		{
			RectTransform r = Image.GetComponent<RectTransform>();
			if (r != null)
			{
				Vector2 s = r.sizeDelta;
				float scale = Screen.height / Define.BASE_SCREEN_HEIGHT;
				s.x = 742f * scale;
				s.y = 1200f * scale;
				r.sizeDelta = s;
			}
		}
		catch (Exception)
		{
		}
    }
	
	/// <summary>
	/// Saves through a temporary copy, which the finally block deletes even if Plugins.SaveImage
	/// throws.
	/// </summary>
	public void OnSave()
	{
		// コピーを作る
		string p = _Path + "_copy";
		File.Copy(_Path, p, true);

		try
		{
			Plugins.SaveImage(p);
		}
		finally
		{
			File.Delete(p);
		}
	}

	public void OnTwitter()
	{
		StartCoroutine(StartTwitter());
	}

	private IEnumerator StartTwitter()
	{
		// 前回のコピーを削除する
		if (_TwitterIndex > 0)
		{
			// Deletes the copy with the previous index, whichever share method made it, then makes
			// a fresh one and waits for it before handing its path to ShareMenu.
			string f = _Path + "_" + (_TwitterIndex - 1);
			File.Delete(f);
		}

		string p = _Path + "_" + _TwitterIndex;
		_TwitterIndex++;
		File.Copy(_Path, p, true);

		while (!File.Exists(p))
        {
			yield return new WaitForEndOfFrame();
        }

		_Share.ImagePath = p;
		_Share.Twitter();
	}

	public void OnLine()
	{
		_Share.ImagePath = _Path + "_" + _TwitterIndex++;
		File.Copy(_Path, _Share.ImagePath, true);
		_Share.Line();
	}

	public void OnFacebook()
	{
		// Facebook gets the main PNG path itself, without a copy.
		_Share.ImagePath = _Path;
		_Share.Facebook();
	}

	public void OnInstagram()
	{
		_Share.ImagePath = _Path + "_" + _TwitterIndex++;
		File.Copy(_Path, _Share.ImagePath, true);
		_Share.Instagram();
	}
}
