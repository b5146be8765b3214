// Stand-in for RalviRel.Algae (platform): requested display mode.
namespace RalviRel.Algae {
    public struct DisplaySettings {
        public DisplaySettings(int width, int height, bool fullscreen, int samples, bool vSync) {
            Width = width;
            Height = height;
            Fullscreen = fullscreen;
            Samples = samples;
            VSync = vSync;
        }

        public int Width { get; }
        public int Height { get; }
        public bool Fullscreen { get; }
        public int Samples { get; }
        public bool VSync { get; }
    }
}
