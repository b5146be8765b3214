/*
 * Shows a frames-per-second overlay. The constructor loads a font material and rasterises the
 * characters ' ' through '~' at size 48 into a 512×512 font texture. Update accumulates time and
 * rebuilds the text mesh once a second, while Draw renders that mesh in screen space and counts
 * frames. The shown value is therefore the number of Draw calls between two one-second marks.
 */
using RalviRel.Hologine.Components;
using RalviRel.Hologine.Graphics;
using RalviRel.Algae.Graphics;
using RalviRel.Algae;

namespace RalviRel.Hologine
{
    internal class DebugController : Controller
    {
        public DebugController(Stage stage)
            : base(stage)
        {
            fontMaterial = Stage.Game.ResourceManager.Load<Resources.CompiledMaterialResource>("debug/font.xml").Value;
            font = new Graphics.Font(Stage.Game.Renderer, 512, 512);
            font.LoadFont(Stage.Game.ResourceManager.OpenStream("debug/font.ttf"), 48, ' ', '~');

            fpsText = new BufferedText(font);
            fpsText.Mesh.MapElements(fontMaterial.Definition);

            textBuilder = new SimpleBufferedTextBuilder();
        }

        public override void Update(float delta)
        {
            time += delta;
            if (time > 1.0f)
            {
                // Subtracting instead of zeroing keeps the overshoot, so 1.02 s leaves 0.02 s
                // toward the next second.
                time -= 1.0f;
                framesPerSecond = frames;
                frames = 0.0f;

                textBuilder.Reset();
                textBuilder.Prepare(fpsText);
                // Reports "max" when the count equals the target rate; an UpdateInterval of 1/60
                // gives round(60) = 60.
                textBuilder.BufferText(fpsText, string.Format("FPS: {0} ({1})", (int)framesPerSecond, framesPerSecond == (int)System.Math.Round(1.0f / Stage.Game.UpdateInterval) ? "max" : "less than max"));
                textBuilder.Finish(fpsText);
            }
            
            base.Update(delta);
        }

        public override void Draw()
        {
            // Depth, culling and stencil are off so the text draws over the scene across the whole
            // display.
            var view = new Algae.Graphics.View()
            {
                DepthEnabled = false,
                CullEnabled = false,
                StencilEnabled = false,
                Viewport = new Algae.Graphics.Viewport(0, 0, Stage.Game.Display.Width, Stage.Game.Display.Height)
            };

            Stage.Game.Renderer.ApplyView(view);

            fontMaterial.Use();
            fontMaterial[0].Begin();
            fontMaterial[0].SetValue("holo_World", Matrix.Identity);
            fontMaterial[0].SetValue("holo_View", Matrix.Identity);
            // Identity world and view matrices with an orthographic projection sized to the
            // display make vertex positions act as pixel coordinates.
            fontMaterial[0].SetValue("holo_Projection", Matrix.Orthographic(0, Stage.Game.Display.Width, 0, Stage.Game.Display.Height, -1, 1));
            fontMaterial[0].SetValue("holo_Texture", font.Texture);
            // The mesh is empty until the first one-second rebuild, so nothing is rendered before
            // then.
            if (fpsText.Mesh.IndexCount > 0)
            {
                fpsText.Mesh.Render(MeshRenderMode.Triangles, fpsText.Mesh.IndexCount);
            }
            fontMaterial[0].End();

            frames++;

            base.Draw();
        }

        private Graphics.Font font;
        private BufferedText fpsText;
        private SimpleBufferedTextBuilder textBuilder;

        private CompiledMaterial fontMaterial;

        private float time = 0.0f;
        private float frames = 0.0f;
        private float framesPerSecond = 0.0f;
    }
}
