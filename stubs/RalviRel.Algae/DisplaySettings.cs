// Stand-in for RalviRel.Algae (platform): requested display mode.
namespace RalviRel.Algae {
    public struct DisplaySettings {
        public DisplaySettings(int width, int height, bool fullscreen, int samples, bool vSync) {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }
    }
}
