namespace RalviRel.Hologine.Input
{
	// Interface implemented by command event objects
	public interface IInputHandler
	{
		/// <summary>
		/// Called with the command's event arguments when its binding is pressed or released.
		/// </summary>
		void OnCommandPressed (InputEventArgs e);
		void OnCommandReleased (InputEventArgs e);
	}
}
