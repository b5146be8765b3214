/*
 * Owns a stage's controllers and entities and drives them. Update and Draw each push a stage
 * message first, then call every controller in the order it was attached. Entity removal and
 * refresh are passed on to every controller so their own entity sets follow the stage. Each stage
 * loads resources through its own manager.
 */
using System;
using System.Collections.Generic;
using RalviRel.Hologine.Components;
using RalviRel.Hologine.Messaging;
using RalviRel.Hologine.Resources;

namespace RalviRel.Hologine {
    public class Stage {
        List<Controller> controllers = new List<Controller>();
        List<Entity> entities = new List<Entity>();
        ResourceManager resourceManager;

        public Game Game { get; private set; }

        public bool Exited { get; set; }

        public MessageDispatcher MessageDispatcher {
            get { return Game.MessageDispatcher; }
        }

        public ResourceManager ResourceManager {
            get { return resourceManager; }
        }

        public int Priority { get; set; }

        public Stage(Game game) {
            Game = game;

            // A separate manager for this stage, set to the same resource path as the game's
            // manager.
            resourceManager = new NativeResourceManager(game.Renderer);
            resourceManager.ResourcePath = game.ResourceManager.ResourcePath;
        }

        public void Update(float delta) {
            // Push stage update message
            var msg = new StageUpdateMessage {
                Delta = delta,
                Stage = this
            };
            // Pushed before any controller updates, carrying this frame's delta.
            MessageDispatcher.PushMessage(msg, true);

            foreach (Controller controller in controllers) {
                controller.Update(delta);
            }
        }

        public void Draw() {
            // Push stage draw message
            var msg = new StageDrawMessage {
                Stage = this
            };
            // Pushed before any controller draws.
            MessageDispatcher.PushMessage(msg, true);

            foreach (Controller controller in controllers) {
                controller.Draw();
            }
        }

        internal void AttachController(Controller controller) {
            // Duplicates are ignored, so each controller is updated and drawn once per frame.
            if (!controllers.Contains(controller)) {
                controllers.Add(controller);
            }
        }

        internal void RemoveController(Controller controller) {
            controllers.Remove(controller);
        }

        internal void AttachEntity(Entity entity) {
            // Duplicates are ignored; the entity is kept in attach order.
            if (!entities.Contains(entity)) {
                entities.Add(entity);
            }
        }

        internal void RemoveEntity(Entity entity) {
            // Every controller drops the entity before the stage's own list does.
            controllers.ForEach(c => c.Remove(entity));
            entities.Remove(entity);
        }

        internal void RefreshEntity(Entity entity) {
            // Asks every controller to check the entity again.
            controllers.ForEach(c => c.Check(entity));
        }

        public IEnumerable<Controller> GetControllers() {
            // Returns the live list rather than a copy, so later attaches and removals show
            // through it.
            return controllers;
        }

        public IEnumerable<Entity> GetEntities() {
            return entities;
        }
    }
}
