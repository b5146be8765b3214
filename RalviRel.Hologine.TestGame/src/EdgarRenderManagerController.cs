/*
 * Feeds one shared Camera to the stage's forward mesh renderer from an entity's CameraComponent.
 * The constructor looks up the ForwardMeshRendererController and FilmRendererController already on
 * the stage, so both must be added first; LINQ First throws if either is missing. Each Update
 * copies projection and view from the first entity held and points the camera at the film
 * renderer's input.
 */
using System.Linq;
using RalviRel.Hologine.Graphics;
using RalviRel.Hologine.Components;
using RalviRel.Hologine.Messaging;
using RalviRel.Algae;
using RalviRel.Hologine.Resources;
using RalviRel.Algae.Graphics;

namespace RalviRel.Hologine
{
    /// <summary>
    /// Represents a controller for rendering 3D meshes in the Edgar game.
    /// </summary>
    internal class EdgarRenderManagerController : Controller
    {
        public EdgarRenderManagerController(Stage stage)
            : base(stage)
        {
            AddRequirement(typeof(CameraComponent));

            meshRendererController = (ForwardMeshRendererController)stage.GetControllers().First(c => c is ForwardMeshRendererController);
            filmRendererController = (FilmRendererController)stage.GetControllers().First(c => c is FilmRendererController);

            meshRendererController.Camera = camera;

            camera.ClearFlags = CameraClearFlags.Color | CameraClearFlags.Normal | CameraClearFlags.Depth;
            camera.CullEnabled = false;
            camera.DepthEnabled = true;
            camera.StencilEnabled = false;
        }

        private void UpdateCamera()
        {
            // At least one entity with a CameraComponent is needed, because First throws on an
            // empty set.
            var cameraComponent = this.First().GetComponent<CameraComponent>();
            camera.Projection = cameraComponent.Projection;
            camera.View = cameraComponent.View;

            // Retargeting happens only when the film input changes. The viewport is then resized
            // to the new target, and a CameraAspectRatioMessage carrying the new aspect ratio is
            // broadcast.
            if (camera.RenderTarget != filmRendererController.Input)
            {
                camera.RenderTarget = filmRendererController.Input;
                camera.Viewport = new Viewport(0, 0, camera.RenderTarget.Width, camera.RenderTarget.Height);

                var message = new CameraAspectRatioMessage() { Stage = Stage, AspectRatio = camera.AspectRatio };
                MessageDispatcher.PushMessage<CameraAspectRatioMessage>(message, true);
            }
        }

        public override void Update(float delta)
        {
            UpdateCamera();

            base.Update(delta);
        }

        private ForwardMeshRendererController meshRendererController;
        private FilmRendererController filmRendererController;

        private Camera camera = new Camera();
    }
}
