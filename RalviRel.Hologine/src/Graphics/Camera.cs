/*
 * Holds the settings for drawing from one viewpoint, turns them into a renderer View and clears
 * the chosen attachments. Frustum and AspectRatio are recomputed from the current matrices and
 * viewport on every read.
 */
using RalviRel.Algae;
using RalviRel.Algae.Graphics;

namespace RalviRel.Hologine.Graphics {
    public class Camera {
        public Matrix Projection { get; set; }

        public Matrix View { get; set; }

        public Frustum Frustum {
            get { return new Frustum(Projection*View); }
        }

        public RenderTarget RenderTarget { get; set; }

        public Viewport Viewport { get; set; }

        public float AspectRatio {
            // The cast makes this a float division, so a zero height gives infinity or NaN rather
            // than an exception.
            get { return (float) Viewport.Width/Viewport.Height; }
        }

        public CameraClearFlags ClearFlags { get; set; }

        public bool CullEnabled { get; set; }

        public bool DepthEnabled { get; set; }

        public bool StencilEnabled { get; set; }

        /// <summary>
        /// Applies the camera's view, then clears what ClearFlags names: the first colour
        /// attachment, the second (Normal) and depth.
        /// </summary>
        public void Apply(Renderer renderer) {
            renderer.ApplyView(new View {
                CullEnabled = CullEnabled,
                DepthEnabled = DepthEnabled,
                StencilEnabled = StencilEnabled,
                RenderTarget = RenderTarget,
                Viewport = Viewport
            });

            // The clears come after ApplyView, so they run with this camera's view already set.
            // Each flag is tested on its own, so any combination of flags works.
            if ((ClearFlags & CameraClearFlags.Color) != 0) {
                renderer.ClearAttachment(Color.Black);
            }
            if ((ClearFlags & CameraClearFlags.Normal) != 0) {
                renderer.ClearAttachment(Color.Black, 1);
            }
            if ((ClearFlags & CameraClearFlags.Depth) != 0) {
                // Depth is cleared to 1.0, the far end of the usual 0 to 1 depth range.
                renderer.ClearAttachmentDepth(1.0f);
            }
        }
    }
}
