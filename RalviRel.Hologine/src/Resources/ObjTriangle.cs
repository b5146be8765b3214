/*
 * One triangle, stored as its three indexed vertices A, B and C.
 */
namespace RalviRel.Hologine.Resources
{
	internal struct ObjTriangle
	{
		public ObjIndexedVertex A;
		public ObjIndexedVertex B;
		public ObjIndexedVertex C;
	}
}
