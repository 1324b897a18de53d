// Stand-in for Unity: UnityEngine.Matrix4x4, only the translate-rotate-scale matrix the scripts hand to materials.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        /// <summary>Translation * rotation * scale.</summary>
        public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            Vector3 c0 = rotation * new Vector3(scale.x, 0f, 0f);
            Vector3 c1 = rotation * new Vector3(0f, scale.y, 0f);
            Vector3 c2 = rotation * new Vector3(0f, 0f, scale.z);
            Matrix4x4 m = new Matrix4x4();
            m.m00 = c0.x; m.m01 = c1.x; m.m02 = c2.x; m.m03 = position.x;
            m.m10 = c0.y; m.m11 = c1.y; m.m12 = c2.y; m.m13 = position.y;
            m.m20 = c0.z; m.m21 = c1.z; m.m22 = c2.z; m.m23 = position.z;
            m.m33 = 1f;
            return m;
        }
    }
}
