namespace RalviRel.Hologine.Input
{
	public enum ButtonState
	{
		/// <summary>
		/// The Just states presumably hold for one frame, before settling into Pressed or Released.
		/// </summary>
		JustPressed,
		Pressed,
		JustReleased,
		Released
	}
}
