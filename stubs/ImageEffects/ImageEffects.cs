// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): the effect
// components with the settings the scripts change. Leaves out all rendering.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class PostEffectsBase : MonoBehaviour { }
    public class ScreenOverlay : PostEffectsBase { }
    public class Antialiasing : PostEffectsBase { }
    public class CameraMotionBlur : PostEffectsBase { }
    public class VignetteAndChromaticAberration : PostEffectsBase { }

    public class Bloom : PostEffectsBase
    {
        public enum BloomQuality { Cheap, High }
        public BloomQuality quality = BloomQuality.High;
    }

    public class BloomOptimized : PostEffectsBase
    {
        public float threshold = 0.3f;
    }

    public class ScreenSpaceAmbientOcclusion : MonoBehaviour
    {
        public enum SSAOSamples { Low, Medium }
        public SSAOSamples m_SampleCount = SSAOSamples.Medium;
    }
}
