/*
 * Orbits a perspective camera around its entity. The eye sits on a sphere of radius Distance
 * around the entity's position, placed by azimuth Theta about Y and elevation Phi, and it always
 * looks at the entity with +Y up. Keypad plus and minus zoom; with left Ctrl held they instead
 * move the entity vertically at 4 units per second. The aspect ratio comes from
 * OnAspectRatioChanged and feeds the π/4 projection.
 */
using System;
using System.Linq;
using RalviRel.Hologine.Components;
using RalviRel.Algae;

namespace RalviRel.Hologine
{
    /// <summary>
    /// Represents a perspective camera orbiting its entity.
    /// </summary>
    public class PlayerCameraComponent : CameraComponent
    {
        private float distance = 12.0f;

        private float theta = 0.0f;
        private float phi = 0.0f;
        private float aspectRatio = 1.0f;

        public PlayerCameraComponent(Entity entity)
            : base(entity)
        {
        }

        protected override void OnAspectRatioChanged(float newRatio)
        {
            aspectRatio = newRatio;

            base.OnAspectRatioChanged(newRatio);
        }

        public override void Update(float delta)
        {
            var leftCtrlDown = Stage.Game.InputManager.KeyboardState[Algae.Platform.KeyCode.ControlLeft] == Input.ButtonState.Down;
            var transform = Entity.GetComponent<TransformComponent>();

            if (Stage.Game.InputManager.KeyboardState[Algae.Platform.KeyCode.PadMinus] == Input.ButtonState.Down)
            {
                if (!leftCtrlDown)
                {
                    // Keypad minus zooms out at 32 units per second, or lowers the entity with
                    // left Ctrl held.
                    Distance = Math.Max(Distance + 32.0f * delta, 8.0f);
                }
                else
                {
                    transform.Position -= Vector3.UnitY * 4f * delta;
                }
            }

            if (Stage.Game.InputManager.KeyboardState[Algae.Platform.KeyCode.PadPlus] == Input.ButtonState.Down)
            {
                if (!leftCtrlDown)
                {
                    // Keypad plus zooms in, held at a minimum of 8. From 12 with delta 0.1 it goes
                    // to 8.8; the next step would reach 5.6 and is clamped to 8.
                    Distance = Math.Max(Distance - 32.0f * delta, 8.0f);
                }
                else
                {
                    transform.Position += Vector3.UnitY * 4f * delta;
                }
            }

            base.Update(delta);
        }

        public override Matrix View
        {
            get
            {
                var transform = Entity.GetComponent<TransformComponent>();
                // At Theta and Phi 0 the unit vector is (1, 0, 0), so with Distance 12 the eye is
                // 12 units along +X from the entity.
                var sph = new Vector3((float)(Math.Cos(phi) * Math.Cos(theta)), (float)(Math.Sin(phi)), (float)(Math.Cos(phi) * Math.Sin(theta)));
                var eye = (sph * distance) + transform.Position;
                var target = transform.Position;
                var up = Vector3.UnitY;

                return Matrix.LookAt(eye, target, up);
            }
        }

        public override Matrix Projection
        {
            // The vertical field of view is π/4, with the near plane at 0.1 and the far plane at
            // 200.
            get { return Matrix.Perspective(MathHelper.PiOver4, aspectRatio, 0.1f, 200.0f); }
        }

        public float Distance
        {
            get { return distance; }
            // The value is unclamped here; only the keyboard path enforces the minimum of 8.
            set { distance = value; }
        }

        public float Theta
        {
            get { return theta; }
            set { theta = MathHelper.Clamp(value, 0.0f, MathHelper.TwoPi); }
        }

        public float Phi
        {
            get { return phi; }
            set { phi = MathHelper.Clamp(value, -MathHelper.PiOver2, MathHelper.PiOver2); }
        }

        public float AspectRatio
        {
            get { return aspectRatio; }
        }
    }
}
