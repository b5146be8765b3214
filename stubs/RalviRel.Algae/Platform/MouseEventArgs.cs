// Stand-in for RalviRel.Algae (input): mouse event data (no mouse in the stand-in).
using System;

namespace RalviRel.Algae.Platform {
    public class MouseEventArgs : EventArgs {
    }
}
