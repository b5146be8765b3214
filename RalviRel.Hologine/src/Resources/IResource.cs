using System;
using System.IO;

namespace RalviRel.Hologine.Resources
{
	/// <summary>
	/// Disposal comes from IDisposable, so owners must dispose resources they no longer need.
	/// </summary>
	public interface IResource : IDisposable
	{
		/// <summary>
		/// Reference to <see cref="ResourceHandle"/> which provides information about this resource.
		/// </summary>
		ResourceHandle Handle { get; }
		/// <summary>
		/// Manager who created this resource.
		/// </summary>
		ResourceManager Manager { get; }
		/// <summary>
		/// Has the resource been loaded?
		/// </summary>
		bool IsValid { get; }

		/// <summary>
		/// Load this resource.
		/// </summary>
		/// <param name="stream">Resource data stream.</param>
		/// <param name="arg">Argument or tag to customise behaviour, eg. format.</param>
		void Load (Stream stream, string arg);
	}
}
