using RalviRel.Algae;

namespace RalviRel.Hologine.Components {
    /// <summary>
    /// Lights a cone from Position along -Direction (Direction points toward the light, as for
    /// every light); Cutoff is the cone's half-angle in radians.
    /// </summary>
    public class SpotLightComponent : LightComponent {
        Vector3 position;
        float cutoff = MathHelper.PiOver4;

        public virtual Vector3 Position {
            get { return position; }
            set { position = value; }
        }

        public Vector3 Direction { get; set; }

        public float Cutoff {
            get { return cutoff; }
            set { cutoff = value; }
        }

        public SpotLightComponent(Entity entity) : base(entity) {
        }
    }
}
