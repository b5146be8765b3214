/*
 * Draws every entity that has a mesh, transform and bounding box using forward lighting. Each
 * frame it first renders depth maps for the active directional and spot lights that cast shadows.
 * It then draws the scene once for diffuse colour, again for each active ambient, point and spot
 * light, and once more for each depth map using the shadow material. Lights become known only
 * through spawn messages, which fill four lists, one per light type. The depth passes store a
 * light matrix, depth texture and offset in generatedShadows, which the final shadow pass reads,
 * so they must run first within the same Draw. DrawMeshes is the loop shared by every pass; its
 * mode chooses culling, material inputs and which meshes take part.
 */
using System;
using System.Collections.Generic;
using RalviRel.Algae;
using RalviRel.Algae.Graphics;
using RalviRel.Hologine.Messaging;
using RalviRel.Hologine.Resources;

namespace RalviRel.Hologine.Components {
    public class ForwardMeshRendererController : RenderController {
        /// <summary>
        /// Per-frame record of one shadow-casting light: its depth map, its projection-times-view
        /// matrix and the depth offset handed to the shadow material.
        /// </summary>
        struct CachedShadow {
            public Texture2D Texture;
            public Matrix Matrix;
            public float DepthOffset;
        }

        /// <summary>
        /// Loaded once in the constructor; every pass below uses only pass index 0 of its material.
        /// </summary>
        CompiledMaterial diffusePassMaterial;
        CompiledMaterial ambientPassMaterial;
        CompiledMaterial pointPassMaterial;
        CompiledMaterial spotPassMaterial;

        /// <summary>
        /// Bound as the diffuse texture when an entity has no diffuse material, or one whose
        /// resource is not valid.
        /// </summary>
        Texture2D defaultTexture;
        Texture2D defaultDepthTexture;

        /// <summary>
        /// The first writes caster depth into each light's render target; the second samples those
        /// maps while drawing to the camera.
        /// </summary>
        CompiledMaterial shadowDepthPassMaterial;
        CompiledMaterial shadowPassMaterial;

        /// <summary>
        /// Changed only by LightSpawnMessageHandler; the draw passes walk them every frame.
        /// </summary>
        List<AmbientLightComponent> ambientLights = new List<AmbientLightComponent>();
        List<PointLightComponent> pointLights = new List<PointLightComponent>();
        List<DirectionalLightComponent> directionalLights = new List<DirectionalLightComponent>();
        List<SpotLightComponent> spotLights = new List<SpotLightComponent>();

        /// <summary>
        /// Base edge length of a shadow map in pixels, multiplied by each caster's Quality.
        /// </summary>
        int shadowMapSize = 1024;

        /// <summary>
        /// Copied into each cached shadow and sent as holo_DepthOffset when that shadow is drawn.
        /// </summary>
        float directionalPassDepthOffset = 0.005f;
        float spotPassDepthOffset = 0.005f;

        /// <summary>
        /// Cleared at the start of every Draw, filled by the two depth passes and read by
        /// DrawShadowPass.
        /// </summary>
        List<CachedShadow> generatedShadows = new List<CachedShadow>();

        /// <summary>
        /// Halves x, y and z and adds 0.5, so a clip-space value of -1 becomes 0 and 1 stays 1,
        /// which is the 0..1 range used for texture lookups and stored depth.
        /// </summary>
        readonly Matrix shadowScaleBias = new Matrix(0.5f, 0, 0, 0.5f,
            0, 0.5f, 0, 0.5f,
            0, 0, 0.5f, 0.5f,
            0, 0, 0, 1);

        /// <summary>
        /// The three requirements decide which entities this controller iterates with foreach over
        /// this. The subscription is the only way the light lists get filled.
        /// </summary>
        public ForwardMeshRendererController(Stage stage) : base(stage) {
            AddRequirement(typeof(MeshResourceComponent));
            AddRequirement(typeof(TransformComponent));
            AddRequirement(typeof(BoundingBoxComponent));

            MessageDispatcher.Subscribe<LightSpawnMessage>(LightSpawnMessageHandler);

            diffusePassMaterial = ResourceManager.Load<CompiledMaterialResource>("mesh/diffuse.xml").Value;
            ambientPassMaterial = ResourceManager.Load<CompiledMaterialResource>("mesh/ambient.xml").Value;
            pointPassMaterial = ResourceManager.Load<CompiledMaterialResource>("mesh/point.xml").Value;
            shadowDepthPassMaterial = ResourceManager.Load<CompiledMaterialResource>("mesh/shadowGeom.xml").Value;
            shadowPassMaterial = ResourceManager.Load<CompiledMaterialResource>("mesh/shadow.xml").Value;
            spotPassMaterial = ResourceManager.Load<CompiledMaterialResource>("mesh/spot.xml").Value;

            defaultTexture = ResourceManager.Load<Texture2DResource>("mesh/defaultTexture.xml").Value;
            // A 1×1 depth texture holding 1.0, the same value the shadow targets are cleared to.
            defaultDepthTexture = new Texture2D(Renderer, 1, 1, TextureFormat.Depth16);

            defaultDepthTexture.SetData(new float[] {1.0f}, TextureFormat.Depth16, 0);
        }

