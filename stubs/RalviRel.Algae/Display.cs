// Stand-in for RalviRel.Algae (platform): window/display with no real window behind it.
namespace RalviRel.Algae {
    public class Display {
        public DisplaySettings Settings { get; set; }
        public int Width => Settings.Width;
        public int Height => Settings.Height;
    }
}
