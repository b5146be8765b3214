/*
 * Exercises rendering through a real Game, Stage and the demo render controllers by running whole
 * frames and inspecting the draw records the renderer collects, not pixels. xUnit builds a fresh
 * instance for every test, so each test gets a new scene from the constructor. Box adds block
 * models along Z, and Frame runs BeginFrame, Update and Draw in that order. Draws picks out the
 * records of one material's first pass by reference. Origin reads each draw's world translation
 * back from holo_World, so tests tell objects apart by position.
 */
using System.Collections.Generic;
using System.Linq;
using RalviRel.Algae;
using RalviRel.Algae.Graphics;
using RalviRel.Hologine;
using RalviRel.Hologine.Components;
using RalviRel.Hologine.Graphics;
using RalviRel.Hologine.Resources;
using Xunit;

public class RenderTests {
    readonly Game game = new Game();
    readonly Stage stage;
    /// <summary>
    /// Kept so tests can inspect the mesh camera, the film's input target and the player camera
    /// after frames run.
    /// </summary>
    readonly ForwardMeshRendererController meshRenderer;
    readonly FilmRendererController film;
    readonly PlayerCameraComponent camera;

    // The demo's render controllers, and a camera 12 units out on +X looking at the origin.
    public RenderTests() {
        game.Display.Settings = new DisplaySettings(1280, 720, false, 4, false);
        game.ResourceManager.ResourcePath = "content";
        stage = new Stage(game);
        game.AddStage(stage);
        meshRenderer = new ForwardMeshRendererController(stage);
        film = new FilmRendererController(stage);
        // Not kept in a field; its effects show only in the last test, through the mesh renderer's
        // camera and the player camera's aspect ratio.
        new EdgarRenderManagerController(stage);
        var viewer = new Entity(stage);
        viewer.AddComponent(typeof(TransformComponent));
        // The cast fails if AddComponent returns a component of another type.
        camera = (PlayerCameraComponent) viewer.AddComponent(typeof(PlayerCameraComponent));
    }

    T Add<T>(Entity entity) where T : Component {
        return (T) entity.AddComponent(typeof(T));
    }

    /// <summary>
    /// Places the block model at (0, 0, z) with a unit bounding box centred on its origin. The cast
    /// shows FlatMeshResourceComponent is a MeshResourceComponent, so both kinds take the same
    /// ResourceHandle and switches.
    /// </summary>
    Entity Box(float z, bool flat = false) {
        var entity = new Entity(stage);
        Add<TransformComponent>(entity).Position = new Vector3(0, 0, z);
        var mesh = (MeshResourceComponent) entity.AddComponent(flat
            ? typeof(FlatMeshResourceComponent) : typeof(MeshResourceComponent));
        mesh.ResourceHandle = stage.ResourceManager.Load<ObjMeshResource>("models/block.obj");
        Add<BoundingBoxComponent>(entity).Local = new BoundingBox(new Vector3(-0.5f, -0.5f, -0.5f),
            new Vector3(0.5f, 0.5f, 0.5f));
        return entity;
    }

    void Frame() {
        game.Renderer.BeginFrame();
        game.Update();
        game.Draw();
    }

    /// <summary>
    /// Matches by reference against pass 0 of the material loaded through the stage's resource
    /// manager, so it relies on that manager returning the same compiled material the renderers
    /// used; later passes are never matched.
    /// </summary>
    List<DrawRecord> Draws(string material) {
        CompiledMaterialPass pass = stage.ResourceManager.Load<CompiledMaterialResource>(material).Value[0];
        return game.Renderer.Draws.Where(d => d.Pass == pass).ToList();
    }

    /// <summary>
    /// Transforming the zero vector by the world matrix yields its translation, e.g. a box from
    /// Box(2) gives (0, 0, 2).
    /// </summary>
    static Vector3 Origin(DrawRecord draw) {
        return Vector3.Transform(Vector3.Zero, (Matrix) draw.Values["holo_World"]);
    }

