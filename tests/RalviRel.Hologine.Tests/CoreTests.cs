/*
 * Tests the Hologine core by building a fresh Game, and usually a Stage, in each test, so no state
 * carries between tests. They drive the message dispatcher, entities and their components,
 * controllers and stages only through public calls, then assert what reached subscribers or lists.
 * Several tests depend on timing: some effects land at once, while others wait for Game.Update.
 * The last test traces a key's ButtonState across successive updates.
 */
using System.Collections.Generic;
using System.Linq;
using RalviRel.Algae.Graphics;
using RalviRel.Algae.Platform;
using RalviRel.Hologine;
using RalviRel.Hologine.Components;
using RalviRel.Hologine.Input;
using RalviRel.Hologine.Messaging;
using Xunit;

public class CoreTests {
    /// <summary>
    /// An empty message type, so that Subscribe&lt;Ping&gt; receives these pushes and nothing else.
    /// </summary>
    class Ping : Message {
    }

    /// <summary>
    /// Records every delta passed to Update, so a test can check which stage updated it and with
    /// what value.
    /// </summary>
    class Counter : UpdatableComponent {
        public List<float> Deltas = new List<float>();

        public Counter(Entity entity) : base(entity) {
        }

        public override void Update(float delta) {
            Deltas.Add(delta);
        }
    }

    /// <summary>
    /// Counts its Update and Draw calls. Enumerating it yields the entities it currently holds,
    /// which must have both required component types.
    /// </summary>
    class CameraTracker : Controller {
        public int Updates, Draws;

        public CameraTracker(Stage stage) : base(stage) {
            AddRequirement(typeof(TransformComponent));
            AddRequirement(typeof(CameraComponent));
        }

        public override void Update(float delta) {
            Updates++;
        }

        public override void Draw() {
            Draws++;
        }
    }

    [Fact]
    public void ImmediateMessagesArriveAtOnceAndQueuedOnesWaitForTheGameUpdate() {
        var game = new Game();
        var received = new List<Message>();
        // Kept in a variable so that Subscribe and the later Unsubscribe get the same handler.
        MessageQueueEventHandler handler = received.Add;
        game.MessageDispatcher.Subscribe<Ping>(handler);

        var now = new Ping();
        // With true the message is delivered during PushMessage itself. With false, as for later,
        // it waits for game.Update.
        game.MessageDispatcher.PushMessage(now, true);
        var later = new Ping();
        game.MessageDispatcher.PushMessage(later, false);
        Assert.Equal(new Message[] {now}, received);

        game.Update();
        Assert.Equal(new Message[] {now, later}, received);

        // After Unsubscribe, even an immediate Ping no longer reaches the list, so the count stays
        // at 2.
        game.MessageDispatcher.Unsubscribe<Ping>(handler);
        game.MessageDispatcher.PushMessage(new Ping(), true);
        Assert.Equal(2, received.Count);
    }

    [Fact]
    public void ComponentsAreFoundByTypeAndDestroyingAnEntityTellsThemAndRemovesIt() {
        var game = new Game();
        var stage = new Stage(game);
        var tracker = new CameraTracker(stage);
        var entity = new Entity(stage);
        // AddComponent takes a Type and returns the component it made. The lookups below find
        // components by a base type: the mesh as ResourceComponent<Mesh>, the player camera as
        // CameraComponent.
        var mesh = entity.AddComponent(typeof(MeshResourceComponent));
        entity.AddComponent(typeof(TransformComponent));
        entity.AddComponent(typeof(PlayerCameraComponent));
        var light = entity.AddComponent(typeof(AmbientLightComponent));

        Assert.Same(mesh, entity.GetComponents<ResourceComponent<Mesh>>().Single());
        Assert.IsType<PlayerCameraComponent>(entity.GetComponent<CameraComponent>());
        Assert.Null(entity.GetComponent<SpotLightComponent>());
        // The tracker took the entity once its TransformComponent and a CameraComponent subclass
        // were both present.
        Assert.Same(entity, tracker.Single());

        var spawns = new List<LightSpawnMessage>();
        // No update runs between Destroy and the assert, so the Destroyed LightSpawnMessage for
        // the ambient light must arrive at once. Single also requires that exactly one such
        // message names a light.
        game.MessageDispatcher.Subscribe<LightSpawnMessage>(m => spawns.Add((LightSpawnMessage) m));
        entity.Destroy();

        Assert.Same(light, spawns.Single(m => m.Type == SpawnMessageType.Destroyed).Light);
        Assert.Empty(stage.GetEntities());
        Assert.Empty(tracker);
    }

