// Stand-in for Unity: UnityEngine.Matrix4x4, the translate-rotate-scale matrix the scripts hand to materials.
// Material.SetMatrix keeps nothing, so the matrix holds no values.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            return new Matrix4x4();
        }
    }
}