    [Fact]
    public void AWorldIsTheParentsWorldTimesTheOwnPositionAndRotation() {
        var car = Add<TransformComponent>(new Entity(stage));
        var wheel = Add<TransformComponent>(new Entity(stage));
        wheel.Parent = car.Entity;
        wheel.Position = new Vector3(0, 0, 2);
        car.Position = new Vector3(1, 0, 0);

        // Rotating the parent after the child is placed moves the child: the asserted point (-1,
        // 1, 0) is the car's final position (1, 1, 0) plus the wheel's (0, 0, 2) offset turned
        // onto -X.
        car.Rotate(Vector3.UnitY, MathHelper.PiOver2);
        car.Translate(Vector3.UnitY);

        Vector3 p = Vector3.Transform(Vector3.Zero, wheel.World);
        // Rounding to four places absorbs the float residue of the quarter-turn's cosine before
        // the exact comparison.
        Assert.Equal(new[] {-1f, 1f, 0f}, new[] {p.X, p.Y, p.Z}.Select(v => (float) System.Math.Round(v, 4)));
        // Translate changes Position itself, not only World.
        Assert.Equal(1f, car.Position.Y);
    }

    [Fact]
    public void MeshesAreDrawnInTheDiffusePassAndOncePerActiveLightInsideTheFrustum() {
        Entity plain = Box(0);
        Entity tinted = Box(2);
        var material = Add<DiffuseMaterialResourceComponent>(tinted);
        material.Color = new Color(1, 0, 0);
        Entity behind = Box(0);
        // Moved to x = 40 after Box placed it at z = 0, so its Origin has Z = 0 just like plain's;
        // the light-pass check can tell them apart only by the count of draws.
        behind.GetComponent<TransformComponent>().Position = new Vector3(40, 0, 0);
        Add<AmbientLightComponent>(new Entity(stage));
        Add<PointLightComponent>(new Entity(stage));
        Add<SpotLightComponent>(new Entity(stage));
        // Inactive, so each light pass must still show exactly one draw per visible box.
        Add<PointLightComponent>(new Entity(stage)).IsActive = false;

        Frame();

        Texture2D defaultTexture = stage.ResourceManager.Load<Texture2DResource>("mesh/defaultTexture.xml").Value;
        List<DrawRecord> diffuse = Draws("mesh/diffuse.xml");
        // All three boxes, including the one at x = 40, so the diffuse pass does no culling.
        Assert.Equal(3, diffuse.Count);
        Assert.All(diffuse, d => Assert.Same(defaultTexture, d.Values["holo_DiffuseTexture"]));
        // Only the tinted box sits at Z = 2, and the exact float compare holds because its
        // translation is exact; the other two keep white, Vector3.One, as their colour.
        Assert.Equal(new Vector3(1, 0, 0), diffuse.Single(d => Origin(d).Z == 2).Values["holo_DiffuseColor"]);
        Assert.Equal(2, diffuse.Count(d => Vector3.One.Equals(d.Values["holo_DiffuseColor"])));

        // The box behind the camera is culled in the light passes only.
        foreach (string light in new[] {"mesh/ambient.xml", "mesh/point.xml", "mesh/spot.xml"}) {
            Assert.Equal(new[] {0f, 2f}, Draws(light).Select(d => Origin(d).Z).OrderBy(z => z));
        }
    }

    [Fact]
    public void FlatMeshesAreLitFromBothSidesAndMeshSwitchesTakeThemOutOfPasses() {
        var flat = Box(0, true);
        var unlit = Box(1).GetComponent<MeshResourceComponent>();
        unlit.IsLit = false;
        unlit.CastsShadows = false;
        unlit.ReceivesShadows = false;
        var ambient = new Entity(stage);
        Add<AmbientLightComponent>(ambient);
        var sun = new Entity(stage);
        var light = Add<DirectionalLightComponent>(sun);
        light.Direction = Vector3.UnitY;
        light.IsShadowCaster = true;
        Add<DirectionalShadowCasterComponent>(sun).Up = Vector3.UnitZ;

        Frame();

        // The flat box is drawn twice in the ambient pass, with normal direction 1 and then -1;
        // the unlit box at Z = 1 never appears.
        Assert.Equal(new[] {1f, -1f}, Draws("mesh/ambient.xml").Select(d => (float) d.Values["holo_NormalDirection"]));
        // Only the flat box writes shadow depth or receives shadows, since the other box has both
        // switches off.
        Assert.Equal(new[] {0f}, Draws("mesh/shadowGeom.xml").Select(d => Origin(d).Z));
        Assert.Equal(new[] {0f}, Draws("mesh/shadow.xml").Select(d => Origin(d).Z));
        // IsLit = false still leaves that box in the diffuse pass.
        Assert.Equal(2, Draws("mesh/diffuse.xml").Count);

        // Both changes must take effect by the next frame; the Empty checks rely on Draws holding
        // only the latest frame's records.
        light.IsActive = false;
        ambient.Destroy();
        Frame();
        Assert.Empty(Draws("mesh/shadowGeom.xml"));
        Assert.Empty(Draws("mesh/ambient.xml"));
    }