    [Fact]
    public void AControllerHoldsExactlyTheEntitiesThatMeetItsRequirementsAndRunsWithItsStage() {
        var game = new Game();
        var stage = new Stage(game);
        var full = new Entity(stage);
        full.AddComponent(typeof(TransformComponent));
        var camera = full.AddComponent(typeof(CameraComponent));
        // This entity has no camera, so the tracker must never take it.
        new Entity(stage).AddComponent(typeof(TransformComponent));

        // Made after the entities, it still finds them.
        var tracker = new CameraTracker(stage);
        Assert.Equal(new[] {full}, tracker);

        // Removing a required component drops the entity from the tracker at once.
        full.RemoveComponent(camera);
        Assert.Empty(tracker);

        // One stage Update and one Draw must each reach the controller exactly once.
        stage.Update(0.5f);
        stage.Draw();
        Assert.Equal(1, tracker.Updates);
        Assert.Equal(1, tracker.Draws);
    }

    [Fact]
    public void UpdatableComponentsUpdateOnlyWithTheirOwnStage() {
        var game = new Game();
        var stage = new Stage(game);
        var other = new Stage(game);
        // AddComponent returns the component as a base type, hence the cast. Only stage's update
        // of 0.25 may reach it, not the other stage's 0.5.
        var counter = (Counter) new Entity(stage).AddComponent(typeof(Counter));

        stage.Update(0.25f);
        other.Update(0.5f);

        Assert.Equal(new[] {0.25f}, counter.Deltas);
    }

    [Fact]
    public void TheGameUpdatesStagesByPriorityDropsExitedOnesAndDrawsEachStage() {
        var game = new Game();
        // Added first with the higher Priority value, yet expected second in order. So stages run
        // from the lower value to the higher, for Update and for Draw alike.
        var first = new Stage(game) {Priority = 2};
        var second = new Stage(game) {Priority = 1};
        game.AddStage(first);
        game.AddStage(second);
        var updated = new List<Stage>();
        var drawn = new List<Stage>();
        game.MessageDispatcher.Subscribe<StageUpdateMessage>(m => {
            // Each StageUpdateMessage carries the game's UpdateInterval as its delta.
            Assert.Equal(game.UpdateInterval, ((StageUpdateMessage) m).Delta);
            updated.Add(((StageUpdateMessage) m).Stage);
        });
        game.MessageDispatcher.Subscribe<StageDrawMessage>(m => drawn.Add(((StageDrawMessage) m).Stage));

        game.Update();
        game.Draw();
        Assert.Equal(new[] {second, first}, updated);
        Assert.Equal(new[] {second, first}, drawn);

        // An exited stage is dropped at the next game update, so only first is added to the list.
        second.Exited = true;
        game.Update();
        Assert.Equal(new[] {second, first, first}, updated);
    }

    [Fact]
    public void AKeyReadsPressedForOneUpdateThenDownAndReleasedForOneUpdateThenUp() {
        var game = new Game();
        KeyboardState keyboard = game.InputManager.KeyboardState;
        Assert.Equal(ButtonState.Up, keyboard[KeyCode.Space]);

        game.OnKeyDown(new KeyboardEventArgs(KeyCode.Space));
        var states = new List<ButtonState>();
        for (int i = 0; i < 3; i++) {
            game.Update();
            states.Add(keyboard[KeyCode.Space]);
        }
        game.OnKeyUp(new KeyboardEventArgs(KeyCode.Space));
        for (int i = 0; i < 2; i++) {
            game.Update();
            states.Add(keyboard[KeyCode.Space]);
        }

        // string.Join uses the enum names, so the five readings compare as one string.
        Assert.Equal("Pressed Down Down Released Up", string.Join(" ", states));
    }
}
