// Stand-in for RalviRel.Algae (input): key press/release event data.
using System;

namespace RalviRel.Algae.Platform {
    public class KeyboardEventArgs : EventArgs {
        public KeyboardEventArgs(KeyCode key) {
            Key = key;
        }

        public KeyCode Key { get; }
    }
}
