/*
 * Turns keyboard state into car controls on each Update, then lets the base car logic apply them
 * in the same frame. Space holds the brake, Up or Down alone picks Drive or Reverse, Left and
 * Right steer, and left Shift toggles the headlights.
 */
using RalviRel.Hologine.Components;
using RalviRel.Hologine.Input;
using RalviRel.Algae.Platform;

namespace RalviRel.Hologine
{
    internal class PlayerCarLogicComponent : CarLogicComponent
    {
        public PlayerCarLogicComponent(Entity entity)
            : base(entity)
        {
        }

        public KeyboardState KeyboardState
        {
            get
            {
                return Stage.Game.InputManager.KeyboardState;
            }
        }

        private void UpdateBrakes()
        {
            if (KeyboardState[KeyCode.Space] == ButtonState.Down)
            {
                Brake(true);
            }
            else
            {
                Brake(false);
            }
        }

        private void UpdateGear()
        {
            // Holding both arrows, or neither, falls through to Park, which lets the car coast to
            // a stop.
            if (KeyboardState[KeyCode.Up] == ButtonState.Down && KeyboardState[KeyCode.Down] == ButtonState.Up)
            {
                Gear = CarGear.Drive;
            }
            else if (KeyboardState[KeyCode.Down] == ButtonState.Down && KeyboardState[KeyCode.Up] == ButtonState.Up)
            {
                Gear = CarGear.Reverse;
            }
            else
            {
                Gear = CarGear.Park;
            }
        }

        private void UpdateDirection(float delta)
        {
            // Each key calls Turn separately, so holding both rotates by −delta and then +delta,
            // which cancels out.
            if (KeyboardState[KeyCode.Left] == ButtonState.Down)
            {
                Turn(-delta);
            }

            if (KeyboardState[KeyCode.Right] == ButtonState.Down)
            {
                Turn(delta);
            }
        }

        private void UpdateAccessories(float delta)
        {
            // This is compared with Pressed, unlike the Down checks used for driving.
            if (KeyboardState[KeyCode.ShiftLeft] == ButtonState.Pressed)
            {
                HeadLightsOn = !HeadLightsOn;
            }
        }

        public override void Update(float delta)
        {
            UpdateBrakes();
            UpdateGear();
            UpdateDirection(delta);
            UpdateAccessories(delta);

            base.Update(delta);
        }
    }
}
