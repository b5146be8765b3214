// Stand-in for RalviRel.Algae (renderer): off-screen target made of in-memory textures.
using System;

namespace RalviRel.Algae.Graphics {
    public class RenderTarget : IDisposable {
        private readonly Texture2D[] textures;

        public RenderTarget(Renderer renderer, int width, int height, DepthAttachmentFormat depth, params TextureFormat[] formats) {
            Width = width;
            Height = height;
            textures = new Texture2D[formats.Length];
            for (int i = 0; i < formats.Length; i++) {
                textures[i] = new Texture2D(renderer, width, height, formats[i]);
            }
            if (depth != DepthAttachmentFormat.None) {
                Depth = new Texture2D(renderer, width, height, TextureFormat.Depth16);
            }
        }

        public Texture2D this[int index] => textures[index];
        public Texture2D Depth { get; }
        public int Width { get; }
        public int Height { get; }

        public void Dispose() {
            foreach (Texture2D t in textures) {
                t.Dispose();
            }
            Depth?.Dispose();
        }
    }
}
