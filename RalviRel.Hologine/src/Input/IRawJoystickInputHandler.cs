/*
 * Callbacks for raw joystick events: axis changes, button presses and releases, and a
 * reconfiguration notice that carries plain EventArgs.
 */
using System;

using RalviRel.Algae.Platform;

namespace RalviRel.Hologine.Input
{
	// Interface implemented by raw joystick event objects
	public interface IRawJoystickInputHandler
	{
		void OnJoystickAxisChange (JoystickEventArgs e);
		void OnJoystickButtonDown (JoystickEventArgs e);
		void OnJoystickButtonUp (JoystickEventArgs e);
		void OnJoystickReconfiguration (EventArgs e);
	}
}
