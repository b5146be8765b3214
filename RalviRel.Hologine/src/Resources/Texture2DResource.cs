/*
 * Parses the XML, then creates the texture, fills it and stores it as Value.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RalviRel.Algae;
using RalviRel.Algae.Graphics;

namespace RalviRel.Hologine.Resources {
    /// <summary>
    /// Reads &lt;texture width="" height="" color="r g b [a]"/&gt;: an RGBA texture filled with
    /// one colour, white if none is given.
    /// </summary>
    public class Texture2DResource : Resource<Texture2D> {
        public Texture2DResource(ResourceHandle handle, ResourceManager manager) : base(handle, manager) {
        }

        public override void Load(Stream stream, string arg) {
            XElement root = XDocument.Load(stream).Root;
            // A missing width or height attribute makes the int cast throw.
            int width = (int) root.Attribute("width");
            int height = (int) root.Attribute("height");
            float[] c = ((string) root.Attribute("color") ?? "1 1 1 1")
                .Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture))
                .ToArray();
            // Three numbers use the three-channel constructor and four or more use the first four.
            // Fewer than three numbers throw.
            Color color = c.Length == 3 ? new Color(c[0], c[1], c[2]) : new Color(c[0], c[1], c[2], c[3]);

            var texture = new Texture2D(Renderer, width, height, TextureFormat.RGBA);
            // One Color entry per pixel, width × height in all.
            texture.SetData(Enumerable.Repeat(color, width*height).ToArray(), TextureFormat.RGBA, 0);
            Value = texture;
        }
    }
}
