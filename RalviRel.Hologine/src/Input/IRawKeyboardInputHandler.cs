using RalviRel.Algae.Platform;

namespace RalviRel.Hologine.Input
{
	// Interface implemented by raw keyboard event objects
	public interface IRawKeyboardInputHandler
	{
		void OnKeyDown (KeyboardEventArgs e);
		void OnKeyUp (KeyboardEventArgs e);
		/// <summary>
		/// OnKeyInput is separate from OnKeyDown and OnKeyUp.
		/// </summary>
		void OnKeyInput (KeyboardEventArgs e);
	}
}
