/*
 * Light component whose virtual Position reads and writes a plain backing field, so a subclass can
 * replace either accessor.
 */
using RalviRel.Algae;

namespace RalviRel.Hologine.Components {
    public class PointLightComponent : LightComponent {
        Vector3 position;

        public virtual Vector3 Position {
            get { return position; }
            set { position = value; }
        }

        public PointLightComponent(Entity entity) : base(entity) {
        }
    }
}
