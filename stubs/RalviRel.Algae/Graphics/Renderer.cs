// Stand-in for RalviRel.Algae (renderer): no GPU; records draws and clears in-memory targets.
using System.Collections.Generic;

namespace RalviRel.Algae.Graphics {
    public class Renderer {
        public View View { get; private set; } = new View();
        public CompiledMaterialPass Pass { get; internal set; }
        public IList<DrawRecord> Draws { get; } = new List<DrawRecord>();

        public void BeginFrame() {
            Draws.Clear();
        }

        public void ApplyView(View view) {
            View = view;
        }

        public void ClearAttachment(Color color, int attachment = 0) {
            RenderTarget target = View?.RenderTarget;
            if (target != null) {
                target[attachment].Fill(color);
            }
        }

        public void ClearAttachmentDepth(float depth) {
            View?.RenderTarget?.Depth?.Fill(new Color(depth, depth, depth, 1));
        }
    }
}
