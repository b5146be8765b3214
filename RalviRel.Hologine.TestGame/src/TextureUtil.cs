/*
 * Writes a texture to an image file. It reads the pixels back as RGBA colours, scales each float
 * channel by 255, copies them into a System.Drawing Bitmap one pixel at a time and saves the
 * result under name. A non-null alpha replaces every pixel's alpha, for example 255 for fully
 * opaque.
 */
using RalviRel.Algae.Graphics;
using RalviRel.Algae;
using System.Drawing;

namespace RalviRel.Hologine
{
    internal static class TextureUtil
    {
        public static void SaveTexture(Texture2D texture, string name, int? alpha = null)
        {
            var buffer = new Algae.Color[texture.Width * texture.Height];
            texture.GetData(buffer, TextureFormat.RGBA, 0);

            using (var bitmap = new Bitmap(texture.Width, texture.Height))
            {
                for (int i = 0; i < bitmap.Width; i++)
                {
                    for (int j = 0; j < bitmap.Height; j++)
                    {
                        // The buffer is row-major: with width 4, pixel (1, 2) is index 2 × 4 + 1 =
                        // 9.
                        var r = (int)(buffer[(j * bitmap.Width) + i].Red * 255);
                        var b = (int)(buffer[(j * bitmap.Width) + i].Blue * 255);
                        var g = (int)(buffer[(j * bitmap.Width) + i].Green * 255);
                        var a = (int)(buffer[(j * bitmap.Width) + i].Alpha * 255);

                        if (alpha != null)
                        {
                            a = alpha.Value;
                        }

                        // FromArgb throws ArgumentException for any component outside 0–255,
                        // including an out-of-range alpha.
                        bitmap.SetPixel(i, j, System.Drawing.Color.FromArgb(a, r, g, b));
                    }
                }

                bitmap.Save(name);
            }
        }
    }
}
