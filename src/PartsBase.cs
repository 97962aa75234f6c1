/*
 * The base for placed parts. SetData ties the grid position, kind and direction to the GameObject,
 * and Set must run before SetDirection or OnDelete because both read it. Erase hands OnEraseObject
 * back at most once; both OnDelete and OnDestroy call it, so deleting and then destroying a part
 * restores its count only once. OnDelete takes the part out of GameManager, then its dummy above,
 * then recurses into a part resting on top, then rechecks neighbouring bridges at each level it
 * filled.
 */
using UnityEngine;

//=======================================================================
/// <summary>
/// パーツの基底
/// 盤上の位置（SetData）、設置、向き、削除と、玉の動きを各パーツが上書きする
/// </summary>
//=======================================================================
public abstract class PartsBase : MonoBehaviour
{
	/// <summary>配置データ（Setで作る、Objectは自身）</summary>
	public GameManager.SetData SetData;
	/// <summary>移動中はGameManagerから外すだけで破棄しない</summary>
	public bool DontDestroy;
	/// <summary>消した時に使用数を戻す（一度だけ）</summary>
	public System.Action OnEraseObject;
	/// <summary>種類（各パーツがStartで設定）</summary>
	protected Define.Parts Parts = Define.Parts.None;
	/// <summary>設置済み</summary>
	protected bool _IsPut;

	/// <summary>種類</summary>
	public Define.Parts GetParts
	{
		// Start 前 (移動直後) は配置データの種類.
		get { return Parts == Define.Parts.None && SetData != null ? SetData.Parts : Parts; }
	}
	//===========================================================================
	/// <summary>
	/// 配置データ作成
	/// </summary>
	//===========================================================================
	public void Set(int x, int y, int h)
	{
		// Uses the current Parts, which is still None before Start, and the direction Down.
		// CheckPartsBase then overwrites both.
		SetData = new GameManager.SetData(x, y, h, Parts, Define.Direction.Down);
		// Points the entry back at this object. OnDelete uses this to tell its own dummy from
		// someone else's.
		SetData.Object = gameObject;
	}
	//===========================================================================
	/// <summary>
	/// 更新
	/// </summary>
	//===========================================================================
	public virtual void Update()
	{
	}
	//===========================================================================
	/// <summary>
	/// 破棄（使用数を戻す）
	/// </summary>
	//===========================================================================
	public virtual void OnDestroy()
	{
		// Does nothing if OnDelete has already returned the count.
		Erase();
	}
	//===========================================================================
	/// <summary>
	/// 再開（玉のやり直し）
	/// </summary>
	//===========================================================================
	public virtual void Restart()
	{
	}
	//===========================================================================
	/// <summary>
	/// リセット（玉が離れた時、やり直し時）
	/// </summary>
	//===========================================================================
	public abstract void Reset();
	//===========================================================================
	/// <summary>
	/// 玉移動中処理
	/// </summary>
	//===========================================================================
	public abstract void MoveBall(Ball ball);
	//===========================================================================
	/// <summary>
	/// 移動後処理
	/// </summary>
	//===========================================================================
	public virtual void ExitMoveBall(Ball ball)
	{
	}
	//===========================================================================
	/// <summary>
	/// 壁判定（隣から来た玉を跳ね返すか）
	/// </summary>
	//===========================================================================
	public abstract bool IsWall(Ball ball);
	//===========================================================================
	/// <summary>
	/// 設置（設置のマテリアルに戻す）
	/// </summary>
	//===========================================================================
	public virtual void Put()
	{
		// Marks the part as placed and switches every MaterialController under it with
		// ChangeMaterial(false).
		_IsPut = true;
		foreach (var mat in GetComponentsInChildren<MaterialController>())
		{
			mat.ChangeMaterial(false);
		}
	}
	//===========================================================================
	/// <summary>
	/// 向き設定（子を玉と同じ角度に回す）
	/// </summary>
	//===========================================================================
	public virtual void SetDirection(Define.Direction dir)
	{
		SetData.Dir = dir;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			Vector3 rot = child.rotation.eulerAngles;
			// Each direction index is a quarter turn on y from 180. For example, index 1 gives 270
			// and index 2 gives 360. Only the world y angle of each direct child is replaced; x
			// and z are kept.
			rot.y = 180f + 90f * (int)dir;
			child.rotation = Quaternion.Euler(rot);
		}
	}
	//===========================================================================
	/// <summary>
	/// 削除、上にのってるものと足場のない橋も削除
	/// </summary>
	//===========================================================================
	public virtual void OnDelete()
	{
		var gm = Singleton<GameManager>.Instance;
		// The position is read before removal, because the later steps look up neighbours from it.
		int x = SetData.x, y = SetData.y, h = SetData.h;
		if (DontDestroy)
		{
			// When moving, only this entry is removed from GameManager. The object and its used
			// count stay.
			gm.RemoveObject(SetData);
		}
		else
		{
			// Otherwise the cell is cleared by position and the count is returned.
			gm.RemoveObject(x, y, h);
			Erase();
		}

		// 坂、ブロック、エレベーターの上のダミー
		int top = h;
		// A dummy at h + 1 counts only if it belongs to this object. Then top becomes h + 1. For
		// example, a block at level 2 with its dummy at 3 makes the check above look at level 4.
		var dummy = gm.GetParts(x, y, h + 1);
		if (dummy != null && dummy.IsDummy && dummy.Object == gameObject)
		{
			gm.RemoveObject(dummy);
			top++;
		}

		// 上にのってるもの
		var up = gm.GetParts(x, y, top + 1);
		// Stage pieces and dummies above are left alone. A real part is deleted through its own
		// OnDelete, so a stack is removed from the bottom up.
		if (up != null && up.Object != null && !up.IsDummy && !up.IsStageObject)
		{
			up.Object.GetComponent<PartsBase>().OnDelete();
		}

		// 横につながった橋
		for (int lv = h; lv <= top; lv++)
		{
			DeleteBridge(x, y, lv);
		}
	}
	//===========================================================================
	/// <summary>
	/// 指定位置の四方の橋のうち足場のないものを削除
	/// </summary>
	//===========================================================================
	public void DeleteBridge(int x, int y, int h)
	{
		for (int i = 0; i < 4; i++)
		{
			// In C# the remainder keeps the sign of the dividend, so i = 0 to 3 gives the offsets
			// (-1, 0), (0, -1), (1, 0) and (0, 1).
			var data = Singleton<GameManager>.Instance.GetParts(x + (i - 1) % 2, y + (i - 2) % 2, h);
			PartsBridge bridge = (data != null && data.Object != null) ? data.Object.GetComponent<PartsBridge>() : null;
			if (bridge != null)
			{
				// 同じ高さの足場を調べ直す
				bridge.CheckDeleteObjectFooting(x, y, h);
				// Stops at the first neighbouring bridge found. That bridge's
				// CheckDeleteObjectFooting gets the cell that was just emptied.
				return;
			}
		}
	}
	//===========================================================================
	/// <summary>
	/// 使用数を戻す
	/// </summary>
	//===========================================================================
	private void Erase()
	{
		// The callback is copied and cleared before it is invoked, so any later call, for example
		// OnDestroy after OnDelete, finds null and does nothing.
		var erase = OnEraseObject;
		OnEraseObject = null;
		if (erase != null)
		{
			erase();
		}
	}
}
