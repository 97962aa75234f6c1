/*
 * Loads part prefabs from Resources on first request and caches them, so later Get calls return
 * the stored object. The per-type array holds the normal prefabs, indexed by the part enum value
 * up to Parts.Max and filled lazily. A separate single slot holds the alternate prefab asked for
 * with a positive param.
 */
using UnityEngine;

public class PartsPrefabManager : Singleton<PartsPrefabManager>
{
    // Prefabの配列
    GameObject[] _Prefab = new GameObject[(int)Define.Parts.Max];
    /// <summary>
    /// Only one extra slot exists, shared by every call with param &gt; 0.
    /// </summary>
    GameObject[] _PrefabEx = new GameObject[1];

    //===========================================================
    // <summary>初期化</summary>
    //===========================================================
    void Start()
    {
    }

    //===========================================================
    // <summary>更新</summary>
    //===========================================================
    void Update()
    {
    }

    //===========================================================
    // <summary>Prefab取得</summary>
    // <param name="parts">パーツ種別</param>
    // <param name="param">Prefab取得時に使うパラメーター</param>
    // <returns>Prefab</returns>
    //===========================================================
    public GameObject Get(Define.Parts parts, int param = 0)
    {
        GameObject obj = _Prefab[(int)parts];
        // A positive param bypasses the per-type slot and reads the extra slot instead.
        if (param > 0)
            obj = _PrefabEx[0];

        // On a cache miss the prefab is loaded by path. Types not listed in the switch stay null
        // and return null, so each call for them tries again.
        if (obj == null)
        {
            switch (parts)
            {
                case Define.Parts.HalfSlope:
                    obj = (GameObject)Resources.Load(Define.PATH_PREFAB_PARTS_HALF_SLOPE);
                    break;
                case Define.Parts.HalfBlock:
                    obj = (GameObject)Resources.Load(Define.PATH_PREFAB_PARTS_HALF_BLOCK);
                    break;
                case Define.Parts.Slope:
                    obj = (GameObject)Resources.Load(Define.PATH_PREFAB_PARTS_SLOPE);
                    break;
                case Define.Parts.Block:
                    obj = (GameObject)Resources.Load(Define.PATH_PREFAB_PARTS_BLOCK);
                    break;
                case Define.Parts.Arrow:
                    obj = (GameObject)Resources.Load(Define.PATH_PREFAB_PARTS_ARROW);
                    break;
                case Define.Parts.Elevator:
                    // Elevator is the only type whose path depends on param: the upper piece when
                    // param is positive, the base otherwise.
                    if (param > 0)
                        obj = (GameObject)Resources.Load(Define.PATH_PREFAB_PARTS_ELEVATOR_UPPER);
                    else
                        obj = (GameObject)Resources.Load(Define.PATH_PREFAB_PARTS_ELEVATOR_BASE);
                    break;
                case Define.Parts.Dash:
                    obj = (GameObject)Resources.Load(Define.PATH_PREFAB_PARTS_CONVEYOR);
                    break;
                case Define.Parts.Bridge:
                    obj = (GameObject)Resources.Load(Define.PATH_PREFAB_PARTS_BRIDGE);
                    break;
                case Define.Parts.LightBlock:
                    obj = (GameObject)Resources.Load(Define.PATH_PREFAB_PARTS_LIGHT_BLOCK);
                    break;
                case Define.Parts.LightBridge:
                    obj = (GameObject)Resources.Load(Define.PATH_PREFAB_PARTS_LIGHT_BRIDGE);
                    break;
                case Define.Parts.Switch:
                    obj = (GameObject)Resources.Load(Define.PATH_PREFAB_PARTS_SWITCH);
                    break;
            }
            // The loaded result is stored back into the slot it was read from.
            if (param > 0)
                _PrefabEx[0] = obj;
            else
                _Prefab[(int)parts] = obj;
        }
        return obj;
    }
}
