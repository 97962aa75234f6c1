/*
 * Lets the player delete placed parts with the mouse. Every frame it raycasts from the cursor and
 * highlights the hit mesh when that mesh belongs to a part under the same parent as this
 * component, or one level deeper. On left-button release it calls the part's OnDelete and destroys
 * its object. PreMeshComp remembers the highlighted renderer so the highlight can be undone when
 * the cursor moves off, hits nothing, or this component is destroyed.
 */
using UnityEngine;

//=======================================================================
//
/// <summary>
/// 削除制御コンポーネント
/// </summary>
//=======================================================================
public class PartsDeleteControler : MonoBehaviour
{
	private MeshRenderer PreMeshComp;	//!< 1F前のメッシュコンポーネント

	//===========================================================================
	/// <summary>
	/// スタート
	/// </summary>
	//===========================================================================
	void Start()
	{
	}

	//===========================================================================
	/// <summary>
	/// 更新
	/// </summary>
	//===========================================================================
	void Update()
	{
		// 入力監視
		CheckInput ();
	}

	//===========================================================================
	/// <summary>
	/// 破棄
	/// </summary>
	//===========================================================================
	public void OnDestroy()
	{
		RestoreMaterial (PreMeshComp);
	}
	//===========================================================================
	/// <summary>
	/// 入力チェック
	/// </summary>
	//===========================================================================
	private void CheckInput ()
	{
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit = new RaycastHit ();
        if (!Physics.Raycast (ray, out hit))
        {
            RestoreMaterial (PreMeshComp);
            PreMeshComp = null;
            return;
        }

        // マウスが乗ってるオブジェクト取得
        GameObject object3D = hit.collider.gameObject;

		// マウスが乗ってる部品を取得
		Transform parts = object3D.transform.parent;

		// 削除ボタンが押された
		if (parts != null && (parts.parent == this.transform.parent || (parts.parent != null && parts.parent.parent == this.transform.parent))) // for elevator
		{
			// 消せるもの

			MeshRenderer mesh = object3D.GetComponent<MeshRenderer> ();
			// The highlight changes only when the hovered renderer differs from last frame's. The
			// old one is restored first, then the new one is switched through its
			// MaterialController or, lacking one, given the MAT_PARTS_MOVING material.
			if (mesh != PreMeshComp) {
				RestoreMaterial (PreMeshComp);

				PreMeshComp = mesh;

				// マテリアルを変更
				MaterialController controler = mesh != null ? mesh.GetComponent<MaterialController> () : null;
				if (controler != null)
				{
					controler.ChangeMaterial (true);
				}
				else
				{
					if (mesh != null) {
						Material mat = Resources.Load (Define.MAT_PARTS_MOVING) as Material;
						mesh.material = mat;
					}
				}
			}

			if (Input.GetMouseButtonUp (0)) {
				// The component is looked up on the part root first, then on its parent, matching
				// the deeper hierarchy accepted above.
				PartsBase parts_base = parts.gameObject.GetComponent<PartsBase>();
				if (parts_base == null)
				{
					parts_base = parts.parent.gameObject.GetComponent<PartsBase>(); // for elevator
				}

				// 削除
				parts_base.OnDelete();

				// 破壊
				GameObject.Destroy (parts.gameObject);

				// The highlighted mesh is a child of the destroyed part, so it is forgotten rather
				// than restored.
				PreMeshComp = null;
			}
		} 
		else
		{
			RestoreMaterial (PreMeshComp);
			PreMeshComp = null;
		}
	}

	//===========================================================================
	/// <summary>
	/// マテリアル復元
	/// </summary>
	/// <param name="mesh">Mesh.</param>
	//===========================================================================
	private void RestoreMaterial(MeshRenderer mesh)
	{
		// Undoes the highlight: parts with a MaterialController switch back themselves, and others
		// get the MAT_PARTS_PUT material. A null renderer is ignored, which lets callers pass
		// PreMeshComp unchecked.
		if(mesh == null)
		{
			return;
		}

		// マテリアルを変更
		MaterialController controler = mesh.GetComponent<MaterialController> ();
		if (controler != null)
		{
			controler.ChangeMaterial (false);
		}
		else
		{
			Material mat = Resources.Load (Define.MAT_PARTS_PUT) as Material;
			mesh.material = mat;
		}
	}
}