        /// <summary>
        /// Keeps the four light lists in step with LightComponent construction and destruction,
        /// each of which pushes a LightSpawnMessage.
        /// </summary>
        void LightSpawnMessageHandler(Message message) {
            var msg = (LightSpawnMessage) message;
            // Handle insertion
            if (msg.Type == SpawnMessageType.Created) {
                // Dispatches on runtime type; a light of any other type is ignored. List.Add does
                // no duplicate check, so a light announced twice is listed and drawn twice.
                if (msg.Light is AmbientLightComponent) {
                    ambientLights.Add(msg.Light as AmbientLightComponent);
                } else if (msg.Light is PointLightComponent) {
                    pointLights.Add(msg.Light as PointLightComponent);
                } else if (msg.Light is DirectionalLightComponent) {
                    directionalLights.Add(msg.Light as DirectionalLightComponent);
                } else if (msg.Light is SpotLightComponent) {
                    spotLights.Add(msg.Light as SpotLightComponent);
                }
            }
            // Handle removal
            else {
                // Any type other than Created counts as removal. List.Remove takes out the first
                // match only and does nothing when the light is absent.
                if (msg.Light is AmbientLightComponent) {
                    ambientLights.Remove(msg.Light as AmbientLightComponent);
                } else if (msg.Light is PointLightComponent) {
                    pointLights.Remove(msg.Light as PointLightComponent);
                } else if (msg.Light is DirectionalLightComponent) {
                    directionalLights.Remove(msg.Light as DirectionalLightComponent);
                } else if (msg.Light is SpotLightComponent) {
                    spotLights.Remove(msg.Light as SpotLightComponent);
                }
            }
        }

        /// <summary>
        /// Runs once per Draw before any pass renders. It maps the vertex elements of every valid
        /// mesh against the diffuse material's definition, and every later pass draws with that
        /// mapping.
        /// </summary>
        void PrepareMeshes() {
            foreach (Entity entity in this) {
                var meshes = entity.GetComponents<ResourceComponent<Mesh>>();

                foreach (ResourceComponent<Mesh> mesh in meshes) {
                    if (mesh.IsValid) {
                        mesh.Resource.MapElements(diffusePassMaterial.Definition);
                    }
                }
            }
        }

        /// <summary>
        /// Light culls against the camera and skips unlit meshes. Diffuse binds diffuse texture and
        /// colour. PreShadow binds only the texture and draws shadow casters into a depth map.
        /// PostShadow binds a depth map and draws shadow receivers.
        /// </summary>
        enum MeshDrawMode {
            Light,
            Diffuse,
            PostShadow,
            PreShadow
        }

