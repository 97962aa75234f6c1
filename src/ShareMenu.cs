/*
 * Opens and closes a share menu. It sends the image at ImagePath with a preset comment to Twitter
 * through an Android intent, or to LINE and Instagram through Plugins. ScreenShot sets ImagePath
 * before calling a share method, and OpenMenu and OnDestroy delete the file at that path.
 * Instagram without a path first copies a bundled share.png from streaming assets.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class ShareMenu : MonoBehaviour
{
	public GameObject Menu; // 共有機能メニュー

	public GameObject Bg;	// 背景

	private static bool _IsInit;

	public string ImagePath { get; set; }

	//================================================================
	//  イベント
	//================================================================

	private void Start()
	{
		// Facebookボタンは非表示にする
		if (Menu != null)
		{
			// Whether Menu is assigned decides which child path holds the Facebook button to hide.
			Menu.transform.Find("share_menu/facebook").gameObject.SetActive(false);
		}
		else
		{
			transform.Find("Panel/button/fb").gameObject.SetActive(false);
		}

		if (!_IsInit)
		{
			_IsInit = true;
		}
	}

	private void Update()
	{
	}

	public void OnDestroy()
	{
		// 共有機能呼び出し時に保存していた画像ファイルを削除しておく
		try
		{
			// A null or empty path means no file was kept. Any exception from the delete is
			// swallowed so teardown continues.
			if (ImagePath != null && ImagePath.Length > 0)
			{
				File.Delete(ImagePath);
			}
		}
		catch
		{
		}
	}

	//================================================================
	//  制御部
	//================================================================

	// ソーシャル機能のメニューを開く
	public void OpenMenu()
	{
		// The menu opens only while FadeManager reports IsTransition as true.
		if (!Singleton<FadeManager>.Instance.IsTransition) return;

		if (Menu != null && Bg != null)
		{
			Menu.SetActive( true );
			Bg.SetActive( true );
		}

		// 画像ファイルを削除しておく
		if (ImagePath != null)
		{
			// Clearing the path makes a later Instagram share fall back to the bundled image.
			File.Delete(ImagePath);
			ImagePath = null;
		}
	}

	// ソーシャル機能のメニューを閉じる
	public void CloseMenu()
	{
		if (Menu != null && Bg != null)
		{
			Menu.SetActive( false );
			Bg.SetActive( false );
		}
	}

	// Twitter共有
	public void Twitter()
	{
		try
		{
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = unity.GetStatic<AndroidJavaObject>("currentActivity");

			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

			// Twitterを呼び出す
			AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
			intent.Call<AndroidJavaObject>("setPackage", "com.twitter.android");
			intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
			intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", Define.SHARE_TWITTER_COMMENT);

			// ImagePathが設定されている
			if (ImagePath != null && ImagePath.Length > 0)
			{
				// スクショとコメント
				intent.Call<AndroidJavaObject>("setType", "image/*");
				intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM", uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + ImagePath));
			}
			else
			{
				// コメントのみ
				intent.Call<AndroidJavaObject>("setType", "text/plain");
			}

			activity.Call("startActivity", intent);
			intent.Dispose();
			activity.Dispose();
		}
		catch (Exception)
		{

		}

		CloseMenu();
	}

	// LINE共有
	public void Line()
	{
		Plugins.ShareLine( Define.SHARE_LINE_COMMENT, ImagePath );

		CloseMenu();
	}

	// Facebook共有
	public void Facebook()
	{
		// Only closes the menu; nothing is shared.
		CloseMenu();
	}

	// Instagram共有
	public void Instagram()
	{
		// A missing path triggers CreateIconFile, which shares and closes the menu by itself.
		if (ImagePath == null || ImagePath.Length <= 0)
		{
			StartCoroutine(CreateIconFile());
		}
		else
		{
			Plugins.ShareInstagram( Define.SHARE_INSTAGRAM_COMMENT, ImagePath );

			CloseMenu();
		}
	}

	/// <summary>
	/// Reads the bundled share.png through WWW, which also works where streaming assets sit inside
	/// the app package. The bytes are written to persistent data, and that path is kept in
	/// ImagePath.
	/// </summary>
	private IEnumerator CreateIconFile()
	{
		string org = Application.streamingAssetsPath + "/share.png";

		WWW www = new WWW(org);
		yield return www;
	
		ImagePath = Application.persistentDataPath + "/share.png";

		File.WriteAllBytes( ImagePath, www.bytes );
		www.Dispose();

		while (!File.Exists(ImagePath))
		{
			yield return new WaitForEndOfFrame();
		}
		
		Plugins.ShareInstagram( Define.SHARE_INSTAGRAM_COMMENT, ImagePath );

		// スクショが残っているとエラーになるので、少し間を置いてから閉じる
		yield return new WaitForEndOfFrame();

		CloseMenu();
	}
}
