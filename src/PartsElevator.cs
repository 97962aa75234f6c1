/*
 * Carries a ball up or down between layers. Each piece is Base or Upper, and only Upper pieces act
 * as walls, swap their light material and force their children's rotation. A ball arriving with no
 * ElevatorDir first rolls to the cell centre in ExecEnter. ExecCarry then moves it two H levels,
 * which is one world unit since world y is H * 0.5. It either stops where no elevator lies beyond,
 * or leaves ElevatorDir set for the next piece's ExecInit. After leaving the shaft the ball slows
 * and rolls on in ExexMoveAfter.
 */
using UnityEngine;

//=======================================================================
/// <summary>
/// エレベーター
/// </summary>
//=======================================================================
public class PartsElevator : PartsBase
{
    //===========================================================================
	/// <summary>
	/// セットタイプ
	/// </summary>
	//===========================================================================
    public enum SetType
    {
        Base,
        Upper,
    }
    public SetType      Type;       //!< タイプ
    public Material     OnMaterial; //!< ONマテリアル

    private System.Action _Exec = null;
	private Ball _Ball = null;
    /// <summary>
    /// _matOrigin is the light material found in Start; while it is null, every light swap is
    /// skipped.
    /// </summary>
    private Material _matOrigin = null;                         //!< 復元用マテリアル
    private MeshRenderer _Mesh = null;                          //!< メッシュレンダラー
    private string _LightOriginMaterialName = "Elv_up_light";   //!< ライトマテリアル名
    private string _LightOnMaterialName = "Elv_up_light_on";    //!< ライトマテリアル名
	//===========================================================================
	/// <summary>
	/// スタート
	/// </summary>
	//===========================================================================
	void Start()
	{
		Parts = Define.Parts.Elevator;
		if (SetData != null)
		{
			SetData.Parts = Parts;
		}

        // Reset runs before _Mesh and _matOrigin are assigned, and EnableLight returns early while
        // _matOrigin is null, so this call leaves the renderer alone. The light is then looked up
        // on child 0's renderer, keeping the last material whose name contains the light name.
        Reset();

        Transform lightObj = transform.GetChild(0);
        _Mesh = lightObj.GetComponent<MeshRenderer>();
        foreach(Material m in _Mesh.materials)
        {
            if(m.name.Contains(_LightOriginMaterialName))
            {
                _matOrigin = m;
            }
        }
    }
	//===========================================================================
	/// <summary>
	/// リセット
	/// </summary>
	//===========================================================================
	public override void Reset()
	{
		_Exec = ExecInit;
        EnableLight(false);
    }
	//===========================================================================
	/// <summary>
	/// 玉移動中処理
	/// </summary>
	/// <param name="ball"></param>
	//===========================================================================
	public override void MoveBall(Ball ball)
	{
		if (_Exec != null)
		{
			_Ball = ball;

			_Exec ();
			_Ball = null;
		}
	}
	//===========================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	//===========================================================================
	private void ExecInit()
	{
        // エレベーター中かどうか
        if (_Ball.ElevatorDir == Define.ElevatorDirection.None)
		{
			// A ball entering at this piece's own height is sent up, and any other height is sent
			// down. Example: a ball at H 2 on a piece at h 2 gets NextH 4, while on a piece at h 4
			// it gets NextH 0.
			bool up = (_Ball.H == SetData.h);
			if (up == true)
			{
				_Exec = ExecEnter;
				_Ball.ElevatorDir = Define.ElevatorDirection.Up;
				_Ball.NextH = _Ball.H + 2;
			}
			else
			{
				_Exec = ExecEnter;
				_Ball.ElevatorDir = Define.ElevatorDirection.Down;
				_Ball.NextH = _Ball.H - 2;
			}
		}
        else
		{
            // A ball already riding an elevator skips the entry roll and gets a new target two
            // levels on from its current H, and the light turns on for Upper pieces.
            _Exec = ExecCarry;
            if (_Ball.ElevatorDir == Define.ElevatorDirection.Up)
            {
                _Ball.NextH = _Ball.H + 2;
            }
            else if(_Ball.ElevatorDir == Define.ElevatorDirection.Down)
            {
                _Ball.NextH = _Ball.H - 2;
            }
            EnableLight(true);
        }
		if (_Exec != null)
		{
			_Exec ();
		}
	}
	//===========================================================================
	/// <summary>
	/// エレベータを入る
	/// </summary>
	//===========================================================================
	private void ExecEnter()
	{
		// Entry speed has a floor of 1, so a slow ball still reaches the shaft. Trans counts
		// forward travel into the cell; at 0.5 the ball is snapped to the cell centre and the
		// remaining step is applied vertically instead. Example: Trans 0.45 and a step of 0.1 cuts
		// the step to 0.05, which is added to y, or subtracted going down.
		if (_Ball.Speed < 1f)
		{
			_Ball.Speed = 1f;
		}
		float trans = _Ball.Speed * Time.deltaTime;
		if (_Ball.Trans + trans >= 0.5f)
		{
			// 溢れた分を計算
			trans = 0.5f - _Ball.Trans;
			if (_Ball.ElevatorDir == Define.ElevatorDirection.Down)
			{
				trans = -trans;
			}

			_Exec = ExecCarry;

			Vector3 pos = _Ball.transform.position;
			pos.x = SetData.x + 0.5f;
			pos.y += trans;
			pos.z = SetData.y + 0.5f;
			_Ball.transform.position = pos;
		}
		else
		{
			_Ball.Trans += trans;

			// 移動
			_Ball.transform.Translate (0f, 0f, trans);
		}
	}
	//===========================================================================
	/// <summary>
	/// エレベータに乗って移動
	/// </summary>
	//===========================================================================
	private void ExecCarry()
	{
		// The ball moves vertically at its current speed. It arrives when world y reaches NextH *
		// 0.5, e.g. NextH 4 means y of at least 2.0 going up.
		float trans = _Ball.Speed * Time.deltaTime;
		if (_Ball.ElevatorDir == Define.ElevatorDirection.Down)
		{
			trans = -trans;
		}

		_Ball.transform.Translate (0f, trans, 0f);

		// 次の位置に到達？
		if ((_Ball.ElevatorDir == Define.ElevatorDirection.Up && _Ball.transform.position.y >= _Ball.NextH * 0.5f) ||
            (_Ball.ElevatorDir == Define.ElevatorDirection.Down && _Ball.transform.position.y <= _Ball.NextH * 0.5f))
		{
            // IsChange and the new H are set before looking one level past the target. If that
            // cell (H + 1 going up, H - 1 going down) holds no elevator, the ride ends: IsChange
            // and ElevatorDir are cleared and y snaps exactly to NextH * 0.5, dropping any
            // overshoot. Otherwise IsChange stays true and ElevatorDir stays set.
            _Ball.IsChange = true;
            _Ball.H = _Ball.NextH;
            if (_Ball.ElevatorDir == Define.ElevatorDirection.Up)
            {
                GameManager.SetData setData = Singleton<GameManager>.Instance.GetParts(_Ball.X, _Ball.Y, _Ball.H + 1);
                if (setData == null || setData.Parts != Define.Parts.Elevator)
                {
                    _Exec = ExexMoveAfter;
                    _Ball.IsChange = false;
                    _Ball.ElevatorDir = Define.ElevatorDirection.None;
                    EnableLight(false);

                    Vector3 pos = _Ball.transform.position;
                    pos.y = _Ball.NextH * 0.5f;
                    _Ball.transform.position = pos;
                }
            }
            else
            {
                GameManager.SetData setData = Singleton<GameManager>.Instance.GetParts(_Ball.X, _Ball.Y, _Ball.H - 1);
                if (setData == null || setData.Parts != Define.Parts.Elevator)
                {
                    _Exec = ExexMoveAfter;
                    _Ball.IsChange = false;
                    _Ball.ElevatorDir = Define.ElevatorDirection.None;

                    Vector3 pos = _Ball.transform.position;
                    pos.y = _Ball.NextH * 0.5f;
                    _Ball.transform.position = pos;
                }
            }
        }
	}
	//===========================================================================
	/// <summary>
	/// 退出後の移動
	/// </summary>
	//===========================================================================
	private void ExexMoveAfter()
	{
		// 減速
		_Ball.Deceleration();

		// 移動
		_Ball.transform.Translate (0f, 0f, _Ball.Speed * Time.deltaTime);
	}
    //===========================================================================
	/// <summary>
	/// 移動後処理
	/// </summary>
	/// <param name="ball"></param>
	//===========================================================================
	public override void ExitMoveBall(Ball ball)
	{
        // Turns the light off once the ball moves on, only when a light material was found.
        if(_matOrigin != null)
        {
            EnableLight(false);
        }
    }
    //===========================================================================
	/// <summary>
	/// 壁判定
	/// </summary>
	/// <param name="ball"></param>
	//===========================================================================
	public override bool IsWall(Ball ball)
	{
        // Only Upper pieces block a ball; Base pieces let it in.
        if(Type == SetType.Upper)
        {
            return true;
        }
		return false;
	}
    //===========================================================================
	/// <summary>
	/// 方向に応じた角度還して
	/// </summary>
	/// <param name="dir"></param>
	//===========================================================================
	public override void SetDirection(Define.Direction dir)
    {
        // Upper pieces store the direction but set every child's y rotation to 270 degrees,
        // keeping x and z, whatever dir is.
        if (Type == SetType.Upper)
        {
            SetData.Dir = dir;

            for (int cnt = 0; cnt < this.transform.childCount; cnt++)
            {
                Transform child = this.transform.GetChild(cnt);
                if (child == null)
                {
                    continue;
                }
                Vector3 rot = child.rotation.eulerAngles;
                rot.y = 270f;
                child.rotation = Quaternion.Euler(rot);
            }
        }
        else
        {
            base.SetDirection(dir);
        }
    }

    private void EnableLight(bool enable)
    {
        if(Type != SetType.Upper)
        {
            return;
        }

        if(_matOrigin == null)
        {
            return;
        }

        // One slot of the Upper renderer's material array is swapped. Turning on, the first name
        // containing _LightOriginMaterialName becomes OnMaterial; turning off, the first
        // containing _LightOnMaterialName goes back to _matOrigin. Renderer.materials returns an
        // array copy, so the edited array is written back whole.
        Material[] mats = this._Mesh.materials;
        if (enable == true)
        {
            for (int cnt = 0; cnt < mats.Length; cnt++)
            {
                if (mats[cnt].name.Contains(_LightOriginMaterialName))
                {
                    mats[cnt] = OnMaterial;
                    break;
                }
            }
        }
        else
        {
            for (int cnt = 0; cnt < mats.Length; cnt++)
            {
                if (mats[cnt].name.Contains(_LightOnMaterialName))
                {
                    mats[cnt] = _matOrigin;
                    break;
                }
            }
        }

        this._Mesh.materials = mats;
    }
}
