/*
 * Checks resource loading and stage files, using either the shipped content folder or a fresh temp
 * folder written for each test. Folder also registers the engine and test assemblies with the
 * StateManager. Type names in stage YAML, short or namespace-qualified, then resolve to components
 * and to controllers such as CountingController. Tests load materials, textures, OBJ meshes and
 * whole stages and compare the parsed results.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using RalviRel.Algae;
using RalviRel.Algae.Graphics;
using RalviRel.Hologine.Components;
using RalviRel.Hologine.Resources;
using Xunit;

namespace RalviRel.Hologine.Tests {
    /// <summary>
    /// A controller whose only setup is a TransformComponent requirement; StageFileBuildsStage
    /// enumerates it to see which entities it holds.
    /// </summary>
    public class CountingController : Controller {
        public CountingController(Stage stage) : base(stage) {
            AddRequirement(typeof(TransformComponent));
        }
    }

    public class ResourceTests {
        static Game Content() {
            var game = new Game();
            game.ResourceManager.ResourcePath = "content";
            return game;
        }

        /// <summary>
        /// files alternates names and contents, so its length must be even; an odd count throws at
        /// files[i + 1]. Each call gets its own GUID-named folder, so tests never share files.
        /// </summary>
        static Game Folder(params string[] files) {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            for (int i = 0; i < files.Length; i += 2) {
                File.WriteAllText(Path.Combine(dir, files[i]), files[i + 1]);
            }
            var game = new Game();
            game.ResourceManager.ResourcePath = dir;
            game.StateManager.RegisterAssembly(typeof(Game).Assembly);
            game.StateManager.RegisterAssembly(typeof(CountingController).Assembly);
            return game;
        }

        [Fact]
        public void MaterialIsLoadedOncePerPath() {
            ResourceManager manager = Content().ResourceManager;
            var a = manager.Load<CompiledMaterialResource>("mesh/diffuse.xml");
            // The same path gives the same instance, which RenderTests' Draws depends on when
            // matching passes by reference.
            Assert.Same(a, manager.Load<CompiledMaterialResource>("mesh/diffuse.xml"));
            Assert.Equal(1, a.Value.PassCount);
            Assert.Equal(new[] {"Position", "Normal", "Texture"}, a.Value.Definition.Inputs);
        }

        [Fact]
        public void DefaultTextureIsWhite() {
            Texture2D texture = Content().ResourceManager.Load<Texture2DResource>("mesh/defaultTexture.xml").Value;
            var texels = new Color[texture.Width*texture.Height];
            texture.GetData(texels, TextureFormat.RGBA, 0);
            Assert.All(texels, c => Assert.Equal(Color.White, c));
        }

        [Fact]
        public void BlockModelHasTwelveTriangles() {
            Mesh mesh = Content().ResourceManager.Load<ObjMeshResource>("models/block.obj").Value;
            // 36 indices are 12 triangles of three.
            Assert.Equal(36, mesh.IndexCount);
        }

        [Fact]
        public void StageFileBuildsStage() {
            // The one-vertex block.obj with a single face gives 3 indices. The second entity names
            // its type in full and refers to the first by its name, car.
            var game = Folder("block.obj", "v 0 0 0\nf 1 1 1\n", "stage.yml",
                "controllers: [CountingController]\n" +
                "entities:\n" +
                "  - name: car\n" +
                "    components:\n" +
                "      - {type: TransformComponent, Position: [1, 2.5, -3]}\n" +
                "      - {type: MeshResourceComponent, ResourceHandle: block.obj, CastsShadows: false}\n" +
                "  - components:\n" +
                "      - {type: RalviRel.Hologine.Components.TransformComponent, Parent: car}\n");
            Stage stage = game.StateManager.Load("stage.yml");

            Entity[] entities = stage.GetEntities().ToArray();
            // Both entities have a TransformComponent, so the counting controller holds exactly
            // the stage's entities, in the same order.
            Assert.Equal(entities, stage.GetControllers().OfType<CountingController>().Single().ToArray());
            Assert.Equal(new Vector3(1, 2.5f, -3), entities[0].GetComponent<TransformComponent>().Position);
            Assert.Same(entities[0], entities[1].GetComponent<TransformComponent>().Parent);
            var mesh = entities[0].GetComponent<MeshResourceComponent>();
            // The YAML string block.obj becomes a loaded ObjMeshResource.
            Assert.Equal(3, ((ObjMeshResource) mesh.ResourceHandle).Value.IndexCount);
            Assert.False(mesh.CastsShadows);
        }

        [Fact]
        public void ObjParserEdgeCases() {
            // One resource object is reused: each load call reloads it in place from text with an
            // optional group filter, so results are read before the next call.
            var obj = Folder("empty.obj", "").ResourceManager.Load<ObjMeshResource>("empty.obj");
            Func<string, string, ObjMeshResource> load = (text, group) => {
                obj.Load(new MemoryStream(Encoding.UTF8.GetBytes(text)), group);
                return obj;
            };

            // "1//1" reads the zero dummy texture, not vt 1.
            var vertex = ((ObjMeshResourceVertex[]) load("v 1 2 3\nvt 0.5 0.5\nvn 0 0 1\nf 1//1 1//1 1//1", null).Value.Vertices)[0];
            Assert.Equal(new Vector3(1, 2, 3), vertex.Position);
            Assert.Equal(new Vector3(0, 0, 1), vertex.Normal);
            Assert.Equal(Vector2.Zero, vertex.Texture);
            // A polygon gives one triangle; a repeated group only its first block.
            Assert.Equal(3, load("v 0 0 0\nf 1 1 1 1 1", null).Value.IndexCount);
            string groups = "v 0 0 0\ng a\nf 1 1 1\ng b\nf 1 1 1\ng a\nf 1 1 1\nf 1 1 1";
            // The second block of group a, with two faces, is skipped, leaving the 3 indices from
            // the first block.
            Assert.Equal(3, load(groups, "a").Value.IndexCount);
            // A group absent from the file leaves the resource invalid.
            Assert.False(load(groups, "c").IsValid);
        }

        [Fact]
        public void UnknownStageTypeThrows() {
            var game = Folder("stage.yml", "controllers: [NoSuchController]\n");
            // ThrowsAny accepts any exception type, so only the message naming the missing
            // controller is checked.
            Assert.Contains("NoSuchController",
                Assert.ThrowsAny<Exception>(() => game.StateManager.Load("stage.yml")).Message);
        }
    }
}
