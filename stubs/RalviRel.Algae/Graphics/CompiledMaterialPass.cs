// Stand-in for RalviRel.Algae (renderer): material pass that records the values set on it.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RalviRel.Algae.Graphics {
    public class CompiledMaterialPass {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal CompiledMaterialPass(CompiledMaterial material, string name) {
            Material = material;
            Name = name;
            Values = new ReadOnlyDictionary<string, object>(values);
        }

        public string Name { get; }
        public CompiledMaterial Material { get; }
        public IDictionary<string, object> Values { get; }

        public void Begin() {
            values.Clear();
            Material.Renderer.Pass = this;
        }

        public void End() {
            if (Material.Renderer.Pass == this) {
                Material.Renderer.Pass = null;
            }
        }

        public void SetValue(string name, float v) {
            values[name] = v;
        }

        public void SetValue(string name, Vector3 v) {
            values[name] = v;
        }

        public void SetValue(string name, Matrix v) {
            values[name] = v;
        }

        public void SetValue(string name, Texture2D v) {
            values[name] = v;
        }
    }
}
