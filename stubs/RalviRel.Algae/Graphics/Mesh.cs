// Stand-in for RalviRel.Algae (renderer): mesh buffers kept in memory; rendering records a draw.
using System;
using System.Collections.Generic;

namespace RalviRel.Algae.Graphics {
    public class Mesh : IDisposable {
        private readonly Renderer renderer;

        public Mesh(Renderer renderer) {
            this.renderer = renderer;
        }

        public Array Vertices { get; private set; }
        public uint[] Indices { get; private set; }
        public int IndexCount => Indices == null ? 0 : Indices.Length;
        public MaterialDefinition Definition { get; private set; }

        public void SetVertices<T>(T[] vertices) where T : struct {
            Vertices = (T[])vertices.Clone();
        }

        public void SetIndices(uint[] indices) {
            Indices = (uint[])indices.Clone();
        }

        public void MapElements(MaterialDefinition definition) {
            Definition = definition;
        }

        public void Render(MeshRenderMode mode, int count) {
            CompiledMaterialPass pass = renderer.Pass;
            if (pass == null) {
                throw new InvalidOperationException("Mesh.Render called with no material pass begun.");
            }
            renderer.Draws.Add(new DrawRecord {
                Pass = pass,
                Values = new Dictionary<string, object>(pass.Values),
                IndexCount = count,
                Mesh = this,
                View = renderer.View
            });
        }

        public virtual void Dispose() {
        }
    }
}
