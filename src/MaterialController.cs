/*
 * Swaps a part's renderer materials between their normal look and a moving look. Callers only
 * raise a request through the public ChangeMaterial(bool). Update applies the request on the next
 * frame and dispatches on MatType to a per-type routine. The stop paths restore the materials
 * captured in Start. A MaterialHolder on the same object, when present, supplies the materials
 * used in place of the Resources defaults.
 */
using UnityEngine;

/**
 * マテリアルコントロール
 */
public class MaterialController : MonoBehaviour {

    /**
     * 種類
     */
    public enum Type {
        Elevator,   // 昇降機
        Arrow,      // 矢印
        Switch,     // スイッチ
        Conveyor,   // コンベヤベルト
        LightBlock, // 光るブロック
    }

    /// <summary>
    /// Renderer materials as read in Start; the restore paths use these.
    /// </summary>
    private Material[] _Mat;
    private MeshRenderer _Mesh;
    private MaterialHolder _Holder;

    public Type MatType = Type.Elevator;

    /// <summary>
    /// Set by the public ChangeMaterial and cleared when applied, so several requests in one frame
    /// collapse into the last one.
    /// </summary>
    private bool _Req;

    private bool _ReqMoving;

	void Start () {
        _Mesh = GetComponent<MeshRenderer>();
        if ( _Mesh != null ) {
            _Mat  = _Mesh.materials;
        }

        _Holder = GetComponent<MaterialHolder>();
	}
	
	void Update () {
        if ( _Req ) {
            this.ChangeMaterial();
        }
    }


    /**
     * マテリアル変更
     * 戻す場合は moving をfalse に
     */
    public void ChangeMaterial( bool moving ) {
        _Req = true;
        _ReqMoving = moving;
    }


    /**
     * マテリアル変更
     */
    private void ChangeMaterial() {
        _Req = false;

        switch ( MatType ) {
            case Type.Elevator:
                this.ChangeMaterialElevator( _ReqMoving );
                break;
            case Type.Arrow:
                this.ChangeMaterialArrow( _ReqMoving );
                break;
            case Type.Switch:
                this.ChangeMaterialSwitch( _ReqMoving );
                break;
            case Type.Conveyor:
                this.ChangeMaterialConveyor( _ReqMoving );
                break;
            case Type.LightBlock:
                this.ChangeMaterialLightBlock( _ReqMoving );
                break;
            default:
                break;
        }
    }


    /**
     * マテリアル変更 ( 昇降機 )
     */
    private void ChangeMaterialElevator( bool moving ) {

        if ( moving ) {

            // 動作中
            Material mat = null;
            if ( _Holder ) {
                mat = _Holder.Move;
            }

            if ( mat == null ) {
                mat = Resources.Load( Define.MAT_PARTS_MOVING ) as Material;
            }

            // Every slot gets the moving material, whatever it held before.
            var mats = _Mesh.materials;

            for ( int i = 0; i  < mats.Length; i++ ) {
                mats[ i ] = mat;
            }

            _Mesh.materials = mats;
        }
        else {

            // 停止時
            Material mat = null;
            if ( _Holder ) {
                mat = _Holder.Put;
            }

            if ( mat == null ) {
                mat = Resources.Load( Define.MAT_PARTS_PUT ) as Material;
            }

            // Writes into the _Mat array itself. Only slots whose material name contains
            // "parts_moving" are replaced with the put material, and then the array is assigned
            // back.
            var mats = _Mat;

            for ( int i = 0; i < mats.Length; i++ ) {
                if ( mats[ i ].name.IndexOf( "parts_moving" ) >= 0 ) {
                    mats[ i ] = mat;
                }
            }

            _Mesh.materials = mats;
        }
    }


    /**
     * マテリアル変更 ( 矢印 )
     */
    private void ChangeMaterialArrow( bool moving ) {

        // 未実装
        if ( _Mesh == null ) {
            return;
        }
    }


    /**
     * マテリアル変更 ( スイッチ )
     */
    private void ChangeMaterialSwitch( bool moving ) {

        if ( _Mesh == null ) {
            return;
        }

        if ( moving ) {
            if ( _Holder ) {
                // The material setter replaces the renderer's first slot only.
                _Mesh.material = _Holder.Move;
            }
            else {
                _Mesh.material = Resources.Load( Define.MAT_PARTS_MOVING ) as Material;
            }
        }
        else {
            // Stopping puts the first original material back.
            _Mesh.material = _Mat[ 0 ];
        }
    }

    /**
     * マテリアル変更 ( コンベヤベルト )
     */
    private void ChangeMaterialConveyor( bool moving ) {

        if ( _Mesh == null ) {
            return;
        }

        if ( moving ) {
            // Moving uses two slots: slot 0 is a put-style material carrying the original slot 0
            // texture, and slot 1 is the moving material.
            Material[] mat = new Material[ 2 ];

            if ( _Holder ) {
                mat[ 0 ]         = _Holder.Put;
                mat[ 0 ].mainTexture = _Mat[ 0 ].mainTexture;

                mat[ 1 ]         = _Holder.Move;
            }
            else {
                mat[ 0 ]         = Resources.Load( "material/tex_conv_moving" ) as Material;
                // Without a holder, the texture comes from the current stage colour's entry in
                // PathStageConveyorTex.
                mat[ 0 ].mainTexture = Resources.Load<Texture>( Define.PathStageConveyorTex[ (int)Singleton<GameManager>.Instance.StageColor ] );

                mat[ 1 ]         = Resources.Load( "material/tex_conv_side_moving" ) as Material;
            }

            _Mesh.materials = mat;
        }
        else {
            // Stopping restores the whole original array.
            _Mesh.materials = _Mat;
        }
    }


    /**
     * マテリアル変更 ( 光るブロック )
     */
    private void ChangeMaterialLightBlock( bool moving ) {

        if ( _Mesh == null ) {
            return;
        }

        if ( moving ) {
            if ( _Holder ) {
                _Mesh.material = _Holder.Move;
            }
            else {
                _Mesh.material = Resources.Load( Define.MAT_PARTS_MOVING ) as Material;
            }
        }
        else {
            // Same restore as the switch: the first original material.
            _Mesh.material = _Mat[ 0 ];
        }
    }
}
