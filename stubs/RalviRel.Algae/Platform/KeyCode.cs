// Stand-in for RalviRel.Algae (input): keyboard keys the stand-in input understands.
namespace RalviRel.Algae.Platform {
    public enum KeyCode {
        Escape,
        Space,
        Up,
        Down,
        Left,
        Right,
        ShiftLeft,
        ControlLeft,
        PadMinus,
        PadPlus
    }
}
