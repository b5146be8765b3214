/*
 * A pen position and a row height carry over from one BuildGlyph call to the next, so the packing
 * depends on the order in which glyphs are built. The atlas array has the texture's size, and
 * Finish uploads all of it, including parts not yet filled. The font info serves every glyph until
 * Dispose frees it.
 */
using System;
using System.IO;
using RalviRel.Algae.Graphics;
using StbTrueTypeSharp;

namespace RalviRel.Hologine.Graphics {
    /// <summary>
    /// Rasterises glyphs of a TrueType font and packs them in rows into a byte atlas that Finish
    /// writes to an Alpha texture.
    /// </summary>
    public class FontBuilder : IDisposable {
        /// <summary>
        /// Empty pixels kept between glyphs and between a glyph and the atlas edge.
        /// </summary>
        const int Padding = 1;

        StbTrueType.stbtt_fontinfo info;
        float scale;
        int baseline;
        int width;
        int height;
        byte[] atlas;

        int penX = Padding;
        int penY = Padding;
        int rowHeight;

        public FontBuilder(Stream ttf, int size, int texW, int texH) {
            var memory = new MemoryStream();
            // The whole stream is copied because CreateFont takes a byte array; the stream is read
            // to its end but not closed.
            ttf.CopyTo(memory);

            info = StbTrueType.CreateFont(memory.ToArray(), 0);

            width = texW;
            height = texH;
            atlas = new byte[texW * texH];
            scale = StbTrueType.stbtt_ScaleForPixelHeight(info, size);

            int ascent, descent, lineGap;
            unsafe {
                StbTrueType.stbtt_GetFontVMetrics(info, &ascent, &descent, &lineGap);
            }
            // stb gives descent as a negative value in font units, so this is the pixel depth
            // below the baseline. For example, descent -200 at scale 0.05 gives 10.
            baseline = (int)Math.Round(-descent * scale);
        }

        public FontGlyph BuildGlyph(char c) {
            int glyph = StbTrueType.stbtt_FindGlyphIndex(info, c);
            int advance, bearing, x0, y0, x1, y1;
            unsafe {
                StbTrueType.stbtt_GetGlyphHMetrics(info, glyph, &advance, &bearing);
                StbTrueType.stbtt_GetGlyphBitmapBox(info, glyph, scale, scale, &x0, &y0, &x1, &y1);
            }

            int w = x1 - x0;
            int h = y1 - y0;
            int x = 0, y = 0;

            // A glyph with an empty box, such as a space, takes no atlas space and reports
            // position and size 0, but it still carries its advance.
            if (w > 0 && h > 0) {
                // Wraps to a new row. For example, with width 256, penX 250 and w 10, the test
                // gives 261 > 256, so penX goes back to 1 and penY moves down by the row's tallest
                // glyph plus 1.
                if (penX + w + Padding > width) {
                    penX = Padding;
                    penY += rowHeight + Padding;
                    rowHeight = 0;
                }
                // Checked again after wrapping: a glyph wider than a row, or one reaching past the
                // bottom, throws.
                if (penX + w + Padding > width || penY + h + Padding > height) {
                    throw new InvalidOperationException("The font atlas is too small for '" + c + "'.");
                }

                x = penX;
                y = penY;
                unsafe {
                    fixed (byte* pixels = atlas) {
                        // The bitmap is written straight into the atlas at row y, column x, using
                        // the atlas width as the row stride.
                        StbTrueType.stbtt_MakeGlyphBitmap(info, pixels + y * width + x, w, h, width, scale, scale, glyph);
                    }
                }

                penX += w + Padding;
                // The row height is the tallest glyph placed in the row so far.
                rowHeight = Math.Max(rowHeight, h);
            }

            // stb's box is y down from the baseline; the glyph keeps y up from the line's bottom.
            return new FontGlyph(x, y, w, h, x0, baseline - y1, advance * scale);
        }

        public void Finish(Texture2D texture) {
            texture.SetData(atlas, TextureFormat.Alpha, 0);
        }

        public void Dispose() {
            // Setting info to null makes a second Dispose do nothing.
            if (info != null) {
                info.Dispose();
                info = null;
            }
        }
    }
}
