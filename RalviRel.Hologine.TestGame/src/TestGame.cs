/*
 * Sets up the test game with a 1280×720 display and registers both the engine and this assembly
 * with the state manager. It loads a stage from the content folder, and Escape or closing the
 * window exits.
 */
using System;
using RalviRel.Algae;

namespace RalviRel.Hologine
{
    internal class TestGame : Game
    {
        public TestGame()
        {
            Display.Settings = new DisplaySettings(1280, 720, false, 4, false);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Registration comes after base initialisation and covers types in both the engine
            // assembly and this game assembly.
            StateManager.RegisterAssembly(typeof(Game).Assembly);
            StateManager.RegisterAssembly(typeof(TestGame).Assembly);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            // Set before the stage file below is loaded.
            ResourceManager.ResourcePath = "content";

            var stage = StateManager.Load("stages/test/stage.yml");

            AddStage(stage);
        }

        public override void OnKeyDown(Algae.Platform.KeyboardEventArgs e)
        {
            if (e.Key == Algae.Platform.KeyCode.Escape)
            {
                Exit();
            }

            base.OnKeyDown(e);
        }

        public override void OnClose(EventArgs e)
        {
            Exit();
            base.OnClose(e);
        }

        public override void Update()
        {
            base.Update();
        }
    }
}
