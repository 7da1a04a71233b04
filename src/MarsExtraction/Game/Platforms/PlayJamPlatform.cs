/*
 * Applies the PlayJam build profile to a level. Awake resets settings and pins quality level 1 and
 * 30 fps, or destroys the component on other builds. Start applies all three base tweaks and then
 * removes the component.
 */
using UnityEngine;

namespace MarsExtraction.Game.Platforms
{
	/// <summary>
	/// Handle platform related changes in the game level.
	/// </summary>
	public class PlayJamPlatform : AbstractPlatform
	{
		private const int TargetFrameRate = 30;
		private const int QualityLevel = 1;

		void Awake()
		{
			if (GameVersion.Build == GameVersion.BuildType.AndroidPlayJam)
			{
				GamePrefs.settings.Reset();

				if (QualitySettings.GetQualityLevel() != QualityLevel)
					QualitySettings.SetQualityLevel(QualityLevel, false);

				if (Application.targetFrameRate != TargetFrameRate)
					Application.targetFrameRate = TargetFrameRate;
			}
			else
				GameObject.Destroy(this);
		}

        void Start()
        {
			DestroyGrids();
			SetEnemiesWeaker();
			DisableEnergyForWeapons();

			UnityEngine.GameObject.Destroy(this);
        }
    }
}
