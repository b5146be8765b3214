namespace RalviRel.Hologine.Input
{
	public enum ButtonState
	{
		/// <summary>
		/// Pressed and Released hold for one update after the key goes down or up, then settle
		/// into Down or Up. The Just states are not reported by KeyboardState.
		/// </summary>
		JustPressed,
		Pressed,
		JustReleased,
		Released,
		Down,
		Up
	}
}
