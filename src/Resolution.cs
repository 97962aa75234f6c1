/*
 * Static shortcuts that return Unity's current Screen width and height in pixels.
 */
using UnityEngine;

/**
 * 解像度
 */
public class Resolution {

	/**
	 * 画面幅
	 */
	public static int width {
		get {
			return Screen.width;
		}
	}


	/**
	 * 画面高さ
	 */
	public static int height {
		get {
			return Screen.height;
		}
	}


	public static void SetScreenSize() {

	}
}
