/* Stands in for Unity's Physics: Raycast against the enabled BoxColliders of active objects, nearest first. */
using System;

namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            hitInfo = default;
            float best = maxDistance;
            bool hit = false;
            foreach (var c in Engine.comps)
            {
                if (!(c is BoxCollider box) || !box.enabled || !box.gameObject.activeInHierarchy) continue;
                // The ray in the box's own space: t stays the world distance, as the map is linear.
                Vector3 lo = box.center - box.size * 0.5f, hi = box.center + box.size * 0.5f;
                float[] o = V(box.transform.InversePoint(ray.origin)), d = V(box.transform.InverseDir(ray.direction, true)), l = V(lo), h = V(hi);
                float near = 0f, far = best;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < l[i] || o[i] > h[i]) far = -1f; continue; }
                    float t1 = (l[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near > far || hit && near >= best) continue;
                best = near;
                hit = true;
                hitInfo = new RaycastHit { collider = box };
            }
            return hit;
        }

        static float[] V(Vector3 v) => new[] { v.x, v.y, v.z };
    }
}
