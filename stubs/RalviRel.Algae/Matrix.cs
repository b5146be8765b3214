// Stand-in for the RalviRel.Algae maths library: real column-vector matrix maths.
using System;

namespace RalviRel.Algae {
    public struct Matrix {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public static readonly Matrix Identity = new Matrix(
            1, 0, 0, 0,
            0, 1, 0, 0,
            0, 0, 1, 0,
            0, 0, 0, 1);

        public Matrix(float m11, float m12, float m13, float m14,
                      float m21, float m22, float m23, float m24,
                      float m31, float m32, float m33, float m34,
                      float m41, float m42, float m43, float m44) {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14;
            M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34;
            M41 = m41; M42 = m42; M43 = m43; M44 = m44;
        }

        public static Matrix Transpose(Matrix m) {
            return new Matrix(
                m.M11, m.M21, m.M31, m.M41,
                m.M12, m.M22, m.M32, m.M42,
                m.M13, m.M23, m.M33, m.M43,
                m.M14, m.M24, m.M34, m.M44);
        }

        // General inverse by cofactors (adjugate over determinant).
        public static Matrix Invert(Matrix m) {
            float s0 = m.M11 * m.M22 - m.M21 * m.M12;
            float s1 = m.M11 * m.M23 - m.M21 * m.M13;
            float s2 = m.M11 * m.M24 - m.M21 * m.M14;
            float s3 = m.M12 * m.M23 - m.M22 * m.M13;
            float s4 = m.M12 * m.M24 - m.M22 * m.M14;
            float s5 = m.M13 * m.M24 - m.M23 * m.M14;

            float c5 = m.M33 * m.M44 - m.M43 * m.M34;
            float c4 = m.M32 * m.M44 - m.M42 * m.M34;
            float c3 = m.M32 * m.M43 - m.M42 * m.M33;
            float c2 = m.M31 * m.M44 - m.M41 * m.M34;
            float c1 = m.M31 * m.M43 - m.M41 * m.M33;
            float c0 = m.M31 * m.M42 - m.M41 * m.M32;

            float det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
            float inv = 1f / det;

            return new Matrix(
                ( m.M22 * c5 - m.M23 * c4 + m.M24 * c3) * inv,
                (-m.M12 * c5 + m.M13 * c4 - m.M14 * c3) * inv,
                ( m.M42 * s5 - m.M43 * s4 + m.M44 * s3) * inv,
                (-m.M32 * s5 + m.M33 * s4 - m.M34 * s3) * inv,

                (-m.M21 * c5 + m.M23 * c2 - m.M24 * c1) * inv,
                ( m.M11 * c5 - m.M13 * c2 + m.M14 * c1) * inv,
                (-m.M41 * s5 + m.M43 * s2 - m.M44 * s1) * inv,
                ( m.M31 * s5 - m.M33 * s2 + m.M34 * s1) * inv,

                ( m.M21 * c4 - m.M22 * c2 + m.M24 * c0) * inv,
                (-m.M11 * c4 + m.M12 * c2 - m.M14 * c0) * inv,
                ( m.M41 * s4 - m.M42 * s2 + m.M44 * s0) * inv,
                (-m.M31 * s4 + m.M32 * s2 - m.M34 * s0) * inv,

                (-m.M21 * c3 + m.M22 * c1 - m.M23 * c0) * inv,
                ( m.M11 * c3 - m.M12 * c1 + m.M13 * c0) * inv,
                (-m.M41 * s3 + m.M42 * s1 - m.M43 * s0) * inv,
                ( m.M31 * s3 - m.M32 * s1 + m.M33 * s0) * inv);
        }

        public static Matrix Translation(Vector3 v) {
            return new Matrix(
                1, 0, 0, v.X,
                0, 1, 0, v.Y,
                0, 0, 1, v.Z,
                0, 0, 0, 1);
        }

        public static Matrix LookAt(Vector3 eye, Vector3 target, Vector3 up) {
            Vector3 f = Vector3.Normalize(target - eye);
            Vector3 s = Vector3.Normalize(Vector3.Cross(f, up));
            Vector3 u = Vector3.Cross(s, f);
            return new Matrix(
                s.X, s.Y, s.Z, -Vector3.Dot(s, eye),
                u.X, u.Y, u.Z, -Vector3.Dot(u, eye),
                -f.X, -f.Y, -f.Z, Vector3.Dot(f, eye),
                0, 0, 0, 1);
        }

        public static Matrix Perspective(float fovY, float aspect, float near, float far) {
            float f = 1f / (float)Math.Tan(fovY / 2);
            return new Matrix(
                f / aspect, 0, 0, 0,
                0, f, 0, 0,
                0, 0, (far + near) / (near - far), 2 * far * near / (near - far),
                0, 0, -1, 0);
        }

        public static Matrix Orthographic(float left, float right, float bottom, float top, float near, float far) {
            return new Matrix(
                2 / (right - left), 0, 0, -(right + left) / (right - left),
                0, 2 / (top - bottom), 0, -(top + bottom) / (top - bottom),
                0, 0, -2 / (far - near), -(far + near) / (far - near),
                0, 0, 0, 1);
        }

        public static Matrix operator *(Matrix a, Matrix b) {
            return new Matrix(
                a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41,
                a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42,
                a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43,
                a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44,

                a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41,
                a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42,
                a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43,
                a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44,

                a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41,
                a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42,
                a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43,
                a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44,

                a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41,
                a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42,
                a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43,
                a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44);
        }
    }
}
