namespace RalviRel.Hologine.Graphics {
    /// <summary>
    /// One character baked into a font's atlas. X, Y, Width and Height are its rectangle in the
    /// atlas, in texels from the top-left; OffsetX and OffsetY place the bitmap's bottom-left
    /// corner relative to the pen, y up, with the pen on the bottom of the line (the font's
    /// descent), so a line laid out at y = 0 sits wholly above it.
    /// </summary>
    public class FontGlyph {
        public int X { get; private set; }
        public int Y { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int OffsetX { get; private set; }
        public int OffsetY { get; private set; }
        public float Advance { get; private set; }

        public FontGlyph(int x, int y, int width, int height, int offsetX, int offsetY, float advance) {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            OffsetX = offsetX;
            OffsetY = offsetY;
            Advance = advance;
        }
    }
}
