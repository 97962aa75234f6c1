/*
 * Pulses the transparency of a part's materials while this component exists, and returns them to
 * normal shading when it is destroyed.
 */
using UnityEngine;

/**
 * マテリアル移動
 */
public class MaterialMoving : MonoBehaviour {

	private MeshRenderer _meshRenderer;
	private float _Timer;
	private Color _actionColor = Color.white;
	
	private readonly float Speed = 3;
	
	private string PROPERTY_COLOR = "_Color";
	
	void Start () {
        _meshRenderer = GetComponentInChildren<MeshRenderer>();

        if ( _meshRenderer == null ) {
            return;
        }
		
		// Start switches every material to the custom diffuse shader and turns shadows off.
		var shader = Shader.Find("Mobile/CustomDiffuse");

        for ( int i = 0; i < _meshRenderer.materials.Length; i++ ) {
            _meshRenderer.materials[ i ].shader = shader;
        }

		_meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		_meshRenderer.receiveShadows = false;
	}
	
	// Update is called once per frame
	void Update () {
		// The timer advances 3 radians per second and wraps at π. That makes alpha = sin(t) × 0.5
		// span 0 to 0.5, so the colour alpha swings between 1 and 0.5 about every 1.05 seconds; at
		// t = π/2 it is 0.5.
		_Timer += Time.deltaTime * Speed;
		
		if ( _Timer >= Mathf.PI ) {
			_Timer -= Mathf.PI;
		}

		float alpha = Mathf.Sin( _Timer ) * 0.5f;
		_actionColor.a = 1.0f - alpha;

        for ( int i = 0; i < _meshRenderer.materials.Length; i++ ) {
            _meshRenderer.materials[ i ].SetColor( PROPERTY_COLOR, _actionColor );
        }
    }

	public void OnDestroy() {
        // Objects tagged "NoShadow" keep the custom shader and only get full alpha back. All
        // others regain shadows and the standard diffuse shader.
        if (transform.tag != "NoShadow")
        {
            _meshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
            _meshRenderer.receiveShadows = true;

            var shader = Shader.Find("Mobile/Diffuse");

            for ( int i = 0; i < _meshRenderer.materials.Length; i++ ) {
                _meshRenderer.materials[ i ].shader = shader;
            }
        }
        else
        {
            _actionColor.a = 1.0f;

            for ( int i = 0; i < _meshRenderer.materials.Length; i++ ) {
                _meshRenderer.materials[ i ].SetColor( PROPERTY_COLOR, _actionColor );
            }
        }
	}
}
