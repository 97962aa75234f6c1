/*
 * Records and restores the player-placed floor pieces of the current stage in a ScriptableObject
 * that holds one layout per stage number. Save walks every grid cell through GameManager and keeps
 * only placeable kinds that are neither stage gimmicks nor dummies. It stores them at index
 * GameManager.Instance.StageNo of Clear, growing the list when needed. Load reads that same index
 * back, calls GameManager.Instance.Reset, instantiates each saved piece from PartsPrefabManager,
 * registers it with GameManager and parents it under the parts_fixed object. Both methods depend
 * on StageNo being set beforehand, because it selects the slot.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// クリア情報ScriptableObject.
/// </summary>
public class ClearAsset : ScriptableObject
{
    /// <summary>
    /// ステージ進行用配列.
    /// </summary>
    public List<SetDataArray> Clear;

	void Start ()
    {
	
	}

	void Update ()
    {
	
	}

    /// <summary>
    /// セーブ
    /// </summary>
    public void Save()
    {
        // Each save builds a fresh list, so the stored layout for the stage is replaced as a whole
        // rather than merged with an earlier save.
        SetDataArray Array = new SetDataArray();
        Array.data = new System.Collections.Generic.List<SetData>();
        // 配置したパーツを保存
        for( int w = 0; w < Define.FLOOR_X; w++ ) {
            for( int d = 0; d < Define.FLOOR_Y; d++ ) {
                // Height runs in the innermost loop, so within each floor column the lower cells
                // are recorded first; Load depends on this order. The loops cover x 0..5, y 0..5
                // and h 0..13, which is 504 cells.
                for( int h = 0; h < Define.STAGE_H; h++ ) {
                    // パーツが無ければ飛ばす
                    if( !GameManager.Instance.IsSetObject( w, d, h ) ) {
                        continue;
                    }
                    GameManager.SetData Parts = GameManager.Instance.GetParts( w, d, h );
                    // ステージギミックはスルー
                    if( Parts.IsStageObject ) {
                        continue;
                    }
                    // ダミーはスルー
                    if( Parts.IsDummy ) {
                        continue;
                    }
                    // 種類がおかしかったらスルー
                    switch ( Parts.Parts ) {
                        case Define.Parts.HalfSlope:
                        case Define.Parts.HalfBlock:
                        case Define.Parts.Slope:
                        case Define.Parts.Block:
                        case Define.Parts.Arrow:
                        case Define.Parts.Elevator:
                        case Define.Parts.Dash:
                        case Define.Parts.Bridge:
                        case Define.Parts.LightBlock:
                        case Define.Parts.Switch:
                            break;
                        default:                // スルー
                            continue;
                    }
          
                    // セーブデータ作成
                    SetData Data = new ClearAsset.SetData();
                    Data.x          = w;
                    Data.y          = d;
                    Data.h          = h;
                    Data.dir        = Parts.Dir;
                    Data.parts      = Parts.Parts;
                    Array.data.Add( Data );
                }
            }
        }
        // クリア配置情報を保存
        if (GameManager.Instance.StageNo >= Clear.Count)
        { 
            // Pads the list so that the index exists. With Count 2 and StageNo 4 it adds slots 2,
            // 3 and 4, and slot 4 is then overwritten by the new layout.
            for(int i = Clear.Count; i <= GameManager.Instance.StageNo; ++i)
            { 
                Clear.Add(new SetDataArray());
            }
        }
        Clear[GameManager.Instance.StageNo] = Array;
    }

    /// <summary>
    /// 読み込み.
    /// </summary>
    public void Load()
    {
        // 配列にない場合は保存してない
        if (GameManager.Instance.StageNo >= Clear.Count ) { return; }
        SetDataArray Array = Clear[GameManager.Instance.StageNo];
        if( Array == null || Array.data == null ) { return; }
        // 配置モード以外は離す
        GameManager.Instance.Reset();
        foreach ( SetData Data in Array.data )
        {
            // Prefab variant passed to PartsPrefabManager, 0 by default. For an elevator it is 1
            // when GameManager already holds an elevator one height below. This works because Save
            // wrote lower heights first and every earlier piece has been registered through
            // AddObjectForce before the next one is read.
            int index = 0;
            // エレベーターの場合タイプを変更
            if ( Data.parts == Define.Parts.Elevator )
            {
                // タイプ
                index = ( GameManager.Instance.GetPartsFromSetObject( Data.x, Data.y, Data.h - 1 ) == Define.Parts.Elevator ? 1 : 0 );
            }
            // 設定パーツ
            GameObject PartsPrefab = PartsPrefabManager.Instance.Get( Data.parts, index );
            // The piece is spawned at (x, h * 0.5, y): grid y becomes world z and each height step
            // is half a unit, so h = 3 sits at 1.5.
            if ( PartsPrefab != null )
            {
                // 生成する
                GameObject Parts = MonoBehaviour.Instantiate( PartsPrefab, 
                                                              new Vector3( Data.x, Data.h * 0.5f, Data.y ),
                                                              Quaternion.identity );
                // GameObject.Find runs once for every piece and needs an active object named
                // parts_fixed. The piece is parented there even when it has no PartsBase.
                if ( Parts != null )
                {
                    PartsBase PartsBase = Parts.GetComponent<PartsBase>();
                    // Grid position, kind and direction are set on the PartsBase before Put and
                    // AddObjectForce, so GameManager receives a piece that is already configured.
                    if ( PartsBase != null )
                    {
                        // 座標と向きを設定
                        PartsBase.Set( Data.x, Data.y, Data.h );
                        PartsBase.SetData.Parts = Data.parts;
                        PartsBase.SetData.Dir   = Data.dir;
                        // マテリアルを「設置」に変更
                        PartsBase.Put();
                        // ゲームマネージャに座標を通知
                        GameManager.Instance.AddObjectForce( PartsBase );
                        // 向き設定
                        PartsBase.SetDirection( Data.dir );
                        // meshにアクセス
                        Transform child = PartsBase.gameObject.transform.Find( "mesh" );
                        // Layer Put is 9, as opposed to Selecting at 8; only the child named mesh
                        // is moved onto it, not the root object.
                        if ( child != null )
                        {
                            // レイヤーを設置中に
                            child.gameObject.layer = (int) Define.Layer.Put;
                        }
                    }
                    // 「parts_fixed」にペアレント
                    GameObject PartsFixed = GameObject.Find( Define.GO_NAME_PARTS_FIXED );
                    // トランスフォームにペアレント
                    Parts.transform.parent = PartsFixed.transform;
                }
            }
        }
    }
    /// <summary>
    /// One saved piece, serializable so that Unity stores it inside the asset. As bounded by Save's
    /// loops, x and y are floor cells 0..5 and h is a height step 0..13.
    /// </summary>
    [System.Serializable]
    public class SetData
    {
        public int              x;
        public int              y;
        public int              h;
        public Define.Parts     parts;
        public Define.Direction dir;
    }
    /// <summary>
    /// Layout of one stage. Slots that Save adds only as padding are constructed without assigning
    /// data.
    /// </summary>
    [System.Serializable]
    public class SetDataArray {
        public List<SetData> data;  // セット情報
    }
}
