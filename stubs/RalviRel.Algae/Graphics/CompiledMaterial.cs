// Stand-in for RalviRel.Algae (renderer): "compiled" material holding named passes, no shaders.
using System;
using System.Collections.Generic;

namespace RalviRel.Algae.Graphics {
    public class CompiledMaterial : IDisposable {
        private readonly List<CompiledMaterialPass> passes = new List<CompiledMaterialPass>();

        public CompiledMaterial(Renderer renderer, MaterialDefinition definition, IEnumerable<string> passNames) {
            Renderer = renderer;
            Definition = definition;
            foreach (string name in passNames) {
                passes.Add(new CompiledMaterialPass(this, name));
            }
        }

        internal Renderer Renderer { get; }
        public MaterialDefinition Definition { get; }
        public CompiledMaterialPass this[int index] => passes[index];
        public int PassCount => passes.Count;

        public void Use() {
        }

        public void Dispose() {
        }
    }
}
