// Stand-in for RalviRel.Algae (maths): outcome of a frustum test.
namespace RalviRel.Algae {
    public enum FrustumResult {
        Outside,
        Inside,
        Intersecting
    }
}
