using System.Collections.Generic;
using RalviRel.Algae.Platform;

namespace RalviRel.Hologine.Input {
    /// <summary>
    /// Keys never seen read Up. Store moves each key on: Pressed for one update after it goes
    /// down, then Down; Released for one update after it goes up, then Up.
    /// </summary>
    public class KeyboardState : IInputState {
        HashSet<KeyCode> held = new HashSet<KeyCode>();
        Dictionary<KeyCode, ButtonState> states = new Dictionary<KeyCode, ButtonState>();

        public ButtonState this[KeyCode key] {
            get {
                ButtonState state;
                return states.TryGetValue(key, out state) ? state : ButtonState.Up;
            }
        }

        internal void SetKey(KeyCode key, bool down) {
            if (down) {
                held.Add(key);
            } else {
                held.Remove(key);
            }
            if (!states.ContainsKey(key)) {
                states[key] = ButtonState.Up;
            }
        }

        public void Store() {
            foreach (KeyCode key in new List<KeyCode>(states.Keys)) {
                ButtonState state = states[key];
                if (held.Contains(key)) {
                    states[key] = state == ButtonState.Pressed || state == ButtonState.Down
                        ? ButtonState.Down : ButtonState.Pressed;
                } else {
                    states[key] = state == ButtonState.Released || state == ButtonState.Up
                        ? ButtonState.Up : ButtonState.Released;
                }
            }
        }
    }
}
