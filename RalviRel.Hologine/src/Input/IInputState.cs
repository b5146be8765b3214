namespace RalviRel.Hologine.Input
{
	// Interface implemented by objects that are affected by events
	public interface IInputState
	{
		/// <summary>
		/// Store has no arguments, so implementers keep their own state.
		/// </summary>
		void Store ();
	}
}
