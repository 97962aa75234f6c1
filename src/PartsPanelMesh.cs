/*
 * Shows a preview mesh for the chosen part and turns it to face a direction. PartsMesh is indexed
 * by the Define.Parts value. OnView hides all meshes, shows the one for the part and applies the
 * direction. Update reapplies that direction while the camera moves and the operate panel is
 * active.
 */
using UnityEngine;

public class PartsPanelMesh : MonoBehaviour {
        public GameObject[] PartsMesh;
        Define.Direction _Dir;

        void Start()
        {
        }

        void Update()
        {
                if (Singleton<GameManager>.Instance.IsMoveCamera && Singleton<GameManager>.Instance.PartsPanelOperate.gameObject.activeSelf)
                {
                        SetDirection(_Dir);
                }
        }

        void Disable()
        {
                foreach (var go in this.PartsMesh){
                        // Null slots are skipped.
                        if (go != null) {
                                go.SetActive(false);
                        }
                }
        }

        public void OnView(Define.Parts parts, Define.Direction dir)
        {
                Disable();
                
				GameObject go = this.PartsMesh[(int)parts];
                if (go != null) {
                        go.SetActive(true);
                        SetDirection(dir);
                }
        }

        public void OnHide()
        {
                Disable();
        }

        public void SetDirection(Define.Direction dir)
        {
                _Dir = dir;
                Vector3 angle = transform.rotation.eulerAngles;
                angle.x = angle.z = 0f;
                // Sets the world rotation from the direction alone, 90 degrees per step plus 180,
                // so direction 1 gives 270; because it replaces the world rotation, reapplying it
                // cancels any turn inherited from parents.
                angle.y = ((int)dir * 90f) + 180;
                transform.rotation = Quaternion.Euler(angle);
        }
}
