// Stand-in for Unity's Matrix4x4: the affine transforms that Transform hands out, applied to points.
namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        // The matrix of an affine map, from the images of the origin and of the three unit axes.
        internal static Matrix4x4 Affine(Vector3 origin, Vector3 x, Vector3 y, Vector3 z)
        {
            Vector3 cx = x - origin, cy = y - origin, cz = z - origin;
            return new Matrix4x4
            {
                m00 = cx.x, m01 = cy.x, m02 = cz.x, m03 = origin.x,
                m10 = cx.y, m11 = cy.y, m12 = cz.y, m13 = origin.y,
                m20 = cx.z, m21 = cy.z, m22 = cz.z, m23 = origin.z,
                m33 = 1f
            };
        }

        public Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03,
                               m10 * p.x + m11 * p.y + m12 * p.z + m13,
                               m20 * p.x + m21 * p.y + m22 * p.z + m23);
        }
    }
}
