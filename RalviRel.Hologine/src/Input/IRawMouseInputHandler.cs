using RalviRel.Algae.Platform;

namespace RalviRel.Hologine.Input
{
	// Interface implemented by raw mouse event objects
	public interface IRawMouseInputHandler
	{
		/// <summary>
		/// Move and button events share MouseEventArgs.
		/// </summary>
		void OnMouseMove (MouseEventArgs e);
		void OnMouseButtonDown (MouseEventArgs e);
		void OnMouseButtonUp (MouseEventArgs e);
	}
}
