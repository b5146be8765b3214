// Stand-in for RalviRel.Algae (renderer): render state and target for a set of draws.
namespace RalviRel.Algae.Graphics {
    public class View {
        public bool CullEnabled { get; set; }
        public bool DepthEnabled { get; set; }
        public bool StencilEnabled { get; set; }
        public RenderTarget RenderTarget { get; set; }
        public Viewport Viewport { get; set; }
    }
}
