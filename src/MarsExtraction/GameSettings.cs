/*
 * Serializable set of player and graphics options that GamePrefs turns into JSON, so each public
 * field is a stored setting. Reset is the single source of defaults and the constructor calls it.
 * Reset applies the mobile-or-desktop choices first, then an Intel vendor check lowers shader
 * quality, and finally the PlayJam or GearVR overrides strip costly effects. IsNew recognises an
 * instance by its placeholder version string.
 */
using System;
using UnityEngine;

namespace MarsExtraction
{
    [Serializable]
    public sealed class GameSettings
    {
        public enum ShaderQualityLevel
        {
            Low,
            Medium,
            High
        }

        public bool CardboardEnabled;
        public bool FPSCounterEnabled;
        public bool ForceTouchControls;

        /// <summary>
        /// Reset leaves this field alone, so once GamePrefs.Load stamps a version, resetting does
        /// not make IsNew true again.
        /// </summary>
        public string version = "0.0.0.0";

        public bool AudioEnabled = true;
        public bool AutoGyroEnabled = true;
        public bool MeshExplosionEnabled = true;
        public bool HealthBarEnabled = true;

		public ushort RightStickSensibilityX = 100;
		public ushort RightStickSensibilityY = 100;

        public ShaderQualityLevel ShaderQuality = ShaderQualityLevel.High;
        public bool MinimapEnabled = true;
        public int QualityLevel = 3;
        public bool AntialiasingEnabled = true;
        public bool BloomEnabled = true;
        public bool MotionBlurEnabled = true;
        public bool SSAOEnabled = true;
        public bool VignettesEnabled = true;
        public bool VRForceEffect;
        public float VRRenderScale = 1f;
        public bool VRTurnWithHead = true;
        public bool VREnableCockpitMode = true;

        public GameSettings()
        {
            this.Reset();
        }

        public bool IsNew
        {
            get { return version == "0.0.0.0"; }
        }

        /// <summary>
        /// IsMobile is always true, so every ternary in Reset takes its mobile branch. Mesh
        /// explosions, minimap, antialiasing, motion blur, SSAO, vignettes and cockpit mode are
        /// off, shader quality is Medium and quality level is 2.
        /// </summary>
        public bool IsMobile
        {
            get { return true; }
        }

        public void Reset()
        {
            AudioEnabled = true;
            CardboardEnabled = false;
            AutoGyroEnabled = true;
            MeshExplosionEnabled = this.IsMobile ? false : true;
            HealthBarEnabled = true;
            FPSCounterEnabled = false;
            RightStickSensibilityX = 100;
            RightStickSensibilityY = 100;
            ForceTouchControls = false;
            ShaderQuality = this.IsMobile ? ShaderQualityLevel.Medium : ShaderQualityLevel.High;
            MinimapEnabled = this.IsMobile ? false : true;
            QualityLevel = this.IsMobile ? 2 : 3;
            AntialiasingEnabled = this.IsMobile ? false : true;
            BloomEnabled = true;
            MotionBlurEnabled = this.IsMobile ? false : true;
            SSAOEnabled = this.IsMobile ? false : true;
            VignettesEnabled = this.IsMobile ? false : true;
            VRForceEffect = false;
            VRRenderScale = 1f;
            VRTurnWithHead = true;
            VREnableCockpitMode = this.IsMobile ? false : true;

            // This runs after the ternaries, so on an Intel vendor string shader quality ends up
            // Medium whatever the platform default.
            if (SystemInfo.graphicsDeviceVendor.Contains("Intel"))
                ShaderQuality = ShaderQualityLevel.Medium;

			// The build overrides run last, so they win. GameVersion.Build is read when Reset
			// runs, so a reset done before GameVersion.Awake sets it sees the default Dev and
			// takes neither branch.
			if (GameVersion.Build == GameVersion.BuildType.AndroidPlayJam)
			{
				AntialiasingEnabled = false;
				BloomEnabled = false;
				CardboardEnabled = false;
				ForceTouchControls = false;
				FPSCounterEnabled = false;
				HealthBarEnabled = true;
				MeshExplosionEnabled = false;
				MinimapEnabled = false;
				MotionBlurEnabled = false;
				ShaderQuality = GameSettings.ShaderQualityLevel.Medium;
				SSAOEnabled = false;
				VignettesEnabled = false;
			}
			else if (GameVersion.Build == GameVersion.BuildType.GearVR)
			{
				// Strongly recommended: http://www.gdcvault.com/play/1022554/Developing-for-Samsung-GearVR-in
				// Disable Things.
				CardboardEnabled = false;
				// Unlike the PlayJam branch, GearVR leaves the health bar, FPS counter and mesh
				// explosion values as set above.
				ForceTouchControls = false;
				MinimapEnabled = false;
				ShaderQuality = GameSettings.ShaderQualityLevel.Medium;
				AntialiasingEnabled = false;
				SSAOEnabled = false;
				BloomEnabled = false;
				VignettesEnabled = false;
				MotionBlurEnabled = false;
			}
        }
    }
}
