/*
 * Drives the panel used to place, move or replace a puzzle part. OnRun opens it for a PartsBase in
 * a given mode, and the arrow and flick handlers route through UpdateDirection. OnDecide, OnCancel
 * and OnDelete close it by clearing the callbacks, selection and mode, hiding the panel and
 * re-enabling replacing in GameManager. A move keeps the original part in _PreMoveObject,
 * highlights the selection with MaterialMoving, and starts a coroutine that gives GameManager a
 * direction getter and a cover test. During the tutorial, Update keeps the buttons in step with
 * TutorialManager, and several actions are refused or counted as tutorial progress.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PartsPanelOperate : MonoBehaviour
{
	/// <summary>
	/// Set places a new part, while Replace and Move work on a part that is already placed. None
	/// marks the panel as closed, and every closing method restores it.
	/// </summary>
	public enum Mode
	{
		None,
		Set,     // セット
		Replace, // リプレイス
		Move,    // 移動
	}

	public PartsPanelMesh PanelMesh;	// パーツパネルメッシュ

	public Button	ButtonDelete;		// 削除ボタン
	public Button	ButtonDecide;		// 決定ボタン
	public Button	ButtonCancel;		// キャンセルボタン

	public RawImage	Arrow;				// 向きの矢印

	public GameObject TutorialOk; // チュートリアル用ブロック

	// イベント用コールバック
	private Action<MeshRenderer>	_Decide;
	private Action					_Cancel;

	// パーツ
	private Define.Parts		_Parts;
	/// <summary>
	/// The part being edited. It is null once the panel has been closed by OnDecide, OnCancel or
	/// OnDelete.
	/// </summary>
	private PartsBase	_SelectObject;
	/// <summary>
	/// The part as it was when a move began. Decide, cancel and delete compare it with
	/// _SelectObject to tell whether the move produced a different object or left the same one
	/// selected.
	/// </summary>
	private PartsBase	_PreMoveObject;

	// マテリアル移動
	private MaterialMoving _MaterialMoving;

	// 直前にタッチした位置
	private Vector2 _MeshTouchPos;

	// 現在のモード
	private Mode _Mode;

	// 現在の向き
	private Define.Direction _Dir;

	public bool IsModeSet {
		get { return _Mode == Mode.Set; }
	}

	public bool IsModeMove {
		get { return _Mode == Mode.Move; }
	}

	/// <summary>
	/// Valid only while the panel is open, because _SelectObject is null after it closes.
	/// </summary>
	public GameObject SelectedObject {
		get { return _SelectObject.gameObject; }
	}

	//================================================================
	//  イベント
	//================================================================

	private void Start()
	{
	}

	/// <summary>
	/// The allowed buttons change as TutorialManager advances, so their state is re-evaluated every
	/// frame.
	/// </summary>
	private void Update()
	{
		if (Singleton<TutorialManager>.Instance.IsTutorial)
		{
			UpdateTutorialButton();
		}
    }

	/// <summary>
	/// Opens the panel for obj, which must carry a PartsBase. If the panel is still in Replace mode
	/// from an earlier call, Replace overrides the requested mode.
	/// </summary>
	public void OnRun(Define.Parts parts, Action<MeshRenderer> decide, Action cancel, GameObject obj, Mode mode)
	{
		if (_Mode == Mode.Replace)
		{
			mode = Mode.Replace;
        }

		// パネルが表示されていない状態でパーツを選んだらSE
		if (!gameObject.activeSelf)
		{
			// This sound plays only when the panel opens, not when another part is picked while
			// the panel is already shown.
			Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.SelectObject);
		}

		// 初期化
		_SelectObject	= obj.GetComponent<PartsBase>();
		_Mode			= mode;
		_Parts			= parts;
		PanelMesh.OnView(_Parts, _SelectObject.SetData.Dir);

		_Decide	= decide;
		_Cancel	= cancel;

		// 向きをセットする（逆矢印）
		_Dir = _SelectObject.SetData.Dir;

		// 方向ボタンの許可初期化
		bool f = false;
		// Only slopes, half slopes, arrows and dash parts can be turned. For these the arrow is
		// drawn fully opaque, and for every other part at quarter alpha.
		switch (_Parts)
		{
			case Define.Parts.HalfSlope:
			case Define.Parts.Slope:
			case Define.Parts.Arrow:
			case Define.Parts.Dash:
			{
				f = true;
				break;
			}
		}
		Color c = Arrow.color;
		c.a = f ? 1.0f : 0.25f;
		Arrow.color = c;

        gameObject.SetActive(true);

		// 決定ボタンの許可初期化
		ButtonDecide.interactable = true;

		// Set disables replacing and the delete button and highlights the new part. Replace
		// enables delete and goes straight into OnMove, which switches _Mode to Move unless a
		// tutorial is running.
		switch (_Mode)
		{
			case Mode.Set:
			{
				Singleton<GameManager>.Instance.EnableReplace = false;

				ButtonDelete.interactable = false;

				// マテリアル移動
				UnityEngine.Object.Destroy(_MaterialMoving);
				// Any highlight left from a previous part was destroyed just above. If GetMesh
				// finds no renderer, the part stays unhighlighted.
				MeshRenderer meshRenderer = GetMesh(_SelectObject.gameObject);
				if (meshRenderer != null)
				{
					_MaterialMoving = meshRenderer.gameObject.AddComponent<MaterialMoving>();
	            }
				break;
			}
			case Mode.Replace:
			{
				ButtonDelete.interactable = true;

				OnMove();
				break;
			}
		}
	}

	/// <summary>
	/// Commits the current edit. During the tutorial's DecideParts step, it only marks the action
	/// as done and returns without closing anything.
	/// </summary>
	public void OnDecide()
	{
		if (Singleton<TutorialManager>.Instance.IsTutorial)
		{
			if (Singleton<TutorialManager>.Instance.CurrentCmd == TutorialCommand.Cmd.DecideParts)
			{
				Singleton<TutorialManager>.Instance.IsEndAction = true;
				return;
			}
		}

		switch (_Mode)
		{
			case Mode.Replace:
			case Mode.Move:
			{
				Singleton<GameManager>.Instance.DisableSelectingParts();
				break;
			}
		}

		// SE
		Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.PutObject);

		// The callback receives the part's renderer as found by GetMesh, which may be null.
		if (_Decide != null)
		{
			MeshRenderer meshRenderer= GetMesh(_SelectObject.gameObject);
			_Decide(meshRenderer);
		}

		// マテリアル移動を終了する
		if (_MaterialMoving != null)
		{
			UnityEngine.Object.Destroy(_MaterialMoving);
			_MaterialMoving = null;
        }

		// 移動チェック
		if (_PreMoveObject != null && _PreMoveObject != _SelectObject)
		{
			// 移動の前と後とで異なるオブジェクトを選択していたら、前のオブジェクトを破棄しておく
			UnityEngine.Object.DestroyObject(_PreMoveObject.SetData.Object);
			// Only a move sets _PreMoveObject, so for a plain Set neither branch runs. The
			// original destroyed here was hidden earlier by OnMovePut.
			_PreMoveObject = null;
		}
		else if (_PreMoveObject != null && _SelectObject != null && _PreMoveObject == _SelectObject)
		{
			// 移動の前と後とで同じオブジェクトを選択していたら、リストに戻しておく
			Singleton<GameManager>.Instance.AddObject(_PreMoveObject.SetData);
			_PreMoveObject = _SelectObject = null;
		}

		// 履歴にPush
		Singleton<HistoryManager>.Instance.Push();

		// OnCancel and OnDelete end with the same reset, but OnDecide keeps _Dir while OnCancel
		// sets it back to Down.
		_Decide			= null;
		_Cancel			= null;
		_SelectObject	= null;
		_Mode			= Mode.None;

		PanelMesh.OnHide();
        gameObject.SetActive(false);

		// Set and MoveCommon turned replacing off, and it comes back on only when the edit closes.
		Singleton<GameManager>.Instance.EnableReplace = true;

		// 配置した事を記録しておく
		Singleton<GameManager>.Instance.IsChangedObject = true;
	}

	/// <summary>
	/// Abandons the current edit. A replace or move restores the original part, while a new
	/// placement only gets its direction reset to Down before the cancel callback runs.
	/// </summary>
	public void OnCancel()
	{
		if (_Mode == Mode.Replace || _Mode == Mode.Move)
		{
			Singleton<GameManager>.Instance.DisableSelectingParts();

			// 移動の前と後のチェック
			if (_PreMoveObject != null && _SelectObject != null)
			{
				// A different object means OnMovePut created a new one. That object is torn down
				// here, and the original is restored below.
				if (_PreMoveObject != _SelectObject)
				{
					// 移動や置き換えを途中でキャンセルしたら削除する
					_SelectObject.OnDelete();
					_SelectObject.OnDestroy();
					UnityEngine.Object.DestroyObject(_SelectObject.SetData.Object);
					_SelectObject.SetData.Object = null;
				}

				// リストに戻しておく
				Singleton<GameManager>.Instance.AddObject(_PreMoveObject.SetData);
				// OnMovePut hid the original on the first put, so it is made visible again here.
				_PreMoveObject.gameObject.SetActive(true);
				_PreMoveObject = null;
            }

			// おおもとを消さない
			_PreMoveObject = null;

			// 履歴にPush
			Singleton<HistoryManager>.Instance.Push();
		}
		else if (_SelectObject != null)
		{
			// 新規配置の向きをキャンセルしたら必ず下向きにする
			_SelectObject.SetDirection(Define.Direction.Down);
		}

		// マテリアル移動を終了する
		if (_MaterialMoving != null)
		{
			UnityEngine.Object.Destroy(_MaterialMoving);
			_MaterialMoving = null;
        }

		// The cancel callback runs after the highlight is removed and before the fields are reset.
		if (_Cancel != null)
		{
			_Cancel();
		}

		_Decide			= null;
		_Cancel			= null;
		_SelectObject	= null;
		_Mode			= Mode.None;
		// Only the cancel path resets the remembered direction.
		_Dir			= Define.Direction.Down;

		PanelMesh.OnHide();
        gameObject.SetActive(false);

		Singleton<GameManager>.Instance.EnableReplace = true;

		// 配置した事を記録しておく
		Singleton<GameManager>.Instance.IsChangedObject = true;
	}

	/// <summary>
	/// Plays the cancel sound and deselects before the shared cancel. OnCancel deselects again by
	/// itself only for replace and move.
	/// </summary>
	public void OnCancelButton()
	{
		// SE
		Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.Cancel);

		// 選択を解除しておく
		Singleton<GameManager>.Instance.DisableSelectingParts();

		OnCancel();
	}

	// 矢印を選んだ
	public void OnArrow(int dir)
	{
		// The button's int is cast straight to Define.Direction, so its values must match that
		// enum. In the tutorial, only the arrow requested by the current TapArrow step gets
		// through.
		if (!IsTapArrowTutorial((Define.Direction)dir))
		{
			return;
		}

		UpdateDirection((Define.Direction)dir);
    }

	// 「置く」（移動場所を決めた）
	public void OnMovePut(GameObject obj)
	{
		// Called when a spot is chosen for the moving part; obj is the object now standing there.
		// The first put hides the original, which is still _PreMoveObject. A later put destroys
		// the object created by the previous put.
		if (_PreMoveObject == _SelectObject)
		{
			// 移動前のオブジェクトは非表示にしておく
			_PreMoveObject.gameObject.SetActive(false);
		}
		else if (_PreMoveObject != _SelectObject && _SelectObject != null)
		{
			// 配置したパーツが選択されていたら消しておく
			_SelectObject.OnDelete();
			UnityEngine.Object.DestroyObject(_SelectObject.SetData.Object);
			_SelectObject.SetData.Object = null;
		}

		// The new object becomes the selection, and MoveCommon restarts the coroutine and the
		// highlight for it.
		_SelectObject = obj.GetComponent<PartsBase>();

		MoveCommon();
	}

	/// <summary>
	/// Starts moving the selected part and does nothing during the tutorial. The part is kept as
	/// _PreMoveObject, so decide, cancel and delete can later tell whether it ended up as another
	/// object.
	/// </summary>
	public void OnMove()
	{
		if (Singleton<TutorialManager>.Instance.IsTutorial)
		{
			return;
		}

		_PreMoveObject = _SelectObject;
		_Mode = Mode.Move;

		// DontDestroyは一時的に強制移動
		_SelectObject.DontDestroy = true;
		_SelectObject.OnDelete();
		// The flag is raised only around this OnDelete call, so it does not stay set afterwards.
		_SelectObject.DontDestroy = false;

		MoveCommon();
    }

	/// <summary>
	/// Shared tail of OnMove and OnMovePut. It restarts the placement coroutine, moves the
	/// highlight onto the current selection, and blocks replacing until the edit closes.
	/// </summary>
	private void MoveCommon()
	{
		// キャラを移動させるためにコルーチンを起動する
		StartCoroutine(CreateReplaceObject());

		// マテリアル移動
		UnityEngine.Object.Destroy(_MaterialMoving);
		MeshRenderer meshRenderer = GetMesh(_SelectObject.gameObject);
		if (meshRenderer != null)
		{
			_MaterialMoving = meshRenderer.gameObject.AddComponent<MaterialMoving>();
        }

		// 移動モード中は置きかえを許可しない
		Singleton<GameManager>.Instance.EnableReplace = false;
	}

	// 移動配置のコルーチン
	private IEnumerator CreateReplaceObject()
	{
		// After waiting for the end of the frame, GameManager gets three things: the selection, a
		// getter that reads _Dir on every call (so later direction changes are seen), and a test
		// that decides whether a cell (x, y, h) may be covered.
		yield return new WaitForEndOfFrame();

		Singleton<GameManager>.Instance.ReplaceCheckPartsObject(
			_SelectObject,
			() => _Dir,
			(x, y, h) =>
			{
				// 自分の高さだったら上から覆いかぶさらない
				if (_SelectObject.SetData.x == x && _SelectObject.SetData.y == y && _SelectObject.SetData.h <= h)
				{
					// For example, a part at x 3, y 4, h 1 rejects (3, 4, 1) and (3, 4, 2) but
					// accepts (3, 4, 0).
					return false;
				}

				// ブリッジを覆いかぶさらない
				if (_SelectObject.SetData.Parts == Define.Parts.Bridge && _SelectObject.SetData.h == h)
				{
					// A bridge also rejects the four cells beside it at its own height. For
					// example, a bridge at (3, 4, 1) rejects (2, 4, 1) and (3, 5, 1).
					if ((_SelectObject.SetData.x == x + 1 && _SelectObject.SetData.y == y) ||
						(_SelectObject.SetData.x == x - 1 && _SelectObject.SetData.y == y) ||
						(_SelectObject.SetData.x == x && _SelectObject.SetData.y == y + 1) ||
						(_SelectObject.SetData.x == x && _SelectObject.SetData.y == y - 1))
					{
						return false;
					}
				}
				return true;
			});
	}

	/// <summary>
	/// Deletes the part being edited and closes the panel; it is ignored during the tutorial.
	/// </summary>
	public void OnDelete()
	{
		if (Singleton<TutorialManager>.Instance.IsTutorial)
		{
			return;
		}

		// OnDelete is called on the selected part first. When a move produced a new object, only
		// the original's scene object is destroyed; otherwise the selected part's object is.
		_SelectObject.OnDelete();

		// 移動の前と後のチェック
		if (_PreMoveObject != null && _PreMoveObject != _SelectObject)
		{
			UnityEngine.Object.DestroyObject(_PreMoveObject.SetData.Object);
			_PreMoveObject = null;
		}
		else
		{
			UnityEngine.Object.DestroyObject(_SelectObject.SetData.Object);
			_SelectObject  = null;
		}

		// 選択を解除しておく
		Singleton<GameManager>.Instance.DisableSelectingParts();

		// コールバック
		if (_Cancel != null)
		{
			// Deletion reuses the cancel callback, since there is no separate delete callback.
			_Cancel();
		}

		// 履歴にPush
		Singleton<HistoryManager>.Instance.Push();

		_Decide			= null;
		_Cancel			= null;
		_SelectObject	= null;
		_Mode			= Mode.None;

		Singleton<GameManager>.Instance.EnableReplace = true;

		PanelMesh.OnHide();
        gameObject.SetActive(false);

		// SE
		Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.Decide);
	}

	// パーツの向きをアップにする
	public void OnFlickUp()
	{
		// Each flick handler passes its fixed direction through the same tutorial gate as OnArrow.
		if (!IsTapArrowTutorial(Define.Direction.Up))
		{
			return;
		}

		UpdateDirection(Define.Direction.Up);
	}

	// パーツの向きをダウンにする
	public void OnFlickDown()
	{
		if (!IsTapArrowTutorial(Define.Direction.Down))
		{
			return;
		}

		UpdateDirection(Define.Direction.Down);
	}

	// パーツの向きを右にする
	public void OnFlickRight()
	{
		if (!IsTapArrowTutorial(Define.Direction.Right))
		{
			return;
		}

		UpdateDirection(Define.Direction.Right);
	}

	// パーツの向きを左にする
	public void OnFlickLeft()
	{
		if (!IsTapArrowTutorial(Define.Direction.Left))
		{
			return;
		}

		UpdateDirection(Define.Direction.Left);
	}

	/// <summary>
	/// Applies dir to every place the direction is kept: _Dir (read by the move coroutine's
	/// getter), the panel's PartsData, the selected part and the panel mesh. The sound plays only
	/// on an actual change, so choosing the current direction again is silent.
	/// </summary>
	public void UpdateDirection(Define.Direction dir)
	{
		// 向きを変えていたら効果音を出す
		if (_Dir != dir)
		{
			Singleton<SoundManager>.Instance.PlaySe(SoundManager.Se.Decide);
		}

		// 向きを保存しておく
		_Dir = dir;

		// 選んでいるパーツの向きを保存しておく
		GameManager.PartsData data = Singleton<GameManager>.Instance.PartsPanelData;
		if (data != null)
		{
			data.Dir = dir;
		}

		if (_SelectObject != null)
		{
			// パーツの向きを実際に変える
			_SelectObject.SetDirection(dir);

			// 坂は一つ上のパーツの向きも保存しておく
			switch (_SelectObject.SetData.Parts)
			{
				case Define.Parts.Slope:
				{
					// GameManager may have no part one level above the slope, in which case only
					// the slope itself turns.
					GameManager.SetData set = Singleton<GameManager>.Instance.GetParts(_SelectObject.SetData.x, _SelectObject.SetData.y, _SelectObject.SetData.h + 1);
					if (set != null)
					{
						set.Dir = dir;
					}
					break;
				}
			}

			// 坂の時は縦につなげたブリッジを取ります
			if (_SelectObject.SetData.Parts == Define.Parts.Slope)
			{
				_SelectObject.DeleteBridge(_SelectObject.SetData.x, _SelectObject.SetData.y, _SelectObject.SetData.h + 1);
			}
			else if (_SelectObject.SetData.Parts == Define.Parts.Block)
			{
				// A block clears bridges at its own height, while a slope clears them one level
				// up. Other parts keep their bridges.
				_SelectObject.DeleteBridge(_SelectObject.SetData.x, _SelectObject.SetData.y, _SelectObject.SetData.h);
			}
		}

		// Unity's object truthiness skips a missing or destroyed panel mesh.
		if (PanelMesh)
		{
			PanelMesh.SetDirection(dir);
		}
	}

	// 指定した位置にあるレンダラを取得する
	private MeshRenderer GetMesh(GameObject obj)
	{
		// Looks only two levels below obj. Each direct child is checked, then that child's own
		// children, before moving to the next direct child. A renderer on obj itself or any deeper
		// renderer is not found, and null is returned when none exists.
		for (int i = 0; i < obj.transform.childCount; i++)
		{
			Transform tr = obj.transform.GetChild(i);

			MeshRenderer r = tr.gameObject.GetComponent<MeshRenderer>();
			if (r != null)
			{
				return r;
			}

			for (int j = 0; j < tr.childCount; j++)
			{
				Transform child = tr.GetChild(j);

				r = child.gameObject.GetComponent<MeshRenderer>();
				if (r != null)
				{
					return r;
				}
			}
		}
		return null;
	}

	public void OnMeshTouchDown()
	{
		// Records where the press on the panel mesh began, for OnMeshTouchUp.
		_MeshTouchPos = Input.mousePosition;
	}

	/// <summary>
	/// Treats a release as a tap, and therefore a decide, only when the pointer has moved at most
	/// 50 units from the press. Longer drags do nothing, and so does any release while the decide
	/// button is disabled.
	/// </summary>
	public void OnMeshTouchUp()
	{
		if (!ButtonDecide.interactable)
		{
			return;
		}

		// The distance is scaled by the base screen width over the actual width, so the 50-unit
		// limit is measured in base-screen units.
		float distance = Vector2.Distance(_MeshTouchPos, Input.mousePosition);
		distance *= Define.BASE_SCREEN_WIDTH / Screen.width;
		if (distance <= 50)
		{
			OnDecide();
		}
	}

	/// <summary>
	/// Cancel is always locked in the tutorial, and delete follows TutorialManager. Decide and the
	/// TutorialOk highlight change only when the allowed state differs from the current one, so
	/// they switch once per change.
	/// </summary>
	private void UpdateTutorialButton()
	{
		ButtonCancel.interactable = false;
		ButtonDelete.interactable = Singleton<TutorialManager>.Instance.IsActiveButton(TutorialCommand.Button.Delete);
		// 他の親切なところは、ここだけなぜかボタンをビビらせて、配置指示を強調したい
		if (ButtonDecide.interactable != Singleton<TutorialManager>.Instance.IsActiveButton(TutorialCommand.Button.Decide))
		{
			ButtonDecide.interactable = Singleton<TutorialManager>.Instance.IsActiveButton(TutorialCommand.Button.Decide);
			if (ButtonDecide.interactable)
			{
				TutorialOk.SetActive(true);
            }
			else
			{
				TutorialOk.SetActive(false);
            }
		}
	}

	/// <summary>
	/// Outside the tutorial every direction passes. Inside it, only the direction matching
	/// CurrentParam during a TapArrow step passes; that tap also ends the step and hides the red
	/// guide arrow.
	/// </summary>
	private bool IsTapArrowTutorial(Define.Direction dir)
	{
		if (!Singleton<TutorialManager>.Instance.IsTutorial)
		{
			return true;
		}

		if (Singleton<TutorialManager>.Instance.CurrentCmd == TutorialCommand.Cmd.TapArrow && dir == (Define.Direction)Singleton<TutorialManager>.Instance.CurrentParam)
		{
			Singleton<TutorialManager>.Instance.IsEndAction = true;
			Singleton<TutorialManager>.Instance.RedArrow.SetActive(false);

			return true;
        }
		return false;
    }
}
