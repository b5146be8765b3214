// Stand-in for RalviRel.Algae (input): joystick event data (no joystick in the stand-in).
using System;

namespace RalviRel.Algae.Platform {
    public class JoystickEventArgs : EventArgs {
    }
}
