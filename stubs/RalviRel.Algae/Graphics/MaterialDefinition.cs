// Stand-in for RalviRel.Algae (renderer): material description, here just the vertex inputs it reads.
using System.Collections.Generic;

namespace RalviRel.Algae.Graphics {
    public class MaterialDefinition {
        public MaterialDefinition(IEnumerable<string> inputs) {
            Inputs = new List<string>(inputs);
        }

        public IList<string> Inputs { get; }
    }
}
