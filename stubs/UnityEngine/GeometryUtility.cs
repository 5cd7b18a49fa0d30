// Stand-in for Unity's GeometryUtility (UnityEngine): frustum planes and the plane/box test.
namespace UnityEngine
{
    public static partial class GeometryUtility
    {
        // CalculateFrustumPlanes(Camera) lives with Camera, in another part of this partial class.

        // Left, right, bottom, top, near, far; normals face into the frustum.
        public static Plane[] CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix)
        {
            Matrix4x4 m = worldToProjectionMatrix;
            return new Plane[]
            {
                Make(m.m30 + m.m00, m.m31 + m.m01, m.m32 + m.m02, m.m33 + m.m03),
                Make(m.m30 - m.m00, m.m31 - m.m01, m.m32 - m.m02, m.m33 - m.m03),
                Make(m.m30 + m.m10, m.m31 + m.m11, m.m32 + m.m12, m.m33 + m.m13),
                Make(m.m30 - m.m10, m.m31 - m.m11, m.m32 - m.m12, m.m33 - m.m13),
                Make(m.m30 + m.m20, m.m31 + m.m21, m.m32 + m.m22, m.m33 + m.m23),
                Make(m.m30 - m.m20, m.m31 - m.m21, m.m32 - m.m22, m.m33 - m.m23),
            };
        }

        private static Plane Make(float a, float b, float c, float d)
        {
            Vector3 n = new Vector3(a, b, c);
            float length = n.magnitude;
            return new Plane(n, length > 0f ? d / length : d);
        }

        // True when the box is inside all planes or crosses any of them.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 c = bounds.center, e = bounds.extents;
            foreach (Plane p in planes)
            {
                Vector3 n = p.normal;
                float reach = e.x * System.MathF.Abs(n.x) + e.y * System.MathF.Abs(n.y) + e.z * System.MathF.Abs(n.z);
                if (p.GetDistanceToPoint(c) + reach < 0f) { return false; }
            }
            return true;
        }
    }
}
