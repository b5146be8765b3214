/*
 * Splits input events into movement and command kinds.
 */
namespace RalviRel.Hologine.Input
{
	public enum InputEventType
	{
		Movement,
		Command
	}
}
