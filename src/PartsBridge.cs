/*
 * Handles a bridge part: while a ball is on it the ball slows and rolls straight ahead, it is a
 * wall from every direction, and when it is deleted it clears its grid cell and removes whatever
 * loses support. Support on the bridge's own layer comes from a flood fill. It starts at
 * non-bridge cells that stand on something one layer down, or on floor at layer 0, and spreads
 * through connected occupied cells. Every cell left unmarked is deleted. Each deletion then
 * cascades upward through CheckDeleteUpObject, which also tests the four neighbours with
 * CheckFooting and recurses into those that no longer stand on anything.
 */
using UnityEngine;

//=======================================================================
/// <summary>
/// 橋
/// </summary>
//=======================================================================
public class PartsBridge : PartsBase
{
	//===========================================================================
	/// <summary>
	/// コンストラクタ
	/// </summary>
	//===========================================================================
	public PartsBridge()
	{
	}
	//===========================================================================
	/// <summary>
	/// スタート
	/// </summary>
	//===========================================================================
	void Start()
	{
		// Copies the part type into the attached SetData, if there is one, so the grid entry
		// carries the bridge type along with its position.
		Parts = Define.Parts.Bridge;
		if (SetData != null)
		{
			SetData.Parts = Parts;
		}
	}
	//===========================================================================
	/// <summary>
	/// リセット
	/// </summary>
	//===========================================================================
	public override void Reset()
	{
	}
    //===========================================================================
    /// <summary>
    /// 玉移動中処理
    /// </summary>
    /// <param name="ball"></param>
    //===========================================================================
    public override void MoveBall(Ball ball)
	{
		// 減速
		ball.Deceleration();
		// Speed is applied after Deceleration, so this frame already moves at the reduced speed;
		// Translate works in local space, so the ball moves along its own facing.
		ball.transform.Translate (0f, 0f, ball.Speed * Time.deltaTime);
	}
	//===========================================================================
	/// <summary>
	/// 壁判定
	/// </summary>
	/// <param name="ball"></param>
	//===========================================================================
	public override bool IsWall(Ball ball)
	{
		return true;
	}
    //===========================================================================
	/// <summary>
	/// 削除、PartsControllerから削除される
	/// </summary>
	//===========================================================================
	public override void OnDelete()
	{
		// The grid entry is removed by its SetData object or by its coordinates depending on
		// DontDestroy. Both support checks that follow use the same x and y, with the layer above
		// checked from h + 1.
		if (DontDestroy)
		{
			Singleton<GameManager>.Instance.RemoveObject(SetData);
		}
		else
		{
			Singleton<GameManager>.Instance.RemoveObject(SetData.x, SetData.y, SetData.h);
		}

		// 橋以外の地面を確認
		CheckDeleteObjectFooting(SetData.x, SetData.y, SetData.h);

		// 上にのってるものをチェック
		CheckDeleteUpObject(SetData.x, SetData.y, SetData.h + 1);
	}

