using RalviRel.Algae.Graphics;

namespace RalviRel.Hologine.Components {
    public class MeshResourceComponent : ResourceComponent<Mesh> {
        bool castsShadows = true;
        bool receivesShadows = true;
        bool isLit = true;

        public bool CastsShadows {
            get { return castsShadows; }
            set { castsShadows = value; }
        }

        public bool ReceivesShadows {
            get { return receivesShadows; }
            set { receivesShadows = value; }
        }

        public bool IsLit {
            get { return isLit; }
            set { isLit = value; }
        }

        public MeshResourceComponent(Entity entity) : base(entity) {
        }
    }

    /// <summary>
    /// A mesh with no back, such as a ground plane: lit passes draw it from both sides.
    /// </summary>
    public class FlatMeshResourceComponent : MeshResourceComponent {
        public FlatMeshResourceComponent(Entity entity) : base(entity) {
        }
    }
}
