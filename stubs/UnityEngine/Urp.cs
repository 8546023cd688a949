// Stand-in for the render pipeline's lights and post-processing (UnityEngine.Rendering and
// UnityEngine.Rendering.Universal): nothing is drawn, the values set are kept. A volume's profile
// is made on first use and holds one of each override, made when first asked for.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public sealed class Volume : Behaviour
    {
        VolumeProfile m_Profile;
        public VolumeProfile profile { get => m_Profile ??= ScriptableObject.CreateInstance<VolumeProfile>(); set => m_Profile = value; }
    }

    public sealed class VolumeProfile : ScriptableObject
    {
        readonly Dictionary<Type, VolumeComponent> m_Components = new Dictionary<Type, VolumeComponent>();
        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            if (!m_Components.TryGetValue(typeof(T), out var c)) m_Components[typeof(T)] = c = ScriptableObject.CreateInstance<T>();
            component = (T)c;
            return true;
        }
    }

    public class VolumeComponent : ScriptableObject { }

    public class ClampedFloatParameter
    {
        public float value { get; set; }
        internal ClampedFloatParameter(float value) { this.value = value; }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class Vignette : VolumeComponent { public ClampedFloatParameter intensity { get; } = new ClampedFloatParameter(0f); }
    public sealed class LensDistortion : VolumeComponent { public ClampedFloatParameter intensity { get; } = new ClampedFloatParameter(0f); }
    public sealed class ColorAdjustments : VolumeComponent { public ClampedFloatParameter contrast { get; } = new ClampedFloatParameter(0f); }

    public sealed class Light2D : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
        public float pointLightOuterRadius { get; set; } = 1f;
    }
}
