/*
 * Component wrapping a resource handle. IsValid checks both the handle and its loaded value, and
 * callers test it before reading Resource, which dereferences the handle directly.
 */
using System;
using RalviRel.Hologine.Resources;

namespace RalviRel.Hologine.Components {
    public class ResourceComponent<T> : Component where T : class, IDisposable {
        public Resource<T> ResourceHandle { get; set; }

        public T Resource {
            get { return ResourceHandle.Value; }
        }

        public bool IsValid {
            get { return ResourceHandle != null && ResourceHandle.IsValid; }
        }

        public string Tag { get; set; }

        public ResourceComponent(Entity entity) : base(entity) {
        }
    }
}
