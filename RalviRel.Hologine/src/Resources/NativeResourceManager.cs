using System;
using System.IO;
using RalviRel.Algae.Graphics;

namespace RalviRel.Hologine.Resources {
    /// <summary>
    /// Opens files under ResourcePath; a relative ResourcePath starts at the program's folder, where
    /// the content is copied.
    /// </summary>
    public class NativeResourceManager : ResourceManager {
        public NativeResourceManager(Renderer renderer) : base(renderer) {
        }

        public override Stream OpenStream(string path) {
            return File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ResourcePath ?? "", path));
        }
    }
}
