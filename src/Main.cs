/*
 * Keeps a single persistent Main: the first instance sets the static _IsInit flag and survives
 * scene loads, and any later instance destroys itself in Awake.
 */
using UnityEngine;

public class Main : MonoBehaviour {

	void Awake() {
        if ( !_IsInit ) {
            this.Init();
            DontDestroyOnLoad( this.gameObject );
        }
        else {
            Destroy( this.gameObject );
        }
    }


    /**
     * 初期化
     */
    private void Init() {
        _IsInit = true;
    }


    static private bool _IsInit = false;
}
