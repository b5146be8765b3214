/*
 * Runs the demo game without a GPU by calling TestGame's initialize, load, update and draw steps
 * and its key events directly. Each test then checks one feature: driving and steering the car,
 * its lights, its wheels, camera zoom, the sun and block, and the frame counter. Demo keeps the
 * stage from the latest StageUpdateMessage. All<T> searches that stage, so Start, which runs one
 * frame, must come before it. A key's effect shows in the frames that follow the event, so tests
 * press or release and then step Frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RalviRel.Algae;
using RalviRel.Algae.Graphics;
using RalviRel.Algae.Platform;
using RalviRel.Hologine;
using RalviRel.Hologine.Components;
using RalviRel.Hologine.Resources;
using Xunit;

public class DemoTests {
    // TestGame on the real stage file, driven through Application's key events and frames.
    class Demo : TestGame {
        /// <summary>
        /// Null until the first stage update. After that it holds whichever stage sent the latest
        /// StageUpdateMessage.
        /// </summary>
        public Stage Stage;

        public Demo() {
            MessageDispatcher.Subscribe<StageUpdateMessage>(m => Stage = ((StageUpdateMessage) m).Stage);
        }

        /// <summary>
        /// Order matters here: initialize, load content, then one frame so that Stage is set. It
        /// returns this so a test can write new Demo().Start().
        /// </summary>
        public Demo Start() {
            OnInitialize();
            LoadContent();
            Frames(1);
            return this;
        }

        public void Frames(int count) {
            for (int i = 0; i < count; i++) {
                // Clearing the renderer's draw list each frame means Draws holds only the last
                // frame's draws, which the counter test relies on.
                Renderer.BeginFrame();
                Update();
                Draw();
            }
        }

        public void Press(KeyCode key) {
            OnKeyDown(new KeyboardEventArgs(key));
        }

        public void Release(KeyCode key) {
            OnKeyUp(new KeyboardEventArgs(key));
        }

        public List<T> All<T>() where T : Component {
            // Takes a snapshot: entities made after this call are not in the returned list.
            return Stage.GetEntities().SelectMany(e => e.GetComponents<T>()).ToList();
        }
    }

    /// <summary>
    /// Maps local +Z through the world matrix, without translation, and takes atan2(x, z). Facing
    /// +Z gives 0. Turned so +Z points to +X gives π/2, so turning toward +X reads as positive.
    /// </summary>
    static float Heading(Entity entity) {
        Vector3 d = Vector3.TransformNormal(Vector3.UnitZ, entity.GetComponent<TransformComponent>().World);
        return (float) Math.Atan2(d.X, d.Z);
    }

    [Fact]
    public void TheDemoRunsFramesUntilEscapeOrTheEndOfItsInput() {
        // Both inputs must give exactly two updates. In the first, Escape ends the run even though
        // lines remain after it; the second runs out of input.
        foreach (string input in new[] {"\n\ndown Escape\n\n\n", "\n\n"}) {
            var game = new Demo {Input = new StringReader(input)};
            int frames = 0;
            game.MessageDispatcher.Subscribe<StageUpdateMessage>(m => frames++);
            game.Run();
            Assert.Equal(2, frames);
        }
    }

    [Fact]
    public void UpDrivesDownReversesAndWithBothOrNeitherTheCarCoastsToRest() {
        var game = new Demo().Start();
        var car = game.All<PlayerCarLogicComponent>().Single();
        game.Press(KeyCode.Up);
        game.Frames(60);
        // After 60 frames with Up held, the car must exceed speed 20 and must have moved past 5 on
        // +Z.
        Assert.True(car.Speed > 20 && car.Entity.GetComponent<TransformComponent>().Position.Z > 5);

        game.Press(KeyCode.Down);
        // With Up and Down held together, the gear settles at Park within two frames.
        game.Frames(2);
        Assert.Equal(CarGear.Park, car.Gear);

        game.Release(KeyCode.Up);
        game.Frames(120);
        // With only Down held, the car reverses to below -10.
        Assert.True(car.Speed < -10);

        game.Release(KeyCode.Down);
        game.Frames(600);
        // With no keys held, coasting must reach exactly 0, not just approach it.
        Assert.Equal(0f, car.Speed);
    }

    [Fact]
    public void SpaceBrakesHarderThanCoasting() {
        var game = new Demo().Start();
        var car = game.All<PlayerCarLogicComponent>().Single();
        game.Press(KeyCode.Up);
        game.Frames(60);
        game.Release(KeyCode.Up);
        float start = car.Speed;
        game.Frames(10);
        // This is the fraction of speed kept over ten coasting frames, for example 0.9.
        float coasted = car.Speed/start;
        start = car.Speed;
        game.Press(KeyCode.Space);
        game.Frames(10);
        // Braking for ten frames must keep less than coasting would keep over twenty. If coasting
        // keeps 0.9, braking must keep below 0.81.
        Assert.True(car.Speed/start < coasted*coasted);
    }

    [Fact]
    public void LeftAndRightTurnTheCarMoreTheFasterItGoes() {
        var game = new Demo().Start();
        Entity car = game.All<PlayerCarLogicComponent>().Single().Entity;
        game.Press(KeyCode.Left);
        game.Frames(10);
        // At a standstill, Left must leave the heading exactly unchanged.
        Assert.Equal(0f, Heading(car));

        var turns = new List<float>();
        game.Press(KeyCode.Up);
        // Each round drives straight for some frames, then turns Left for five and records the
        // heading change. The second round has had longer to speed up, so its turn must be larger,
        // and Left must give a positive change.
        foreach (int frames in new[] {10, 60}) {
            game.Release(KeyCode.Left);
            game.Frames(frames);
            float heading = Heading(car);
            game.Press(KeyCode.Left);
            game.Frames(5);
            turns.Add(Heading(car) - heading);
        }
        Assert.True(turns[0] > 0 && turns[1] > turns[0]);

        game.Release(KeyCode.Left);
        game.Press(KeyCode.Right);
        float before = Heading(car);
        game.Frames(5);
        // Right must turn the heading the other way.
        Assert.True(Heading(car) < before);
    }

    [Fact]
    public void LeftShiftTogglesTheHeadlightsOnceAndTheBrakeLightsFollowTheCar() {
        var game = new Demo().Start();
        var car = game.All<PlayerCarLogicComponent>().Single();
        var heads = game.All<CarHeadLightComponent>();
        var brakes = game.All<CarBrakeLightComponent>();
        Assert.Equal(2, heads.Count);
        Assert.Equal(2, brakes.Count);
        Assert.DoesNotContain(brakes, b => b.IsActive);

        // ShiftLeft stays held for sixty frames, yet the headlights toggle only once.
        game.Press(KeyCode.ShiftLeft);
        game.Press(KeyCode.Up);
        game.Frames(30);
        game.Press(KeyCode.Left);
        game.Frames(30);
        Vector3 ahead = Vector3.TransformNormal(-Vector3.UnitZ, car.Entity.GetComponent<TransformComponent>().World);
        // Each headlight must point along the car's local -Z, which has swung to negative X after
        // turning Left.
        Assert.All(heads, h => Assert.True(h.IsActive && (h.Direction - ahead).Length() < 1e-5f));
        Assert.True(ahead.X < -0.1f);
        // The exact float comparisons hold because both quotients are fixed values, 4 while not
        // braking and 1.5 with Space held.
        Assert.All(brakes, b => Assert.True(b.IsActive && b.LinearAttenuation == 2/0.5f));

        game.Press(KeyCode.Space);
        game.Frames(2);
        Assert.All(brakes, b => Assert.Equal(2/1.5f, b.LinearAttenuation));

        game.Release(KeyCode.Space);
        game.Release(KeyCode.ShiftLeft);
        // One frame with ShiftLeft released lets the next press count as new. That press switches
        // the headlights off, and the brake lights with them.
        game.Frames(1);
        game.Press(KeyCode.ShiftLeft);
        game.Frames(1);
        Assert.DoesNotContain(heads, h => h.IsActive);
        Assert.DoesNotContain(brakes, b => b.IsActive);

        // A destroyed headlight no longer follows the car.
        heads[0].Entity.Destroy();
        // This toggles the lights back on.
        game.Release(KeyCode.ShiftLeft);
        game.Frames(1);
        game.Press(KeyCode.ShiftLeft);
        game.Frames(1);
        Assert.False(heads[0].IsActive);
        Assert.True(heads[1].IsActive);
    }

    [Fact]
    public void OnlyTheCarsWheelsSpinWithTheSpeedItHadBeforeItsLastChange() {
        var game = new Demo().Start();
        var car = game.All<PlayerCarLogicComponent>().Single();
        var wheels = game.All<CarWheelLogicComponent>();
        // A wheel component on an entity outside the car, which must stay still.
        var stray = new Entity(game.Stage);
        stray.AddComponent(typeof(TransformComponent));
        var strayWheel = (CarWheelLogicComponent) stray.AddComponent(typeof(CarWheelLogicComponent));

        game.Press(KeyCode.Up);
        // Speed is read after 29 frames, and the wheel's up axis just before the 30th frame.
        game.Frames(29);
        float before = car.Speed;
        var wheel = wheels[0].Entity.GetComponent<TransformComponent>();
        Vector3 up = Vector3.TransformNormal(Vector3.UnitY, wheel.World);
        game.Frames(1);

        Assert.Equal(4, wheels.Count);
        // During that frame the wheels use the speed from before it, even though the car's speed
        // changed in the same frame.
        Assert.All(wheels, w => Assert.Equal(before, w.RotationVelocity));
        Assert.NotEqual(before, car.Speed);
        Assert.Equal(0f, strayWheel.RotationVelocity);
        Vector3 now = Vector3.TransformNormal(Vector3.UnitY, wheel.World);
        // The wheel turns by velocity times UpdateInterval per frame. A velocity of 12 with an
        // interval of 0.02 would turn it 0.24 rad.
        Assert.Equal(before*game.UpdateInterval, (float) Math.Acos(Vector3.Dot(up, now)), 3);
        // Turned about +X: the wheel's top rolls toward +Z, the way the car drives.
        Assert.True(Vector3.Cross(up, now).X > 0);
    }

    [Fact]
    public void TheKeypadZoomsTheCameraNoNearerThanEightOrMovesTheCarWithLeftCtrl() {
        var game = new Demo().Start();
        var camera = game.All<PlayerCameraComponent>().Single();
        // The camera's entity is the car's entity, so this transform is the car's.
        var car = camera.Entity.GetComponent<TransformComponent>();
        game.Press(KeyCode.PadMinus);
        game.Frames(31);
        // PadMinus held for 31 frames must give a distance of 28.
        Assert.Equal(12 + 16f, camera.Distance, 3);

        game.Release(KeyCode.PadMinus);
        game.Press(KeyCode.PadPlus);
        game.Frames(120);
        // PadPlus zooms in but stops exactly at 8.
        Assert.Equal(8f, camera.Distance);

        float height = car.Position.Y;
        game.Press(KeyCode.ControlLeft);
        // With ControlLeft held, the keypad moves the car instead: PadPlus raises it by 2 over 31
        // frames, PadMinus lowers it by 1 over 16, and the distance stays at 8.
        game.Frames(31);
        Assert.Equal(height + 2, car.Position.Y, 3);
        game.Release(KeyCode.PadPlus);
        game.Press(KeyCode.PadMinus);
        game.Frames(16);
        Assert.Equal(height + 1, car.Position.Y, 3);
        Assert.Equal(8f, camera.Distance);
    }

    [Fact]
    public void TheSunTurnsAQuarterInEightSecondsAndTheBlockSpins() {
        var game = new Demo().Start();
        var sun = game.All<DirectionalLightComponent>().Single();
        var block = game.All<SimpleLogicComponent>().Single().Entity.GetComponent<TransformComponent>();
        // With Start's frame included, this makes 30 frames, after which the block's local X must
        // point along world +Z.
        game.Frames(29);
        Vector3 side = Vector3.TransformNormal(Vector3.UnitX, block.World);
        Assert.Equal(1f, side.Z, 3);

        game.Frames(450);
        // After 480 frames in all, the sun must point along +X with no Y part.
        Assert.Equal(1f, sun.Direction.X, 3);
        Assert.Equal(0f, sun.Direction.Y, 3);
    }

    [Fact]
    public void TheCounterShowsTheFramesOfEachSecondAndKeepsItsTextWithinTheSecond() {
        var game = new Demo().Start();
        // The font material's first pass identifies the counter's draw, which is absent just after
        // Start.
        CompiledMaterialPass pass = game.ResourceManager.Load<CompiledMaterialResource>("debug/font.xml").Value[0];
        Assert.DoesNotContain(game.Renderer.Draws, d => d.Pass == pass);

        game.Frames(125);
        DrawRecord draw = game.Renderer.Draws.Single(d => d.Pass == pass);
        Array vertices = draw.Mesh.Vertices;
        // Six indices per character: "FPS: 60 (max)" has 13 characters, giving 78.
        Assert.Equal("FPS: 60 (max)".Length*6, draw.IndexCount);

        game.Frames(30);
        // Thirty more frames reuse the same vertex array, so the text mesh is not rebuilt within
        // that span.
        Assert.Same(vertices, game.Renderer.Draws.Single(d => d.Pass == pass).Mesh.Vertices);
    }
}
