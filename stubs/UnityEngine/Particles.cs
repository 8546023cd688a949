// Stand-in for the engine's ParticleSystem: no particles are simulated. Play and Stop keep the
// playing state, and the module structs (as in the engine) write their values through to the
// system they came from. As in the engine, a ParticleSystem comes with its renderer.
using System.Collections.Generic;

namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        bool m_Playing;
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        T Get<T>(string key, T fallback = default) => m_Values.TryGetValue(key, out var v) ? (T)v : fallback;
        void Set(string key, object value) => m_Values[key] = value;

        public bool isStopped => !m_Playing;
        public int particleCount => 0;
        /// <summary>
        /// Play and Stop touch only this system, whereas Unity's parameterless Play and Stop
        /// include child particle systems by default.
        /// </summary>
        public void Play() => m_Playing = true;
        public void Stop() => m_Playing = false;
        /// <summary>
        /// Simulate does nothing here, whereas Unity fast-forwards the system by t seconds.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart) { }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);
        public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule(this);
        public TriggerModule trigger => new TriggerModule(this);
        public TrailModule trails => new TrailModule(this);

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public MinMaxGradient startColor { get => m_System.Get<MinMaxGradient>("startColor", Color.white); set => m_System.Set("startColor", value); }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public float rateOverDistanceMultiplier { get => m_System.Get("rateOverDistanceMultiplier", 1f); set => m_System.Set("rateOverDistanceMultiplier", value); }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem m_System;
            internal VelocityOverLifetimeModule(ParticleSystem system) { m_System = system; }
            public MinMaxCurve x { get => m_System.Get<MinMaxCurve>("velocityX"); set => m_System.Set("velocityX", value); }
        }

        public struct TextureSheetAnimationModule
        {
            readonly ParticleSystem m_System;
            internal TextureSheetAnimationModule(ParticleSystem system) { m_System = system; }
            public MinMaxCurve startFrame { get => m_System.Get<MinMaxCurve>("startFrame"); set => m_System.Set("startFrame", value); }
            public int spriteCount => 1;
        }

        public struct TrailModule
        {
            readonly ParticleSystem m_System;
            internal TrailModule(ParticleSystem system) { m_System = system; }
            public MinMaxGradient colorOverLifetime { get => m_System.Get<MinMaxGradient>("trailColor", Color.white); set => m_System.Set("trailColor", value); }
        }

        public struct TriggerModule
        {
            readonly ParticleSystem m_System;
            internal TriggerModule(ParticleSystem system) { m_System = system; }
            /// <summary>
            /// The collider is ignored here, whereas Unity adds it to the trigger module's list of
            /// colliders.
            /// </summary>
            public void AddCollider(Component collider) { }
        }

        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constantMin = constant, constantMax = constant };
        }

        public struct MinMaxGradient
        {
            Color m_Min, m_Max;
            Gradient m_Gradient;
            public Color color { get => m_Max; set => m_Max = value; }
            public MinMaxGradient(Color min, Color max) { m_Min = min; m_Max = max; m_Gradient = null; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color, color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(Color.white, Color.white) { m_Gradient = gradient };
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
        }

        // No particles, so no collisions: the list is left empty.
        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents) { collisionEvents.Clear(); return 0; }
        public int GetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles) { particles.Clear(); return 0; }
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; internal set; }
    }

    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemTriggerEventType { Inside, Outside, Enter, Exit }

    public sealed class ParticleSystemRenderer : Renderer { }
}
