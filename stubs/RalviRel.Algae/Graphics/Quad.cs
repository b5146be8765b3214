// Stand-in for RalviRel.Algae (renderer): full-screen quad mesh.
namespace RalviRel.Algae.Graphics {
    public class Quad : Mesh {
        public Quad(Renderer renderer) : base(renderer) {
            SetVertices(new[] {
                new Vector3(-1, -1, 0),
                new Vector3(1, -1, 0),
                new Vector3(1, 1, 0),
                new Vector3(-1, 1, 0)
            });
            SetIndices(new uint[] { 0, 1, 2, 0, 2, 3 });
        }

        public void Render() {
            Render(MeshRenderMode.Triangles, IndexCount);
        }
    }
}
