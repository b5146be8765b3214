// Stand-in for RalviRel.Algae (maths): view frustum from projection*view, real plane tests.
namespace RalviRel.Algae {
    public class Frustum {
        // Six planes (a, b, c, d); a point p is in front when a*x + b*y + c*z + d >= 0.
        private readonly float[][] planes = new float[6][];

        public Frustum(Matrix projectionView) {
            Matrix m = projectionView;
            float[] r1 = { m.M11, m.M12, m.M13, m.M14 };
            float[] r2 = { m.M21, m.M22, m.M23, m.M24 };
            float[] r3 = { m.M31, m.M32, m.M33, m.M34 };
            float[] r4 = { m.M41, m.M42, m.M43, m.M44 };
            planes[0] = Combine(r4, r1, 1);   // left
            planes[1] = Combine(r4, r1, -1);  // right
            planes[2] = Combine(r4, r2, 1);   // bottom
            planes[3] = Combine(r4, r2, -1);  // top
            planes[4] = Combine(r4, r3, 1);   // near
            planes[5] = Combine(r4, r3, -1);  // far
        }

        private static float[] Combine(float[] a, float[] b, float sign) {
            return new[] { a[0] + sign * b[0], a[1] + sign * b[1], a[2] + sign * b[2], a[3] + sign * b[3] };
        }

        public FrustumResult TestBoundingBox(BoundingBox box) {
            bool intersecting = false;
            foreach (float[] p in planes) {
                // Corner furthest along the plane normal, and the one furthest against it.
                float far = p[3], near = p[3];
                far += p[0] * (p[0] >= 0 ? box.Max.X : box.Min.X);
                far += p[1] * (p[1] >= 0 ? box.Max.Y : box.Min.Y);
                far += p[2] * (p[2] >= 0 ? box.Max.Z : box.Min.Z);
                near += p[0] * (p[0] >= 0 ? box.Min.X : box.Max.X);
                near += p[1] * (p[1] >= 0 ? box.Min.Y : box.Max.Y);
                near += p[2] * (p[2] >= 0 ? box.Min.Z : box.Max.Z);
                if (far < 0) {
                    return FrustumResult.Outside;
                }
                if (near < 0) {
                    intersecting = true;
                }
            }
            return intersecting ? FrustumResult.Intersecting : FrustumResult.Inside;
        }
    }
}
