/* Stands in for Unity's Matrix4x4: only the identity, which GUI.matrix holds; nothing is drawn with it. */
namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m11, m22, m33;

        public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };
    }
}
