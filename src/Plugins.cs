/*
 * Static bridge to a native Android plugin class. Each wrapper opens an AndroidJavaClass in a
 * using block, calls one static Java method with its arguments, and disposes the class reference
 * on return. No state is kept between calls.
 */
using UnityEngine;

/**
 * プラグイン呼び出し用
 * UnityPlugin
 */
public class Plugins {


	/**
	 * 画像保存
	 */
	public static void SaveImage( string path ) {
        // The image path is passed unchanged to the native SavePicture method.
        using ( var plugin = new AndroidJavaClass( "jp.app.ana.Plugin" ) ) {
            plugin.CallStatic( "SavePicture", path );
        }
	}


	/**
	 * Twitterにシェア
	 */
	public static void ShareTwitter( string comment, string path ) {

        // プラットフォームごとの対応に任せます
	}


	/**
	 * Facebookにシェア
	 */
	public static void ShareFacebook( string comment , string path, string url ) {

        // プラットフォームごとの対応に任せます
	}


	/**
	 * LINEにシェア
	 */
	public static void ShareLine( string comment , string path ) {
        using ( var plugin = new AndroidJavaClass( "jp.app.ana.Plugin" ) ) {
            // Comment and image path are forwarded as two string arguments, in that order.
            plugin.CallStatic( "ShareLine", comment, path );
        }
	}




	/**
	 * Instagramにシェア
	 */
	public static void ShareInstagram( string comment , string path ) {
        using ( var plugin = new AndroidJavaClass( "jp.app.ana.Plugin" ) ) {
            plugin.CallStatic( "ShareInstagram", comment, path );
        }
	}


	/**
	 * 壁
	 */
	public static void OpenWall( string appKey ) {
        using ( var plugin = new AndroidJavaClass( "jp.app.ana.Plugin" ) ) {
            // The app key is the only argument forwarded.
            plugin.CallStatic( "OpenWall", appKey );
        }
	}


	/**
	 * アプリID送信
	 */
	public static void SetupCAReward() {
        using ( var plugin = new AndroidJavaClass( "jp.app.ana.Plugin" ) ) {
            plugin.CallStatic( "SetupCAReward" );
        }
	}


	/**
	 * レビューページ表示
	 */
	public static void ShowReviewPage( string appleId ) {
        using ( var plugin = new AndroidJavaClass( "jp.app.ana.Plugin" ) ) {
            plugin.CallStatic( "ShowReviewPage" );
        }
	}


	/**
	 * パーティトラック IDとキーを送信
	 */
	public static void SetupPartyTrack( int id, string key ) {
        using ( var plugin = new AndroidJavaClass( "jp.app.ana.Plugin" ) ) {
            // The id and key are forwarded as an int and a string.
            plugin.CallStatic( "SetupPartyTrack", id, key );
        }
	}


	/**
	 * 画面dpi幅を取得
	 */
	public static float GetDpi() {

        using ( var plugin = new AndroidJavaClass( "jp.app.ana.Plugin" ) ) {
            // The float returned by the native GetDpi is passed straight through.
            return plugin.CallStatic<float>( "GetDpi" );
        }
    }


	/**
	 * 画面幅（px）を取得
	 */
	public static int GetDeviceScreenWidth() {
        return 0;
	}


	/**
	 * 画面高さ（px）を取得
	 */
	public static int GetDeviceScreenHeight() {
        return 0;
	}
}
