// Stand-in for RalviRel.Algae (renderer): texture, attachment and draw mode enums.
namespace RalviRel.Algae.Graphics {
    public enum TextureFormat {
        Alpha,
        RGBA,
        Color,
        RGBFloat,
        Depth16
    }

    public enum DepthAttachmentFormat {
        None,
        Depth16,
        Depth24
    }

    public enum TextureRepeatMode {
        None
    }

    public enum TextureDepthMode {
        Enabled
    }

    public enum MeshRenderMode {
        Triangles
    }
}
