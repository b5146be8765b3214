/*
 * Loads the bundled debug TrueType font from the test's content folder into a Font atlas bound to
 * a Renderer. The tests then check that glyphs are baked, that the atlas saves to PNG with the
 * right alpha, that text is laid out by advance, and that the character range is honoured. Each
 * test loads its own font at its own atlas size.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using RalviRel.Algae.Graphics;
using RalviRel.Hologine.Graphics;
using Xunit;
using Font = RalviRel.Hologine.Graphics.Font;

namespace RalviRel.Hologine.Tests
{
    public class FontTests
    {
        /// <summary>
        /// The atlas is square, texSize on each side. The range start..end includes end, as the
        /// last test shows. The stream is closed right after LoadFont, so the font must not need it
        /// afterwards.
        /// </summary>
        private static Font LoadFont(int texSize, int size, char start = ' ', char end = '~')
        {
            var font = new Font(new Renderer(), texSize, texSize);
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "content", "debug", "font.ttf");
            using (var stream = File.OpenRead(path))
            {
                font.LoadFont(stream, size, start, end);
            }
            return font;
        }

        [Fact]
        public void LoadFontBakesEveryGlyphIntoTheAtlas()
        {
            var font = LoadFont(512, 48);
            for (char c = ' '; c <= '~'; c++)
            {
                Assert.True(font[c].Advance > 0, "advance of " + c);
            }

            // Reads the atlas in Alpha format, one byte per texel. At least one non-zero byte
            // shows ink was baked.
            var texels = new byte[512 * 512];
            font.Texture.GetData(texels, TextureFormat.Alpha, 0);
            Assert.Contains(texels, t => t > 0);
        }

        [Fact]
        public void SaveTextureWritesTheAtlasAlpha()
        {
            var font = LoadFont(128, 16);
            var texels = new Algae.Color[128 * 128];
            font.Texture.GetData(texels, TextureFormat.RGBA, 0);
            // Finds the first texel that is more than half covered. The test relies on the atlas
            // having such a texel.
            int ink = Array.FindIndex(texels, t => t.Alpha > 0.5f);
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            try
            {
                TextureUtil.SaveTexture(font.Texture, file);
                using (var bitmap = new Bitmap(file))
                {
                    // The saved alpha must be the atlas alpha times 255, truncated. Texels run row
                    // by row, so index 300 is pixel (44, 2).
                    Assert.Equal((int)(texels[ink].Alpha * 255), bitmap.GetPixel(ink % 128, ink / 128).A);
                }

                // With a third argument of 100, every pixel's alpha must be 100, whatever the
                // atlas holds.
                TextureUtil.SaveTexture(font.Texture, file, 100);
                using (var bitmap = new Bitmap(file))
                {
                    for (int x = 0; x < 128; x++)
                        for (int y = 0; y < 128; y++)
                            Assert.Equal(100, bitmap.GetPixel(x, y).A);
                }
            }
            finally
            {
                // Runs even when an assert fails, so the temporary PNG never remains.
                File.Delete(file);
            }
        }

        [Fact]
        public void TextBuilderLaysQuadsOutByAdvance()
        {
            var font = LoadFont(512, 48);
            var text = new BufferedText(font);
            var builder = new SimpleBufferedTextBuilder();
            // The builder is used in this order: Reset, Prepare, BufferText, Finish.
            builder.Reset();
            builder.Prepare(text);
            builder.BufferText(text, "AB");
            builder.Finish(text);

            var vertices = (TextVertex[])text.Mesh.Vertices;
            // Two glyphs give 8 vertices and 12 indices, so each glyph takes 4 vertices and 6
            // indices. Vertex 4 is therefore the first of B's quad.
            Assert.Equal(8, vertices.Length);
            Assert.Equal(12, text.Mesh.IndexCount);
            // Subtracting each glyph's OffsetX recovers its pen position. The gap between the two
            // must equal A's advance.
            float penA = vertices[0].Position.X - font['A'].OffsetX;
            float penB = vertices[4].Position.X - font['B'].OffsetX;
            Assert.Equal(font['A'].Advance, penB - penA, 3);
        }

        [Fact]
        public void LoadFontLoadsTheEndAndLeavesOutCharactersOutsideTheRange()
        {
            var font = LoadFont(128, 16, 'A', 'D');
            // D, the end of the range, is loaded. E and lowercase a lie outside it and give null.
            Assert.NotNull(font['D']);
            Assert.Null(font['E']);
            Assert.Null(font['a']);
        }
    }
}
