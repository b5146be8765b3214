// Stand-in for RalviRel.Algae (renderer): one recorded draw call, for inspection instead of pixels.
using System.Collections.Generic;

namespace RalviRel.Algae.Graphics {
    public class DrawRecord {
        public CompiledMaterialPass Pass { get; set; }
        public IDictionary<string, object> Values { get; set; }
        public int IndexCount { get; set; }
        public Mesh Mesh { get; set; }
        public View View { get; set; }
    }
}
