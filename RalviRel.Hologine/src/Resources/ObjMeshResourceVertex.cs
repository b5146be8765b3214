using RalviRel.Algae;

namespace RalviRel.Hologine.Resources {
    /// <summary>
    /// The vertex of an OBJ mesh; its fields match a material's Position, Normal and Texture inputs.
    /// </summary>
    public struct ObjMeshResourceVertex {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 Texture;
    }
}
