/*
 * Controller that passes through its game's renderer and display and its stage's resource manager,
 * reading them anew on each access. It also holds a Camera that stays null until it is assigned.
 */
using RalviRel.Algae;
using RalviRel.Algae.Graphics;
using RalviRel.Hologine.Graphics;
using RalviRel.Hologine.Resources;

namespace RalviRel.Hologine.Components {
    public class RenderController : Controller {
        public Renderer Renderer {
            get { return Stage.Game.Renderer; }
        }

        public ResourceManager ResourceManager {
            get { return Stage.ResourceManager; }
        }

        public Display Display {
            get { return Stage.Game.Display; }
        }

        public Camera Camera { get; set; }

        public RenderController(Stage stage) : base(stage) {
        }
    }
}
