// Stand-in for RalviRel.Algae (renderer): texture kept in memory as RGBA float texels.
using System;

namespace RalviRel.Algae.Graphics {
    public class Texture2D : IDisposable {
        private readonly Color[] texels;

        public Texture2D(Renderer renderer, int width, int height, TextureFormat format) {
            Width = width;
            Height = height;
            texels = new Color[width * height];
        }

        public int Width { get; }
        public int Height { get; }
        public TextureRepeatMode Repeat { get; set; }
        public TextureDepthMode DepthMode { get; set; }

        public void SetData<T>(T[] data, TextureFormat format, int level) where T : struct {
            CheckLevel(level);
            int n = Math.Min(data.Length, texels.Length);
            if (typeof(T) == typeof(byte) && format == TextureFormat.Alpha) {
                var bytes = (byte[])(object)data;
                for (int i = 0; i < n; i++) {
                    float v = bytes[i] / 255f;
                    texels[i] = new Color(v, v, v, v);
                }
            } else if (typeof(T) == typeof(float) && format == TextureFormat.Depth16) {
                var depths = (float[])(object)data;
                for (int i = 0; i < n; i++) {
                    float d = depths[i];
                    texels[i] = new Color(d, d, d, 1);
                }
            } else if (typeof(T) == typeof(Color) && IsColorFormat(format)) {
                Array.Copy((Color[])(object)data, texels, n);
            } else {
                throw Unsupported(typeof(T), format);
            }
        }

        public void GetData<T>(T[] data, TextureFormat format, int level) where T : struct {
            CheckLevel(level);
            int n = Math.Min(data.Length, texels.Length);
            if (typeof(T) == typeof(byte) && format == TextureFormat.Alpha) {
                var bytes = (byte[])(object)data;
                for (int i = 0; i < n; i++) {
                    bytes[i] = (byte)(texels[i].Alpha * 255 + 0.5f);
                }
            } else if (typeof(T) == typeof(float) && format == TextureFormat.Depth16) {
                var depths = (float[])(object)data;
                for (int i = 0; i < n; i++) {
                    depths[i] = texels[i].Red;
                }
            } else if (typeof(T) == typeof(Color) && IsColorFormat(format)) {
                Array.Copy(texels, (Color[])(object)data, n);
            } else {
                throw Unsupported(typeof(T), format);
            }
        }

        internal void Fill(Color c) {
            for (int i = 0; i < texels.Length; i++) {
                texels[i] = c;
            }
        }

        public void Dispose() {
        }

        private static bool IsColorFormat(TextureFormat format) {
            return format == TextureFormat.RGBA || format == TextureFormat.Color || format == TextureFormat.RGBFloat;
        }

        private static void CheckLevel(int level) {
            if (level != 0) {
                throw new ArgumentOutOfRangeException(nameof(level), "Only mip level 0 is supported.");
            }
        }

        private static ArgumentException Unsupported(Type type, TextureFormat format) {
            return new ArgumentException("Unsupported texel type " + type.Name + " for format " + format + ".");
        }
    }
}