        /// <summary>
        /// Shared draw loop: for each entity it sets per-object values on the pass already begun by
        /// the caller, then renders each valid mesh the mode allows. PostShadow needs a shadow
        /// value; the other modes ignore it.
        /// </summary>
        void DrawMeshes(CompiledMaterialPass pass,
            MeshDrawMode mode = MeshDrawMode.Light,
            CachedShadow? shadow = null)
        {
            // Only Light mode consults the frustum, so diffuse and both shadow modes draw every
            // entity even when it is outside the camera view.
            Frustum frustum = Camera.Frustum;

            foreach (Entity entity in this) {
                Matrix transform = entity.GetComponent<TransformComponent>().World;
                BoundingBox boundingBox = entity.GetComponent<BoundingBoxComponent>().World;

                if (mode == MeshDrawMode.Light && frustum.TestBoundingBox(boundingBox) == FrustumResult.Outside) {
                    continue;
                }

                pass.SetValue("holo_World", transform);
                // The inverse transpose of the world matrix keeps normals perpendicular to
                // surfaces even under non-uniform scaling.
                pass.SetValue("holo_Normal", Matrix.Transpose(Matrix.Invert(transform)));

                // Stays identity except in PostShadow, so holo_Shadow is set on every draw.
                Matrix shadowMatrix = Matrix.Identity;
                if (mode == MeshDrawMode.Diffuse || mode == MeshDrawMode.PreShadow) {
                    DiffuseMaterialResourceComponent material =
                        entity.GetComponent<DiffuseMaterialResourceComponent>();
                    // No diffuse material means the default texture with white colour (1, 1, 1);
                    // PreShadow skips the colour because the depth pass needs only the texture.
                    if (material == null) {
                        pass.SetValue("holo_DiffuseTexture", defaultTexture);
                        if (mode != MeshDrawMode.PreShadow) {
                            pass.SetValue("holo_DiffuseColor", Vector3.One);
                        }
                    } else {
                        // A material whose resource did not load still supplies its colour but
                        // falls back to the default texture.
                        if (material.IsValid) {
                            pass.SetValue("holo_DiffuseTexture", material.Resource);
                        } else {
                            pass.SetValue("holo_DiffuseTexture", defaultTexture);
                        }
                        if (mode != MeshDrawMode.PreShadow) {
                            pass.SetValue("holo_DiffuseColor", material.Color.ToVector3());
                        }
                    }
                } else if (mode == MeshDrawMode.PostShadow) {
                    pass.SetValue("holo_ShadowTexture", shadow.Value.Texture);
                    // Read right to left, this takes a point from camera view space back to world
                    // space, then into the light's clip space, then into the 0..1 texture range of
                    // the depth map.
                    shadowMatrix = shadowScaleBias*shadow.Value.Matrix*Matrix.Invert(Camera.View);
                }
                pass.SetValue("holo_Shadow", shadowMatrix);

                var meshResources = entity.GetComponents<MeshResourceComponent>();
                foreach (MeshResourceComponent meshResource in meshResources) {
                    if (meshResource.IsValid) {
                        // Each mode filters meshes by a different flag: casters for the depth map,
                        // receivers for the shadow pass, and lit meshes for light passes.
                        if (mode == MeshDrawMode.PreShadow && !meshResource.CastsShadows) {
                            continue;
                        }

                        if (mode == MeshDrawMode.PostShadow && !meshResource.ReceivesShadows) {
                            continue;
                        }

                        if (mode == MeshDrawMode.Light && !meshResource.IsLit) {
                            continue;
                        }

                        // Reset before every draw, because the flat-mesh case below leaves it at
                        // -1.
                        pass.SetValue("holo_NormalDirection", 1.0f);
                        meshResource.Resource.Render(MeshRenderMode.Triangles, meshResource.Resource.IndexCount);

                        // In light passes a flat mesh is rendered a second time with
                        // holo_NormalDirection set to -1, so its reverse side gets lighting as
                        // well.
                        if (meshResource is FlatMeshResourceComponent && mode == MeshDrawMode.Light) {
                            pass.SetValue("holo_NormalDirection", -1.0f);
                            meshResource.Resource.Render(MeshRenderMode.Triangles, meshResource.Resource.IndexCount);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes every mesh's unlit diffuse colour with the camera matrices. It is the first pass
        /// to draw to the camera.
        /// </summary>
        void DrawDiffusePass() {
            diffusePassMaterial.Use();

            diffusePassMaterial[0].Begin();
            diffusePassMaterial[0].SetValue("holo_Projection", Camera.Projection);
            diffusePassMaterial[0].SetValue("holo_View", Camera.View);
            DrawMeshes(diffusePassMaterial[0], MeshDrawMode.Diffuse);
            diffusePassMaterial[0].End();
        }

        /// <summary>
        /// Redraws shadow-receiving meshes once per cached shadow, in the order the depth passes
        /// produced them. With no cached shadows it only begins and ends the pass.
        /// </summary>
        void DrawShadowPass() {
            shadowPassMaterial.Use();

            shadowPassMaterial[0].Begin();
            shadowPassMaterial[0].SetValue("holo_Projection", Camera.Projection);
            shadowPassMaterial[0].SetValue("holo_View", Camera.View);
            foreach (CachedShadow shadow in generatedShadows) {
                shadowPassMaterial[0].SetValue("holo_DepthOffset", shadow.DepthOffset);
                DrawMeshes(shadowPassMaterial[0], MeshDrawMode.PostShadow, shadow);
            }
            shadowPassMaterial[0].End();
        }

        /// <summary>
        /// Redraws all lit, visible meshes once per active ambient light. Inactive lights cost
        /// nothing beyond the list walk.
        /// </summary>
        void DrawAmbientPass() {
            ambientPassMaterial.Use();

            ambientPassMaterial[0].Begin();
            ambientPassMaterial[0].SetValue("holo_Projection", Camera.Projection);
            ambientPassMaterial[0].SetValue("holo_View", Camera.View);
            foreach (AmbientLightComponent ambientLight in ambientLights) {
                if (ambientLight.IsActive) {
                    ambientPassMaterial[0].SetValue("holo_LightColor", ambientLight.Color.ToVector3());
                    ambientPassMaterial[0].SetValue("holo_LightAmbience", ambientLight.Ambience);
                    DrawMeshes(ambientPassMaterial[0]);
                }
            }
            ambientPassMaterial[0].End();
        }

        /// <summary>
        /// Redraws lit, visible meshes once per active point light, each with its own attenuation,
        /// colour and position.
        /// </summary>
        void DrawPointPass() {
            pointPassMaterial.Use();

            pointPassMaterial[0].Begin();
            pointPassMaterial[0].SetValue("holo_Projection", Camera.Projection);
            pointPassMaterial[0].SetValue("holo_View", Camera.View);
            foreach (PointLightComponent pointLight in pointLights) {
                if (pointLight.IsActive) {
                    // Packed as (constant, linear, exponential); after SetAttenuation(10) this is
                    // (1, 0.2, 0.01).
                    pointPassMaterial[0].SetValue("holo_LightAttenuation",
                        new Vector3(pointLight.ConstantAttenuation, pointLight.LinearAttenuation,
                            pointLight.ExponentialAttenuation));
                    pointPassMaterial[0].SetValue("holo_LightColor", pointLight.Color.ToVector3());
                    pointPassMaterial[0].SetValue("holo_LightPosition", pointLight.Position);
                    DrawMeshes(pointPassMaterial[0]);
                }
            }
            pointPassMaterial[0].End();
        }

        void DrawSpotPass() {
            spotPassMaterial.Use();

            spotPassMaterial[0].Begin();
            spotPassMaterial[0].SetValue("holo_Projection", Camera.Projection);
            spotPassMaterial[0].SetValue("holo_View", Camera.View);
            foreach (SpotLightComponent spotLight in spotLights) {
                if (spotLight.IsActive) {
                    spotPassMaterial[0].SetValue("holo_LightAttenuation",
                        new Vector3(spotLight.ConstantAttenuation, spotLight.LinearAttenuation,
                            spotLight.ExponentialAttenuation));
                    spotPassMaterial[0].SetValue("holo_LightColor", spotLight.Color.ToVector3());
                    // Math.Cos treats Cutoff as radians, so a cutoff of π/4 sends about 0.707.
                    spotPassMaterial[0].SetValue("holo_LightCutoff", (float) Math.Cos(spotLight.Cutoff));
                    spotPassMaterial[0].SetValue("holo_LightDirection", spotLight.Direction);
                    spotPassMaterial[0].SetValue("holo_LightPosition", spotLight.Position);
                    DrawMeshes(spotPassMaterial[0]);
                }
            }
            spotPassMaterial[0].End();
        }

        /// <summary>
        /// Creates a square depth-only render target and a view for it. Culling and stencil are off
        /// and depth testing is on, and the viewport covers the whole target.
        /// </summary>
        void InitializeShadowCaster(ShadowCasterComponent shadowCaster) {
            // Quality scales the base size: 0.5 × 1024 gives 512, and the cast truncates, so 0.3
            // gives 307.
            int width = (int) (shadowCaster.Quality*shadowMapSize);
            int height = (int) (shadowCaster.Quality*shadowMapSize);
            // Called only while RenderTarget is null, so the target is kept on the component and
            // later Quality changes do not resize it.
            shadowCaster.RenderTarget = new RenderTarget(Renderer, width, height, DepthAttachmentFormat.Depth16);
            shadowCaster.View = new View {
                CullEnabled = false,
                DepthEnabled = true,
                StencilEnabled = false,
                RenderTarget = shadowCaster.RenderTarget,
                Viewport = new Viewport(0, 0, width, height)
            };

            shadowCaster.RenderTarget.Depth.Repeat = TextureRepeatMode.None;
        }

        /// <summary>
        /// Only begins pass 0, so Draw must call shadowDepthPassMaterial.Use() first. Each
        /// qualifying spot light gets its depth map rendered and a CachedShadow appended.
        /// </summary>
        void DrawSpotLightShadows() {
            shadowDepthPassMaterial[0].Begin();
            foreach (SpotLightComponent spotLight in spotLights) {
                var shadowCaster = spotLight.Entity.GetComponent<SpotShadowCasterComponent>();
                // All three conditions must hold: the shadow flag, activity, and a
                // SpotShadowCasterComponent on the light's entity.
                if (spotLight.IsShadowCaster && spotLight.IsActive && shadowCaster != null) {
                    if (shadowCaster.RenderTarget == null) {
                        InitializeShadowCaster(shadowCaster);
                    }

                    // Switches output to this caster's target and viewport, then clears depth to
                    // 1.0, so any mesh drawn within range is nearer.
                    Renderer.ApplyView(shadowCaster.View);
                    Renderer.ClearAttachmentDepth(1.0f);

                    // Cutoff is the cone's half-angle, so the field of view is twice it. A square
                    // aspect of 1.0 matches the square render target; the near plane is fixed at 1.0
                    // and the far plane is the caster's Length.
                    Matrix projection = Matrix.Perspective(spotLight.Cutoff*2, 1.0f, 1.0f, shadowCaster.Length);
                    // View built from the light's position and the point one unit along its
                    // direction, oriented by the caster's Up.
                    Matrix view = Matrix.LookAt(spotLight.Position + spotLight.Direction,
                        spotLight.Position,
                        shadowCaster.Up);

                    shadowDepthPassMaterial[0].SetValue("holo_Projection", projection);
                    shadowDepthPassMaterial[0].SetValue("holo_View", view);
                    DrawMeshes(shadowDepthPassMaterial[0], MeshDrawMode.PreShadow);

                    // projection*view is kept so the shadow pass can carry camera-space points
                    // into this light's clip space.
                    var cached = new CachedShadow {
                        Matrix = projection*view,
                        Texture = shadowCaster.RenderTarget.Depth,
                        DepthOffset = spotPassDepthOffset
                    };
                    generatedShadows.Add(cached);
                }
            }
            shadowDepthPassMaterial[0].End();
        }

        /// <summary>
        /// Same flow as the spot version, but with an orthographic box and the caster's own
        /// position, because the light supplies only a direction.
        /// </summary>
        void DrawDirectionalLightShadows() {
            shadowDepthPassMaterial[0].Begin();
            foreach (DirectionalLightComponent directionalLight in directionalLights) {
                var shadowCaster = directionalLight.Entity.GetComponent<DirectionalShadowCasterComponent>();
                if (directionalLight.IsShadowCaster && directionalLight.IsActive && shadowCaster != null) {
                    if (shadowCaster.RenderTarget == null) {
                        InitializeShadowCaster(shadowCaster);
                    }

                    Renderer.ApplyView(shadowCaster.View);
                    Renderer.ClearAttachmentDepth(1.0f);

                    // The caster's Bounds give the box: X spans left to right, Y bottom to top,
                    // and Z the near and far distances.
                    Matrix projection = Matrix.Orthographic(shadowCaster.Bounds.Min.X, shadowCaster.Bounds.Max.X,
                        shadowCaster.Bounds.Min.Y, shadowCaster.Bounds.Max.Y,
                        shadowCaster.Bounds.Min.Z, shadowCaster.Bounds.Max.Z);
                    // Centred on the caster's Position and oriented by the light's Direction and
                    // the caster's Up.
                    Matrix view = Matrix.LookAt(shadowCaster.Position + directionalLight.Direction,
                        shadowCaster.Position,
                        shadowCaster.Up);

                    shadowDepthPassMaterial[0].SetValue("holo_Projection", projection);
                    shadowDepthPassMaterial[0].SetValue("holo_View", view);
                    DrawMeshes(shadowDepthPassMaterial[0], MeshDrawMode.PreShadow);

                    var cached = new CachedShadow {
                        Matrix = projection*view,
                        Texture = shadowCaster.RenderTarget.Depth,
                        DepthOffset = directionalPassDepthOffset
                    };
                    generatedShadows.Add(cached);
                }
            }
            shadowDepthPassMaterial[0].End();
        }

        /// <summary>
        /// Order matters here. First the shadow list is cleared and meshes are mapped. The depth
        /// passes then render into shadow targets, and the camera is re-applied before the visible
        /// passes. Diffuse is drawn first, then each light type, and last the shadow pass, which
        /// reads what the depth passes recorded.
        /// </summary>
        public override void Draw() {
            generatedShadows.Clear();

            PrepareMeshes();

            shadowDepthPassMaterial.Use();
            DrawDirectionalLightShadows();
            DrawSpotLightShadows();

            // Restores the camera's view after the depth passes switched output to shadow render
            // targets.
            Camera.Apply(Renderer);

            DrawDiffusePass();
            DrawAmbientPass();
            DrawPointPass();
            DrawSpotPass();
            DrawShadowPass();
        }
    }
}
