using RalviRel.Algae;
using RalviRel.Algae.Graphics;

namespace RalviRel.Hologine.Graphics {
    public struct TextVertex {
        public Vector3 Position;
        public Vector2 Texture;

        public TextVertex(Vector3 position, Vector2 texture) {
            Position = position;
            Texture = texture;
        }
    }

    /// <summary>
    /// A text laid out into a mesh of glyph quads by a text builder.
    /// </summary>
    public class BufferedText {
        public Font Font { get; private set; }
        public Mesh Mesh { get; private set; }

        public BufferedText(Font font) {
            Font = font;
            Mesh = new Mesh(font.Renderer);
        }
    }
}
