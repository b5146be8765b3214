using System;

namespace RalviRel.Hologine.Graphics
{
	/// <summary>
	/// Values are bit flags, so Color | Depth clears both without touching stencil.
	/// </summary>
	[Flags]
	public enum CameraClearFlags
	{
		Nothing = 0,
		Color = 1 << 0,
		Depth = 1 << 1,
		Stencil = 1 << 2,
		All = Color | Depth | Stencil
	}
}
