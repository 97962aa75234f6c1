/* Stands in for Unity's Matrix4x4: a 4x4 transform for column vectors (M * v), kept in a System.Numerics matrix. */
using N = System.Numerics.Matrix4x4;
using NV3 = System.Numerics.Vector3;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        // System.Numerics uses row vectors (v * M), so n is the transpose of this matrix.
        N n;
        Matrix4x4(N n) { this.n = n; }

        public static Matrix4x4 identity => new Matrix4x4(N.Identity);

        /// <summary>Translation * rotation * scale: scales first, then rotates, then moves.</summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4(
            N.CreateScale(s.x, s.y, s.z) * N.CreateFromQuaternion(new System.Numerics.Quaternion(q.x, q.y, q.z, q.w))
            * N.CreateTranslation(pos.x, pos.y, pos.z));

        /// <summary>The inverse; a zero matrix when there is none (as Unity).</summary>
        public Matrix4x4 inverse => N.Invert(n, out N i) ? new Matrix4x4(i) : default;

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new Matrix4x4(b.n * a.n);

        public Vector3 MultiplyPoint(Vector3 p)
        {
            var v = System.Numerics.Vector4.Transform(new NV3(p.x, p.y, p.z), n);
            return new Vector3(v.X / v.W, v.Y / v.W, v.Z / v.W);
        }
        public Vector3 MultiplyPoint3x4(Vector3 p) => V(NV3.Transform(new NV3(p.x, p.y, p.z), n));
        public Vector3 MultiplyVector(Vector3 d) => V(NV3.TransformNormal(new NV3(d.x, d.y, d.z), n));

        static Vector3 V(NV3 v) => new Vector3(v.X, v.Y, v.Z);
    }
}
