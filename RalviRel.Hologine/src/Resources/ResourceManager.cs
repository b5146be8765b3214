using System;
using System.Collections.Generic;
using System.IO;
using RalviRel.Algae.Graphics;

namespace RalviRel.Hologine.Resources {
    /// <summary>
    /// Keeps one resource a handle: loading a path again returns the instance made the first time.
    /// </summary>
    public abstract class ResourceManager {
        Dictionary<ResourceHandle, IResource> resources = new Dictionary<ResourceHandle, IResource>();

        public Renderer Renderer { get; private set; }

        public string ResourcePath { get; set; }

        protected ResourceManager(Renderer renderer) {
            Renderer = renderer;
        }

        public abstract Stream OpenStream(string path);

        public T Load<T>(string path) where T : class, IResource {
            return (T) Load(typeof(T), path);
        }

        /// <summary>
        /// Creates the resource through its (ResourceHandle, ResourceManager) constructor and loads
        /// it from the path's stream with a null arg.
        /// </summary>
        public IResource Load(Type type, string path) {
            var handle = new ResourceHandle(path);
            IResource resource;

            if (!resources.TryGetValue(handle, out resource)) {
                resource = (IResource) Activator.CreateInstance(type, handle, this);
                using (Stream stream = OpenStream(path)) {
                    resource.Load(stream, null);
                }
                resources.Add(handle, resource);
            }

            return resource;
        }
    }
}
