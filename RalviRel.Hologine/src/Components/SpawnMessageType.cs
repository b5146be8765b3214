/*
 * Names the two kinds of spawn message: an object was created or destroyed.
 */
namespace RalviRel.Hologine.Components
{
	public enum SpawnMessageType
	{
		Created,
		Destroyed
	}
}
