/* Stands in for Unity's Camera: orthographic projection of the 1080x1920 screen from the camera's transform.
   Render and targetTexture draw nothing. */
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }   // the projection is orthographic either way
        public float orthographicSize { get; set; } = 5f;
        static float aspect => (float)Screen.width / Screen.height;
        public RenderTexture targetTexture { get; set; }
        public void Render() { }

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.comps)
                    if (c is Camera cam && cam.enabled && cam.gameObject.activeInHierarchy && cam.tag == "MainCamera") return cam;
                return null;
            }
        }

        /// <summary>A ray along the view from the screen point on the camera's plane.</summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            float x = (p.x / Screen.width * 2f - 1f) * orthographicSize * aspect, y = (p.y / Screen.height * 2f - 1f) * orthographicSize;
            var rot = transform.rotation;
            return new Ray(transform.position + rot * new Vector3(x, y, 0f), rot * Vector3.forward);
        }

        /// <summary>Pixels from the bottom left; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((v.x / (orthographicSize * aspect) + 1f) * 0.5f * Screen.width, (v.y / orthographicSize + 1f) * 0.5f * Screen.height, v.z);
        }
    }
}
