using RalviRel.Algae;
using RalviRel.Algae.Graphics;

namespace RalviRel.Hologine.Components {
    /// <summary>
    /// The diffuse texture of its entity's meshes, and a colour they are tinted with.
    /// </summary>
    public class DiffuseMaterialResourceComponent : ResourceComponent<Texture2D> {
        Color color = Color.White;

        public Color Color {
            get { return color; }
            set { color = value; }
        }

        public DiffuseMaterialResourceComponent(Entity entity) : base(entity) {
        }
    }
}
