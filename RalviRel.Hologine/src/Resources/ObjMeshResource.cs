using System.IO;
using RalviRel.Algae.Graphics;

namespace RalviRel.Hologine.Resources {
    /// <summary>
    /// A mesh read from OBJ text. The arg names the group to take, null the faces before any "g"
    /// line; a group that is not there leaves the resource invalid.
    /// </summary>
    public class ObjMeshResource : Resource<Mesh> {
        public ObjMeshResource(ResourceHandle handle, ResourceManager manager) : base(handle, manager) {
        }

        public override void Load(Stream stream, string arg) {
            var parser = new ObjParser();
            // The stream belongs to the caller, so the reader is left open.
            var reader = new StreamReader(stream);
            string line;
            while ((line = reader.ReadLine()) != null) {
                parser.Parse(line.Trim());
            }

            ObjMesh obj = parser.Finish(arg);
            if (!obj.IsValid) {
                Value = null;
                return;
            }

            var mesh = new Mesh(Renderer);
            mesh.SetVertices(obj.Vertices);
            mesh.SetIndices(obj.Indices);
            Value = mesh;
        }
    }
}
