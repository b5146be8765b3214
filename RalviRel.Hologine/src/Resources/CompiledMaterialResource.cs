using System.IO;
using System.Linq;
using System.Xml.Linq;
using RalviRel.Algae.Graphics;

namespace RalviRel.Hologine.Resources {
    /// <summary>
    /// Reads &lt;material&gt; with an &lt;input name=""/&gt; for each vertex input and a
    /// &lt;pass name=""/&gt; for each pass, in order. There is no shader code: the renderer compiles none.
    /// </summary>
    public class CompiledMaterialResource : Resource<CompiledMaterial> {
        public CompiledMaterialResource(ResourceHandle handle, ResourceManager manager) : base(handle, manager) {
        }

        public override void Load(Stream stream, string arg) {
            XElement root = XDocument.Load(stream).Root;

            var inputs = root.Elements("input").Select(e => (string) e.Attribute("name")).ToList();
            var passes = root.Elements("pass").Select(e => (string) e.Attribute("name")).ToList();
            Value = new CompiledMaterial(Renderer, new MaterialDefinition(inputs), passes);
        }
    }
}
