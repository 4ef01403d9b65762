// Stand-ins for engine modules whose work is rendering only (VFX graph, volumes and post-processing,
// animation rigging): they keep their state. Assertions and UIElements are only named by src/.
using System.Collections.Generic;

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        [System.NonSerialized] public bool isPlaying;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeComponent : ScriptableObject { }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();
    }

    public class Volume : Behaviour
    {
        public VolumeProfile sharedProfile;
    }

    public class FloatParameter
    {
        public float value;

        public FloatParameter(float value) { this.value = value; }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class ColorAdjustments : VolumeComponent
    {
        public FloatParameter postExposure = new FloatParameter(0);
        public FloatParameter contrast = new FloatParameter(0);
    }
}

namespace UnityEngine.Animations.Rigging
{
    public class Rig : Behaviour
    {
        public float weight = 1;
    }
}

namespace UnityEngine.Assertions
{
    internal static class Namespace { }
}

namespace UnityEngine.UIElements
{
    internal static class Namespace { }
}
