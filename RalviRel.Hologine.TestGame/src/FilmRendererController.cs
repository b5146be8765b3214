/*
 * Draws a quad through a film material that samples an offscreen scene target (color, a float
 * channel and depth) and also receives elapsed time and a random value. Other code renders the
 * scene into Input; EdgarRenderManagerController points its camera there. The Width and Height
 * setters only mark the targets dirty, and the next Input or Output read rebuilds both. Update
 * advances the timers that Draw then passes to the material.
 */
using System;
using RalviRel.Hologine.Components;
using RalviRel.Hologine.Resources;
using RalviRel.Algae.Graphics;
using RalviRel.Hologine.Graphics;
using RalviRel.Algae;
using RalviRel.Hologine.Messaging;

namespace RalviRel.Hologine
{
    /// <summary>
    /// Renders the scene texture to the screen through a film-grain material.
    /// </summary>
    public class FilmRendererController : RenderController
    {
        /// <summary>
        /// No render targets are created here; because the dirty flag starts true, the first Input
        /// or Output read builds them at the default 1280x720.
        /// </summary>
        public FilmRendererController(Stage stage)
            : base(stage)
        {
            // Seeded from the clock so the grain pattern differs between runs.
            rng = new Rng((uint)DateTime.Now.ToBinary());
            // An initial value is drawn so that frames before the first interval elapses already
            // have a grain value.
            currentRandomValue = rng.NextSingle();

            filmMaterial = ResourceManager.Load<CompiledMaterialResource>("film/material.xml").Value;
            quad = new Quad(Renderer);
            quad.MapElements(filmMaterial.Definition);
        }

        private void RefreshRenderTargets()
        {
            // Both old targets are disposed before being replaced. A holder of the old Input, such
            // as the camera, picks up the new one because EdgarRenderManagerController compares
            // references on every update.
            if (inputRenderTarget != null)
            {
                inputRenderTarget.Dispose();
            }

            if (outputRenderTarget != null)
            {
                outputRenderTarget.Dispose();
            }

            // First attachment holds color, second a float channel bound as holo_Shadow below,
            // plus a 24-bit depth buffer.
            inputRenderTarget = new RenderTarget(
                Renderer,
                renderTargetWidth,
                renderTargetHeight,
                DepthAttachmentFormat.Depth24,
                new TextureFormat[] { TextureFormat.Color, TextureFormat.RGBFloat });

            inputRenderTarget.Depth.DepthMode = TextureDepthMode.Enabled;

            // Output has a single float color attachment, no depth buffer, and the same size as
            // Input.
            outputRenderTarget = new RenderTarget(
                Renderer,
                renderTargetWidth,
                renderTargetHeight,
                DepthAttachmentFormat.None,
                new TextureFormat[] { TextureFormat.RGBFloat });

            // Width or Height changes mark targets dirty; they are rebuilt lazily on the next
            // Input or Output access.
            areRenderTargetsDirty = false;
        }

        public int Width
        {
            get { return renderTargetWidth; }
            set
            {
                // Setting the same size again still marks the targets dirty, so both are recreated
                // on the next access.
                renderTargetWidth = value;
                areRenderTargetsDirty = true;
            }
        }

        public int Height
        {
            get { return renderTargetHeight; }
            set
            {
                renderTargetHeight = value;
                areRenderTargetsDirty = true;
            }
        }

        public RenderTarget Input
        {
            get
            {
                if (areRenderTargetsDirty)
                {
                    RefreshRenderTargets();
                }

                return inputRenderTarget;
            }
        }

        public RenderTarget Output
        {
            get
            {
                if (areRenderTargetsDirty)
                {
                    RefreshRenderTargets();
                }

                return outputRenderTarget;
            }
        }

        public override void Update(float delta)
        {
            elapsedTime += delta;

            currentRandomTime += delta;
            // The grain value changes twelve times a second, independent of frame rate.
            if (currentRandomTime >= randomInterval)
            {
                // Subtracting keeps the remainder. With the 0.0833-second interval and 0.05-second
                // frames, the total reaches 0.1 after two frames, and 0.0167 carries over. Each
                // Update draws at most one new value, even if a long frame spans several
                // intervals.
                currentRandomTime -= randomInterval;
                currentRandomValue = rng.NextSingle();
            }

            base.Update(delta);
        }

        public override void Draw()
        {
            var view = new Algae.Graphics.View()
            {
                DepthEnabled = false,
                CullEnabled = false,
                StencilEnabled = false,
                Viewport = new Algae.Graphics.Viewport(0, 0, Display.Width, Display.Height)
            };

            Renderer.ApplyView(view);
            // The display is cleared black with the view just applied, before the film pass draws
            // over it.
            Renderer.ClearAttachment(Color.Black);

            filmMaterial.Use();
            filmMaterial[0].Begin();
            // elapsedTime is never reset, so holo_Time keeps growing for the controller's
            // lifetime.
            filmMaterial[0].SetValue("holo_Time", elapsedTime);
            filmMaterial[0].SetValue("holo_Value", currentRandomValue);
            // Reading Input here may rebuild the targets if the size changed since the scene was
            // drawn.
            filmMaterial[0].SetValue("holo_Color", Input[0]);
            // Attachment 1 is the float channel created in RefreshRenderTargets; index 0 is color.
            filmMaterial[0].SetValue("holo_Shadow", Input[1]);
            filmMaterial[0].SetValue("holo_Depth", Input.Depth);
            quad.Render();
            filmMaterial[0].End();

            base.Draw();
        }

        private CompiledMaterial filmMaterial;
        private Quad quad;

        private Rng rng;

        /// <summary>
        /// These defaults size the first targets until Width or Height is set.
        /// </summary>
        private int renderTargetWidth = 1280, renderTargetHeight = 720;
        private bool areRenderTargetsDirty = true;
        private RenderTarget inputRenderTarget, outputRenderTarget;
        private float randomInterval = 1.0f / 12.0f;
        private float elapsedTime;
        private float currentRandomTime;
        private float currentRandomValue;
    }
}
