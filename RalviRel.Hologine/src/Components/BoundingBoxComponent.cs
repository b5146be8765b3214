/*
 * Gives an entity a box in its own space, Local, and a world-space box that is computed on every
 * read. The world box is built from Local and the entity's TransformComponent, if the entity has
 * one.
 */
using System;
using RalviRel.Algae;

namespace RalviRel.Hologine.Components {
    /// <summary>
    /// World is the box around the Local box's corners moved by the entity's transform.
    /// </summary>
    public class BoundingBoxComponent : Component {
        public BoundingBox Local { get; set; }

        public BoundingBox World {
            get {
                var transform = Entity.GetComponent<TransformComponent>();
                // Without a transform the local box is returned unchanged, so World equals Local.
                if (transform == null) {
                    return Local;
                }

                Matrix world = transform.World;
                // Min starts at float.MaxValue and max at float.MinValue, so the first transformed
                // corner sets both.
                var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                for (int i = 0; i < 8; i++) {
                    // Bits 0, 1 and 2 of i choose Min or Max for X, Y and Z. For example, i = 5
                    // (binary 101) gives (Max.X, Min.Y, Max.Z), so the eight values of i cover
                    // every corner once.
                    var corner = new Vector3((i & 1) == 0 ? Local.Min.X : Local.Max.X,
                        (i & 2) == 0 ? Local.Min.Y : Local.Max.Y,
                        (i & 4) == 0 ? Local.Min.Z : Local.Max.Z);
                    Vector3 p = Vector3.Transform(corner, world);
                    min = new Vector3(Math.Min(min.X, p.X), Math.Min(min.Y, p.Y), Math.Min(min.Z, p.Z));
                    max = new Vector3(Math.Max(max.X, p.X), Math.Max(max.Y, p.Y), Math.Max(max.Z, p.Z));
                }
                return new BoundingBox(min, max);
            }
        }

        public BoundingBoxComponent(Entity entity) : base(entity) {
        }
    }
}