	//===========================================================================
	/// <summary>
	/// 上にのってるものをチェック
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="h"></param>
	//===========================================================================
	private void CheckDeleteUpObject(int x, int y, int h)
	{
		// Recursion stops at the top of the stage. Each call removes one cell and, if that removal
		// succeeded, checks the four neighbours on the same layer and then the next layer up, so
		// one deletion can clear a whole column and anything resting against it.
		if (h >= Define.STAGE_H)
		{
			return;
		}

		GameManager.SetData data = Singleton<GameManager>.Instance.GetParts(x, y, h);
		if (data != null && data.Object != null)
		{
			// The occupying part runs its own OnDelete first, which for another bridge starts its
			// own support checks, and only then is its grid cell cleared.
			PartsBase parts = data.Object.GetComponent<PartsBase>();
			parts.OnDelete();
		}

		// The neighbour and upward checks run only when RemoveObject returns true; a false result
		// ends this branch of the recursion.
		if (Singleton<GameManager>.Instance.RemoveObject(x, y, h))
		{
			CheckDeleteObject4Way(x, y, h);

			CheckDeleteUpObject(x, y, h + 1);
		}
	}
	//===========================================================================
	/// <summary>
	/// 4方チェック
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="h"></param>
	//===========================================================================
	private void CheckDeleteObject4Way(int x, int y, int h)
	{
		// 上チェック
		if (!CheckFooting(x, y + 1, h))
		{
			// CheckFooting returns false only for an in-grid neighbour that is occupied on this
			// layer with nothing on the layer below, so only such unsupported neighbours are
			// cascaded into.
			CheckDeleteUpObject(x, y + 1, h);
		}
		// 右チェック
		if (!CheckFooting(x + 1, y, h))
		{
			CheckDeleteUpObject(x + 1, y, h);
		}

		// 下チェック
		if (!CheckFooting(x, y - 1, h))
		{
			CheckDeleteUpObject(x, y - 1, h);
		}
		// 左チェック
		if (!CheckFooting(x - 1, y, h))
		{
			CheckDeleteUpObject(x - 1, y, h);
		}

	}
	//===========================================================================
	/// <summary>
	/// チェック
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="h"></param>
	//===========================================================================
	private bool CheckFooting(int x, int y, int h)
	{
		// Out-of-grid and empty cells report true, which means nothing to delete for the callers;
		// for an occupied cell the answer is whether the cell directly below is occupied. Example:
		// a block at (3,4,2) with nothing at (3,4,1) returns false and is removed by
		// CheckDeleteObject4Way.
		if (x < 0)
		{
			return true;
		}
		if (x >= Define.FLOOR_X)
		{
			return true;
		}
		if (y < 0)
		{
			return true;
		}
		if (y >= Define.FLOOR_Y)
		{
			return true;
		}
		if (!Singleton<GameManager>.Instance.IsSetObject(x, y, h))
		{
			// 地面なし
			return true;
		}

		return Singleton<GameManager>.Instance.IsSetObject (x, y, h - 1);
	}
	//===========================================================================
	/// <summary>
	/// 地面にのってるブロックを確認
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="h"></param>
	//===========================================================================
	public void CheckDeleteObjectFooting(int x, int y, int h)
	{
		// Coordinates outside the floor end the check before any scan; only x and y are
		// range-checked, and h is used as given.
		if (x < 0)
		{
			return;
		}
		if (x >= Define.FLOOR_X)
		{
			return;
		}
		if (y < 0)
		{
			return;
		}
		if (y >= Define.FLOOR_Y)
		{
			return;
		}

		// チェックフラグ
		bool[ , ] flag = new bool[Define.FLOOR_X, Define.FLOOR_Y];

		// 足場チェック
		if (h > 0)
		{
			// 一つ下が橋ではない
			for (int cntY = 0; cntY < Define.FLOOR_Y; cntY++)
			{
				for (int cntX = 0; cntX < Define.FLOOR_X; cntX++)
				{
					// Seed for layers above 0: an occupied, non-bridge cell whose cell one layer
					// down is also occupied counts as directly supported.
					if (!Singleton<GameManager>.Instance.IsSetObject(cntX, cntY, h))
					{
						continue;
					}

					if (!Singleton<GameManager>.Instance.IsSetObject(cntX, cntY, h - 1))
					{
						continue;
					}

					if (Singleton<GameManager>.Instance.GetPartsFromSetObject(cntX, cntY, h) == Define.Parts.Bridge)
					{
						continue;
					}

					flag[cntX, cntY] = true;
				}
			}
		}
		else
		{
			// 地面
			for (int cntY = 0; cntY < Define.FLOOR_Y; cntY++)
			{
				for (int cntX = 0; cntX < Define.FLOOR_X; cntX++)
				{
					if (!Singleton<GameManager>.Instance.IsSetObject(cntX, cntY, h))
					{
						continue;
					}

					// On layer 0 the seed is instead an occupied, non-bridge cell that IsFloor
					// accepts.
					if (!Singleton<GameManager>.Instance.IsFloor(cntX, cntY))
					{
						continue;
					}

					if (Singleton<GameManager>.Instance.GetPartsFromSetObject(cntX, cntY, h) == Define.Parts.Bridge)
					{
						continue;
					}

					flag[cntX, cntY] = true;
				}
			}
		}

		// This pass spreads support from each marked cell. Slopes and None-type parts pass it only
		// to the one neighbour behind their direction (Down to y+1, Up to y-1, Right to x-1, Left
		// to x+1), and every other part passes it to all four neighbours. The flag is read as the
		// scan goes, so cells marked by CheckList further along the scan are also visited here.
		for (int cntY = 0; cntY < Define.FLOOR_Y; cntY++)
		{
			for (int cntX = 0; cntX < Define.FLOOR_X; cntX++)
			{
				if (!flag[cntX, cntY])
				{
					continue;
				}

				GameManager.SetData data = Singleton<GameManager>.Instance.GetParts(cntX, cntY, h);
				if (data != null)
				{
					if(data.Parts == Define.Parts.Slope || data.Parts == Define.Parts.None)
					{
						if(data.Dir == Define.Direction.Down)
						{
							// 足場にする
							CheckList(flag, cntX, cntY + 1, h);
						}
						else if(data.Dir == Define.Direction.Up)
						{
							// 足場にする
							CheckList(flag, cntX, cntY - 1, h);
						}
						else if(data.Dir == Define.Direction.Right)
						{
							// 足場にする
							CheckList(flag, cntX - 1, cntY, h);
						}
						else if(data.Dir == Define.Direction.Left)
						{
							// 足場にする
							CheckList(flag, cntX + 1, cntY, h);
						}
						// A slope whose Dir is none of the four spreads nothing here and still
						// skips the four-way spread below.
						continue;	// 次へ
					}
				}

				// 足場にする
				CheckList(flag, cntX, cntY + 1, h);
				CheckList(flag, cntX, cntY - 1, h);
				CheckList(flag, cntX + 1, cntY, h);
				CheckList(flag, cntX - 1, cntY, h);
			}
		}

		// 足場のないブロックを削除
		for (int cntY = 0; cntY < Define.FLOOR_Y; cntY++)
		{
			for (int cntX = 0; cntX < Define.FLOOR_X; cntX++)
			{
				// Every unmarked cell on the layer reaches this branch, empty ones included.
				// Example: a lone block at (5,5,h) with no support and no supported neighbour
				// stays false, so it runs its OnDelete, is removed, and its column is checked from
				// h + 1.
				if (!flag[cntX, cntY])
				{
					GameManager.SetData data = Singleton<GameManager>.Instance.GetParts(cntX, cntY, h);
					if (data != null && data.Object != null)
					{
						PartsBase parts = data.Object.GetComponent<PartsBase>();
						parts.OnDelete();
					}

					if(Singleton<GameManager>.Instance.RemoveObject(cntX, cntY, h))
					{
						// 上にのってるものもあぼーん
						CheckDeleteUpObject(cntX, cntY, h + 1);
					}
				}
			}
		}
	}
	//===========================================================================
	/// <summary>
	/// チェックリスト
	/// </summary>
	/// <param name="flag"></param>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="h"></param>
	//===========================================================================
    private void CheckList(bool[ , ] flag, int x, int y, int h)
	{
		// This is a depth-first flood fill on one layer. It stops at the floor edge, at cells
		// already marked and at empty cells; otherwise it marks the cell and recurses into all
		// four neighbours. The check before marking means each cell is marked at most once.
		if (x < 0)
		{
			return;
		}
		if (x >= Define.FLOOR_X)
		{
			return;
		}
		if (y < 0)
		{
			return;
		}
		if (y >= Define.FLOOR_Y)
		{
			return;
		}
		if (flag[x, y])
		{
			return;
		}

		if (!Singleton<GameManager>.Instance.IsSetObject(x, y, h))
		{
			return;
		}

		flag[x, y] = true;

		// 上下左右
		CheckList(flag, x, y + 1, h);
		CheckList(flag, x, y - 1, h);
		CheckList(flag, x + 1, y, h);
		CheckList(flag, x - 1, y, h);
	}
}
