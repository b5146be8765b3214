/*
 * Turns key-down and key-up events into set and cleared keys in one KeyboardState, which is
 * created with the manager and never replaced.
 */
using RalviRel.Algae.Platform;

namespace RalviRel.Hologine.Input {
    /// <summary>
    /// Takes the window's key events into KeyboardState.
    /// </summary>
    public class InputManager : IRawKeyboardInputHandler {
        public KeyboardState KeyboardState { get; private set; }

        public InputManager() {
            KeyboardState = new KeyboardState();
        }

        public void OnKeyDown(KeyboardEventArgs e) {
            KeyboardState.SetKey(e.Key, true);
        }

        public void OnKeyUp(KeyboardEventArgs e) {
            KeyboardState.SetKey(e.Key, false);
        }

        /// <summary>
        /// Text input is accepted but changes nothing.
        /// </summary>
        public void OnKeyInput(KeyboardEventArgs e) {
        }
    }
}
