/*
 * Inspector-assigned put and moving materials, which MaterialController prefers over its Resources
 * defaults.
 */
using UnityEngine;

/**
 * マテリアル情報ホルダー
 */
public class MaterialHolder : MonoBehaviour {

	public Material Put;			// 設置マテリアル

    public Material Move;           // 移動マテリアル
}
