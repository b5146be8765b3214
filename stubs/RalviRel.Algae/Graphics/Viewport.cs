// Stand-in for RalviRel.Algae (renderer): viewport rectangle in pixels.
namespace RalviRel.Algae.Graphics {
    public struct Viewport {
        public Viewport(int x, int y, int width, int height) {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int X { get; }
        public int Y { get; }
        public int Width { get; }
        public int Height { get; }
    }
}
