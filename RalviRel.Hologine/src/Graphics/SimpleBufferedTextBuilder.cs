using System.Collections.Generic;
using RalviRel.Algae;

namespace RalviRel.Hologine.Graphics {
    /// <summary>
    /// Lays text out on one line from the origin, in pixels with y up: a quad per glyph, each
    /// placed by the advance of the glyphs before it. Characters without a glyph are skipped.
    /// </summary>
    public class SimpleBufferedTextBuilder {
        List<TextVertex> vertices = new List<TextVertex>();
        List<uint> indices = new List<uint>();
        float penX;

        public void Reset() {
            vertices.Clear();
            indices.Clear();
            penX = 0;
        }

        public void Prepare(BufferedText text) {
            Reset();
        }

        public void BufferText(BufferedText text, string value) {
            var texture = text.Font.Texture;
            foreach (char c in value) {
                var glyph = text.Font[c];
                if (glyph == null) {
                    continue;
                }

                float left = penX + glyph.OffsetX;
                float bottom = glyph.OffsetY;
                float right = left + glyph.Width;
                float top = bottom + glyph.Height;

                // Atlas rows run from the top of the glyph down.
                float u0 = (float)glyph.X / texture.Width;
                float v0 = (float)glyph.Y / texture.Height;
                float u1 = (float)(glyph.X + glyph.Width) / texture.Width;
                float v1 = (float)(glyph.Y + glyph.Height) / texture.Height;

                uint first = (uint)vertices.Count;
                vertices.Add(new TextVertex(new Vector3(left, bottom, 0), new Vector2(u0, v1)));
                vertices.Add(new TextVertex(new Vector3(right, bottom, 0), new Vector2(u1, v1)));
                vertices.Add(new TextVertex(new Vector3(right, top, 0), new Vector2(u1, v0)));
                vertices.Add(new TextVertex(new Vector3(left, top, 0), new Vector2(u0, v0)));

                indices.Add(first);
                indices.Add(first + 1);
                indices.Add(first + 2);
                indices.Add(first);
                indices.Add(first + 2);
                indices.Add(first + 3);

                penX += glyph.Advance;
            }
        }

        public void Finish(BufferedText text) {
            text.Mesh.SetVertices(vertices.ToArray());
            text.Mesh.SetIndices(indices.ToArray());
        }
    }
}
