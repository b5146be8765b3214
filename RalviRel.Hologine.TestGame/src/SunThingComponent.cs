/*
 * Sweeps a directional light in a circle about Z at π/16 rad per second, one turn every 32 s. It
 * accumulates a quaternion and rotates +Y by it to get the light's direction. The entity must
 * carry a DirectionalLightComponent.
 */
using RalviRel.Hologine.Components;
using RalviRel.Algae;

namespace RalviRel.Hologine
{
    internal class SunThingComponent : UpdatableComponent
    {
        private Quaternion rotation = Quaternion.Identity;

        public SunThingComponent(Entity entity)
            : base(entity)
        {
        }

        public override void Update(float delta)
        {
            rotation *= Quaternion.FromAxisAngle(Vector3.UnitZ, delta * MathHelper.Pi / 16.0f);
            var directionalLight = Entity.GetComponent<DirectionalLightComponent>();
            directionalLight.Direction = Vector3.Transform(Vector3.UnitY, Quaternion.ToMatrix(rotation));

            base.Update(delta);
        }
    }
}
