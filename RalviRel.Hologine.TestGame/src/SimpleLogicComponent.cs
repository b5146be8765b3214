/*
 * Spins its entity about Axis at Speed radians per second. The default is π, half a turn each
 * second about Y. Entities without a transform are left alone.
 */
using RalviRel.Hologine.Components;
using RalviRel.Hologine.Messaging;
using RalviRel.Algae;

namespace RalviRel.Hologine
{
    internal class SimpleLogicComponent : UpdatableComponent
    {
        private Vector3 axis = Vector3.UnitY;
        private float speed = MathHelper.Pi;

        public SimpleLogicComponent(Entity entity)
            : base(entity)
        {
        }

        public Vector3 Axis
        {
            get { return axis; }
            set { axis = value; }
        }

        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }

        public override void Update(float delta)
        {
            var transform = Entity.GetComponent<TransformComponent>();

            if (transform != null)
            {
                // The angle is applied per frame: delta 0.5 at speed π rotates π/2.
                transform.Rotate(Axis, delta * Speed);
            }
        }
    }
}
