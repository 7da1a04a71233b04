/*
 * Switches the camera's image effects from the saved settings, then removes itself. Awake picks
 * mobile or desktop bloom and makes SSAO and bloom cheaper on Intel GPUs. Start combines the
 * settings, shader quality and VR mode into five on/off flags and destroys each effect component
 * whose flag is off. Effects are destroyed, not disabled, so a later settings change does not
 * bring them back on this camera.
 */
using MarsExtraction;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace MarsExtraction.Graphics
{
    /// <summary>
    /// Enable / Disable (destroy the component) post process effects according to the preferences.
    /// </summary>
    public sealed class PostProcessEnabler : MonoBehaviour
    {
		public Bloom desktopBloom;
		public BloomOptimized mobileBloom;
		public ScreenSpaceAmbientOcclusion ssao;

        void Awake()
        {
            // IsMobile is true, so mobile bloom is enabled and desktop bloom disabled; exactly one
            // of the two is on.
            mobileBloom.enabled = GamePrefs.settings.IsMobile;
            desktopBloom.enabled = !mobileBloom.enabled;

            if (SystemInfo.graphicsDeviceVendor.Contains("Intel"))
            {
                ssao.m_SampleCount = ScreenSpaceAmbientOcclusion.SSAOSamples.Low;
                desktopBloom.quality = UnityStandardAssets.ImageEffects.Bloom.BloomQuality.Cheap;
            }
        }

        void Start()
        {
             bool aa = GamePrefs.settings.AntialiasingEnabled;
             bool bloom = GamePrefs.settings.BloomEnabled;
             bool blur = GamePrefs.settings.MotionBlurEnabled;
             bool vignette = GamePrefs.settings.VignettesEnabled;
             bool ssao = GamePrefs.settings.SSAOEnabled;

            // Any quality below High drops AA, blur, vignette and SSAO and lowers the mobile bloom
            // threshold. Low also drops bloom, while Medium keeps it.
            if (GamePrefs.settings.ShaderQuality != GameSettings.ShaderQualityLevel.High)
            {
				mobileBloom.threshold = 0.1f;
                aa = false;
                blur = false;
                vignette = false;
                ssao = false;

                if(GamePrefs.settings.ShaderQuality == GameSettings.ShaderQualityLevel.Low)
                    bloom = false;
            }

            // In VR without VRForceEffect the same four effects go, and any bloom still kept
            // switches to the mobile variant.
            if (GameVRSettings.VRModeEnabled() && !GamePrefs.settings.VRForceEffect)
            {
                aa = false;
                blur = false;
                vignette = false;
                ssao = false;

                if (bloom)
                {
					mobileBloom.enabled = true;
					desktopBloom.enabled = false;
                }
            }

            if (!aa)
                GameObject.Destroy(GetComponent(typeof(UnityStandardAssets.ImageEffects.Antialiasing)));

            if (!bloom)
            {
				GameObject.Destroy(desktopBloom);
				GameObject.Destroy(mobileBloom);
            }

            if (!blur)
                GameObject.Destroy(GetComponent(typeof(CameraMotionBlur)));

            if (!vignette)
                GameObject.Destroy(GetComponent(typeof(VignetteAndChromaticAberration)));

            if (!ssao)
                GameObject.Destroy(GetComponent(typeof(UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion)));

            GameObject.Destroy(this);
        }
    }
}
