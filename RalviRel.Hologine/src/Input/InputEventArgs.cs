/*
 * EventArgs subclass that adds no data of its own.
 */
using System;

namespace RalviRel.Hologine.Input {
    public class InputEventArgs : EventArgs {
    }
}
