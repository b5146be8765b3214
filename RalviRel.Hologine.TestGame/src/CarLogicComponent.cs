/*
 * Drives a car entity on each Update. It picks a target speed from braking and gear, eases Speed
 * toward it with MathHelper.Lerp, and moves the entity along its local +Z axis. It then broadcasts
 * headlight and brake-light messages. Every Speed assignment also pushes a CarSpeedMessage, which
 * wheel components use to spin. Subclasses set IsBraking, Gear and HeadLightsOn and call Turn
 * before calling base Update, so new input takes effect in the same frame.
 */
using System;
using System.Linq;
using RalviRel.Hologine.Components;
using RalviRel.Algae;

namespace RalviRel.Hologine
{
    /// <summary>
    /// Park is the first member, so a new car's Gear defaults to Park.
    /// </summary>
    public enum CarGear
    {
        Park, Reverse, Drive
    }

    internal class CarLogicComponent : UpdatableComponent
    {
        private float maxSpeed = 36.0f;
        private float speedFactor = 1.0f;

        private float speed = 0.0f;
        private float brakePower = 4.0f;

        public CarLogicComponent(Entity entity)
            : base(entity)
        {
        }

        public float MaxSpeed
        {
            get { return maxSpeed; }
            set { maxSpeed = value; }
        }

        public float SpeedFactor
        {
            get { return speedFactor; }
            set { speedFactor = value; }
        }

        public float Speed
        {
            get { return speed; }
            set
            {
                // The message is built before the field is assigned, so it carries the value held
                // before this set.
                var message = new CarSpeedMessage() { Speed = speed, Logic = this };
                MessageDispatcher.PushMessage(message, true);

                speed = value;
            }
        }

        public float BrakePower
        {
            get { return brakePower; }
            set { brakePower = value; }
        }

        public bool IsBraking { get; private set; }

        public CarGear Gear { get; set; }

        public bool HeadLightsOn { get; set; }

        public virtual void Brake(bool performAction)
        {
            IsBraking = performAction;
        }

        /// <summary>
        /// The turn is scaled by the share of top speed. Direction 0.016 at Speed 18 of 36 rotates
        /// 0.016 × 0.5 × π ≈ 0.025 rad about Y, and a stopped car does not turn.
        /// </summary>
        public virtual void Turn(float direction)
        {
            var transform = Entity.GetComponent<TransformComponent>();

            if (transform != null)
            {
                transform.Rotate(Vector3.UnitY, direction * (Math.Abs(Speed) / MaxSpeed) * MathHelper.Pi);
            }
        }

        private void UpdatePosition(float delta)
        {
            var transform = Entity.GetComponent<TransformComponent>();

            if (transform != null)
            {
                var direction = Vector3.TransformNormal(Vector3.UnitZ, transform.World);

                transform.Translate(direction * Speed * delta);
            }
        }

        private void UpdateLights()
        {
            var transform = Entity.GetComponent<TransformComponent>();

            var headLightMessage = new CarHeadLightMessage()
            {
                Activate = HeadLightsOn,
                Direction = Vector3.TransformNormal(-Vector3.UnitZ, transform.World),
                Logic = this
            };
            MessageDispatcher.PushMessage(headLightMessage, true);

            var brakeLight = new CarBrakeMessage()
            {
                Activate = HeadLightsOn || IsBraking,
                Logic = this
            };

            // Headlights alone give a dim 0.5 glow; braking, with or without headlights, uses 1.5.
            if (!IsBraking && HeadLightsOn)
            {
                brakeLight.Power = 0.5f;
            }
            else
            {
                brakeLight.Power = 1.5f;
            }

            MessageDispatcher.PushMessage(brakeLight, true);
        }

        public override void Update(float delta)
        {
            // Braking outranks gear. With SpeedFactor 1, BrakePower 4 and delta 0.016, t is 0.064,
            // so a speed of 36 drops to 36 − 0.064 × 36 ≈ 33.7.
            if (IsBraking)
            {
                Speed = MathHelper.Lerp(Speed, 0.0f, SpeedFactor * BrakePower * delta);
            }
            else if (Gear == CarGear.Drive)
            {
                Speed = MathHelper.Lerp(Speed, MaxSpeed, SpeedFactor * delta);
            }
            else if (Gear == CarGear.Reverse)
            {
                Speed = MathHelper.Lerp(Speed, -MaxSpeed, SpeedFactor * delta);
            }
            else
            {
                Speed = MathHelper.Lerp(Speed, 0.0f, SpeedFactor * delta);
                // Lerp only approaches zero, so Park snaps the speed to 0 once it is within
                // SpeedFactor / MaxSpeed, which is 1/36 ≈ 0.028 with the defaults.
                if (Math.Abs(Speed) <= (SpeedFactor / MaxSpeed))
                {
                    Speed = 0.0f;
                }
            }

            UpdatePosition(delta);
            UpdateLights();

            base.Update(delta);
        }
    }
}
