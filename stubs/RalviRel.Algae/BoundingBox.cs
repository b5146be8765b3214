// Stand-in for RalviRel.Algae (maths): axis-aligned bounding box.
namespace RalviRel.Algae {
    public struct BoundingBox {
        public Vector3 Min, Max;

        public BoundingBox(Vector3 min, Vector3 max) {
            Min = min;
            Max = max;
        }
    }
}
