/*
 * Base for a loaded resource. A subclass reads a stream in Load and sets Value; IsValid reports
 * whether Value is set, and Dispose releases it. The renderer comes from the owning manager.
 */
using System;

namespace RalviRel.Hologine.Resources {
    public abstract class Resource<T> : IResource, IDisposable where T : class, IDisposable {
        public ResourceHandle Handle { get; private set; }

        public ResourceManager Manager { get; private set; }

        public Algae.Graphics.Renderer Renderer {
            get { return Manager.Renderer; }
        }

        public bool IsValid {
            get { return Value != null; }
        }

        public T Value { get; protected set; }

        public Resource(ResourceHandle handle, ResourceManager manager) {
            Handle = handle;
            Manager = manager;
        }

        public abstract void Load(System.IO.Stream stream, string arg);

        public virtual void Dispose() {
            Value.Dispose();
        }
    }
}
