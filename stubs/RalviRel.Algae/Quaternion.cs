// Stand-in for RalviRel.Algae (maths): rotation quaternion with real maths.
// A positive angle turns clockwise, looking from the axis's tip toward the origin, as the demo's callers use it:
// about +Y it takes +Z toward -X, about +X it takes +Y toward -Z, about +Z it takes +Y toward +X.
using System;

namespace RalviRel.Algae {
    public struct Quaternion {
        public float X, Y, Z, W;

        public static readonly Quaternion Identity = new Quaternion(0, 0, 0, 1);

        public Quaternion(float x, float y, float z, float w) {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public static Quaternion FromAxisAngle(Vector3 axis, float angle) {
            Vector3 n = Vector3.Normalize(axis);
            float s = (float)Math.Sin(-angle / 2);
            return new Quaternion(n.X * s, n.Y * s, n.Z * s, (float)Math.Cos(-angle / 2));
        }

        // Hamilton product: ToMatrix(a * b) == ToMatrix(a) * ToMatrix(b)
        public static Quaternion operator *(Quaternion a, Quaternion b) {
            return new Quaternion(
                a.W * b.X + a.X * b.W + a.Y * b.Z - a.Z * b.Y,
                a.W * b.Y - a.X * b.Z + a.Y * b.W + a.Z * b.X,
                a.W * b.Z + a.X * b.Y - a.Y * b.X + a.Z * b.W,
                a.W * b.W - a.X * b.X - a.Y * b.Y - a.Z * b.Z);
        }

        public static Matrix ToMatrix(Quaternion q) {
            float xx = q.X * q.X, yy = q.Y * q.Y, zz = q.Z * q.Z;
            float xy = q.X * q.Y, xz = q.X * q.Z, yz = q.Y * q.Z;
            float wx = q.W * q.X, wy = q.W * q.Y, wz = q.W * q.Z;
            return new Matrix(
                1 - 2 * (yy + zz), 2 * (xy - wz), 2 * (xz + wy), 0,
                2 * (xy + wz), 1 - 2 * (xx + zz), 2 * (yz - wx), 0,
                2 * (xz - wy), 2 * (yz + wx), 1 - 2 * (xx + yy), 0,
                0, 0, 0, 1);
        }
    }
}
