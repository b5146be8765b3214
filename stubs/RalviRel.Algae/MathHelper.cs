// Stand-in for RalviRel.Algae (maths): float constants and small helpers.
namespace RalviRel.Algae {
    public static class MathHelper {
        public const float Pi = 3.14159265358979f;
        public const float PiOver2 = Pi / 2;
        public const float PiOver4 = Pi / 4;
        public const float TwoPi = Pi * 2;

        public static float Lerp(float a, float b, float t) {
            return a + (b - a) * t;
        }

        public static float Clamp(float v, float min, float max) {
            return v < min ? min : (v > max ? max : v);
        }
    }
}
