using RalviRel.Algae;

namespace RalviRel.Hologine.Components {
    /// <summary>
    /// World is the parent entity's World times the own position and rotation.
    /// </summary>
    public class TransformComponent : Component {
        Quaternion rotation = Quaternion.Identity;

        public Entity Parent { get; set; }

        public Vector3 Position { get; set; }

        public Matrix World {
            get {
                Matrix local = Matrix.Translation(Position)*Quaternion.ToMatrix(rotation);
                TransformComponent parent = Parent == null ? null : Parent.GetComponent<TransformComponent>();
                return parent == null ? local : parent.World*local;
            }
        }

        public TransformComponent(Entity entity) : base(entity) {
        }

        /// <summary>
        /// Turns about an axis of the entity's own space.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) {
            rotation = rotation*Quaternion.FromAxisAngle(axis, angle);
        }

        public void Translate(Vector3 translation) {
            Position = Position + translation;
        }
    }
}
