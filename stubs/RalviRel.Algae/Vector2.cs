// Stand-in for RalviRel.Algae (maths): two-component float vector.
namespace RalviRel.Algae {
    public struct Vector2 {
        public float X, Y;

        public static readonly Vector2 Zero = new Vector2(0, 0);

        public Vector2(float x, float y) {
            X = x;
            Y = y;
        }
    }
}
