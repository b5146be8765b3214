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
		/// <summary>
		/// The second colour attachment, the film target's float channel.
		/// </summary>
		Normal = 1 << 3,
		All = Color | Depth | Stencil
	}
}
