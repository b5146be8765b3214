/*
 * Component types that describe lights: a shared base with colour, on/off state, a shadow flag and
 * three attenuation terms, plus directional and ambient variants. A separate shadow caster
 * component holds the render target and view that the renderer fills in. Constructing or
 * destroying any light pushes a LightSpawnMessage, which is how the forward renderer learns of it.
 */
using RalviRel.Algae;
using RalviRel.Algae.Graphics;
using RalviRel.Hologine.Messaging;
using RalviRel.Hologine.Resources;

namespace RalviRel.Hologine.Components {
    /// <summary>
    /// RenderTarget and View stay null until the renderer creates them on first use. Quality scales
    /// the shadow map size and Up orients the light's view.
    /// </summary>
    public class ShadowCasterComponent : Component {
        float quality = 0.5f;
        Vector3 up = Vector3.UnitY;

        public RenderTarget RenderTarget { get; set; }

        public View View { get; set; }

        public float Quality {
            get { return quality; }
            set { quality = value; }
        }

        public Vector3 Up {
            get { return up; }
            set { up = value; }
        }

        public ShadowCasterComponent(Entity entity) : base(entity) {
        }
    }

    public class LightComponent : Component {
        Color color = Color.White;
        bool isActive = true;

        /// <summary>
        /// Defaults give pure linear falloff: constant and exponential start at 0 and linear at 1.
        /// </summary>
        float linearAttenuation = 1.0f;
        bool isShadowCaster = false;

        public Color Color {
            get { return color; }
            set { color = value; }
        }

        public bool IsActive {
            get { return isActive; }
            set { isActive = value; }
        }

        public bool IsShadowCaster {
            get { return isShadowCaster; }
            set { isShadowCaster = value; }
        }

        public float ConstantAttenuation { get; set; }

        public float LinearAttenuation {
            get { return linearAttenuation; }
            set { linearAttenuation = value; }
        }

        public float ExponentialAttenuation { get; set; }

        /// <summary>
        /// Announces the light as soon as it is constructed; the renderer sorts it by its runtime
        /// subclass.
        /// </summary>
        public LightComponent(Entity entity) : base(entity) {
            var msg = new LightSpawnMessage {
                Light = this,
                Type = SpawnMessageType.Created
            };
            MessageDispatcher.PushMessage(msg, true);
        }

        /// <summary>
        /// Pushes Destroyed before base cleanup so the renderer drops the light from its list.
        /// </summary>
        public override void OnDestroyed() {
            var msg = new LightSpawnMessage {
                Light = this,
                Type = SpawnMessageType.Destroyed
            };
            MessageDispatcher.PushMessage(msg, true);

            base.OnDestroyed();
        }

        /// <summary>
        /// Radius 10 gives constant 1, linear 0.2 and exponential 0.01; a radius of 0 makes both
        /// divided terms infinite.
        /// </summary>
        public void SetAttenuation(float radius) {
            ConstantAttenuation = 1.0f;
            LinearAttenuation = 2.0f/radius;
            ExponentialAttenuation = 1.0f/(radius*radius);
        }
    }

    public class DirectionalLightComponent : LightComponent {
        Vector3 direction;

        public Vector3 Direction {
            get { return direction; }
            // Stored normalised, so any length may be passed; until set it is the zero vector.
            set { direction = Vector3.Normalize(value); }
        }

        public DirectionalLightComponent(Entity entity) : base(entity) {
        }
    }

    public class AmbientLightComponent : LightComponent {
        float ambience;

        public float Ambience {
            get { return ambience; }
            set { ambience = value; }
        }

        public AmbientLightComponent(Entity entity) : base(entity) {
        }
    }
}
