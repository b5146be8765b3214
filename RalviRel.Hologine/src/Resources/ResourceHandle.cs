using System;

namespace RalviRel.Hologine.Resources
{
	/// <summary>
	/// A resource handle.
	/// </summary>
	public class ResourceHandle
	{
		/// <summary>
		/// The filename of the resource.
		/// </summary>
		public string Filename { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="RalviRel.Hologine.Resources.ResourceHandle"/> class.
		/// </summary>
		/// <param name="filename">The resource's filename.</param>
		internal ResourceHandle(string filename)
		{
			Filename = filename;
		}

		/// <summary>
		/// Compares two resource handles for equality.
		/// </summary>
		/// <param name="a">The first resource handle.</param>
		/// <param name="b">The second resource handle.</param>
		/// <returns>True if the handles have the same filename.</returns>
		public static bool operator ==(ResourceHandle a, ResourceHandle b)
		{
			// ReferenceEquals skips this operator, so the check cannot recurse. Two nulls, or one
			// instance compared with itself, count as equal.
			if (ReferenceEquals(a, b))
				return true;
			// With exactly one null the handles differ, and Filename is never read on a null
			// handle.
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
				return false;

			// String equality here is ordinal and case-sensitive, so "A.png" and "a.png" are
			// different handles.
			return (a.Filename == b.Filename);
		}

		/// <summary>
		/// Compares two resource handles for inequality.
		/// </summary>
		/// <param name="a">The first resource handle.</param>
		/// <param name="b">The second resource handle.</param>
		/// <returns>True if the handles have different filenames.</returns>
		public static bool operator !=(ResourceHandle a, ResourceHandle b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Checks for equality of this object.
		/// </summary>
		/// <param name="obj">Another object.</param>
		/// <returns>True if the other object is an identical resource handle.</returns>
		public override bool Equals(object obj)
		{
			if (obj is ResourceHandle)
				return (obj as ResourceHandle == this);
			else
				return base.Equals(obj);
		}

		/// <summary>
		/// Gets the hash code of this object.
		/// </summary>
		/// <returns>The hash code of the filename.</returns>
		public override int GetHashCode()
		{
			// Must stay in step with operator ==, because equal filenames have to give equal
			// hashes.
			return Filename.GetHashCode();
		}
	}
}
