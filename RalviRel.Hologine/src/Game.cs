/*
 * Application that owns a message dispatcher, a resource manager, an input manager, a state
 * manager and a list of stages. Each Update moves key input on, delivers queued messages and
 * updates the stages. Each Draw draws the stages in the same order.
 */
using System.Collections.Generic;
using System.Linq;
using RalviRel.Algae;
using RalviRel.Algae.Platform;
using RalviRel.Hologine.Input;
using RalviRel.Hologine.Messaging;
using RalviRel.Hologine.Resources;

namespace RalviRel.Hologine {
    public class Game : Application {
        List<Stage> stages = new List<Stage>();

        public MessageDispatcher MessageDispatcher { get; private set; }

        public ResourceManager ResourceManager { get; private set; }

        public InputManager InputManager { get; private set; }

        public StateManager StateManager { get; private set; }

        public Game() {
            MessageDispatcher = new MessageDispatcher();
            ResourceManager = new NativeResourceManager(Renderer);
            InputManager = new InputManager();
            StateManager = new StateManager(this);
        }

        public void AddStage(Stage stage) {
            stages.Add(stage);
        }

        public override void OnKeyDown(KeyboardEventArgs e) {
            InputManager.OnKeyDown(e);
            base.OnKeyDown(e);
        }

        public override void OnKeyUp(KeyboardEventArgs e) {
            InputManager.OnKeyUp(e);
            base.OnKeyUp(e);
        }

        /// <summary>
        /// The keyboard moves on first, then queued messages go out, then each stage updates in
        /// Priority order; a stage that has exited is dropped.
        /// </summary>
        public override void Update() {
            InputManager.KeyboardState.Store();
            MessageDispatcher.ProcessQueue();

            // Exited stages are dropped before the loop, so none of them is updated. Draw does no
            // filtering, so it still draws a stage that exits during this update.
            stages.RemoveAll(s => s.Exited);
            // OrderBy is a stable sort: the lowest Priority goes first, and stages with equal
            // Priority keep the order they were added in.
            foreach (Stage stage in stages.OrderBy(s => s.Priority)) {
                stage.Update(UpdateInterval);
            }

            base.Update();
        }

        public override void Draw() {
            foreach (Stage stage in stages.OrderBy(s => s.Priority)) {
                stage.Draw();
            }

            base.Draw();
        }
    }
}
