// Stand-in for RalviRel.Algae (maths): RGBA colour with float channels in 0..1.
namespace RalviRel.Algae {
    public struct Color {
        private readonly float red, green, blue, alpha;

        public static readonly Color White = new Color(1, 1, 1);
        public static readonly Color Black = new Color(0, 0, 0);

        public Color(float r, float g, float b) : this(r, g, b, 1) {
        }

        public Color(float r, float g, float b, float a) {
            red = r;
            green = g;
            blue = b;
            alpha = a;
        }

        public float Red => red;
        public float Green => green;
        public float Blue => blue;
        public float Alpha => alpha;

        public Vector3 ToVector3() {
            return new Vector3(red, green, blue);
        }
    }
}
