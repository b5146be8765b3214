using RalviRel.Algae;

namespace RalviRel.Hologine.Components {
    /// <summary>
    /// Length is the far plane of the spot light's shadow map.
    /// </summary>
    public class SpotShadowCasterComponent : ShadowCasterComponent {
        public float Length { get; set; }

        public SpotShadowCasterComponent(Entity entity) : base(entity) {
        }
    }

    /// <summary>
    /// The shadow map looks along the light's direction at Position; Bounds is the orthographic
    /// box in light view space.
    /// </summary>
    public class DirectionalShadowCasterComponent : ShadowCasterComponent {
        public BoundingBox Bounds { get; set; }

        public Vector3 Position { get; set; }

        public DirectionalShadowCasterComponent(Entity entity) : base(entity) {
        }
    }
}