    [Fact]
    public void ASpotShadowMapCoversTheWholeLitCone() {
        Box(0);
        var lamp = new Entity(stage);
        var spot = Add<SpotLightComponent>(lamp);
        spot.Position = new Vector3(0, 5, 0);
        spot.Direction = Vector3.UnitY;
        spot.Cutoff = 0.5f;
        spot.IsShadowCaster = true;
        var caster = Add<SpotShadowCasterComponent>(lamp);
        caster.Length = 20;
        caster.Up = Vector3.UnitZ;

        Frame();

        // Every shadowGeom draw carries the spot's shadow view and projection, so the first one is
        // enough.
        DrawRecord depth = Draws("mesh/shadowGeom.xml").First();
        var frustum = new Frustum((Matrix) depth.Values["holo_Projection"]*(Matrix) depth.Values["holo_View"]);
        // 0.45 radians off the beam, inside the 0.5 cutoff.
        Vector3 edge = spot.Position + new Vector3((float) System.Math.Sin(0.45), -(float) System.Math.Cos(0.45), 0)*4;
        // edge lies 4 units from the lamp along a ray tilted 0.45 radians from -Y in the XY plane,
        // about (1.74, 1.40, 0); a zero-size box there must be fully inside the shadow frustum.
        Assert.Equal(FrustumResult.Inside, frustum.TestBoundingBox(new BoundingBox(edge, edge)));
    }

    [Fact]
    public void TheFilmDrawsItsInputOverTheDisplayAndRebuildsItOnResize() {
        Frame();
        DrawRecord draw = Draws("film/material.xml").Single();
        RenderTarget input = film.Input;
        // The film samples colour, shadow and depth from the layers and depth of its Input target.
        Assert.Same(input[0], draw.Values["holo_Color"]);
        Assert.Same(input[1], draw.Values["holo_Shadow"]);
        Assert.Same(input.Depth, draw.Values["holo_Depth"]);
        // The film's viewport spans the full 1280-wide display.
        Assert.Equal(1280, draw.View.Viewport.Width);

        // Changing Width replaces Input with a new 640-wide target rather than resizing the old
        // one.
        film.Width = 640;
        Assert.NotSame(input, film.Input);
        Assert.Equal(640, film.Input.Width);

        var values = new List<object>();
        for (int i = 0; i < 60; i++) {
            Frame();
            values.Add(Draws("film/material.xml").Single().Values["holo_Value"]);
        }
        // Zip pairs each of the 60 values with the next, giving 59 pairs; holo_Value must differ
        // across 11 or 12 of them.
        Assert.InRange(values.Zip(values.Skip(1), (a, b) => !a.Equals(b)).Count(c => c), 11, 12);
    }

    [Fact]
    public void TheRenderManagerAimsTheMeshCameraAtTheFilmAndAnnouncesTheAspectRatio() {
        Frame();
        // The projection takes the announced aspect ratio from the next update on.
        film.Input[1].SetData(new[] {new Color(1, 1, 1)}, TextureFormat.RGBA, 0);
        // The white texel written into layer 1 before this frame must read back with zero red
        // afterwards, so this frame rewrote that layer.
        Frame();

        Camera meshCamera = meshRenderer.Camera;
        // The mesh camera copies the player camera's view and projection and renders into the
        // film's Input.
        Assert.Equal(camera.View, meshCamera.View);
        Assert.Same(film.Input, meshCamera.RenderTarget);
        // 1280/720 comes from the display settings set in the constructor.
        Assert.Equal(1280f/720f, camera.AspectRatio);
        Assert.Equal(camera.Projection, meshCamera.Projection);

        var texels = new Color[1];
        film.Input[1].GetData(texels, TextureFormat.RGBA, 0);
        Assert.Equal(0f, texels[0].Red);
    }
}
