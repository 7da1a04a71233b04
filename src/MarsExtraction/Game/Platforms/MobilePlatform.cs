using MarsExtraction.Input;
using UnityEngine;

namespace MarsExtraction.Game.Platforms
{
	/// <summary>
	/// Handle mobile game changes in the game level.
	/// </summary>
	public class MobilePlatform : AbstractPlatform
	{
		/// <summary>
		/// One pass after all Awake calls; enemies weaken only under touch controls.
		/// </summary>
		void Start()
		{
			DestroyGrids();

			if (InputHelper.MustUseTouchControls)
			{
				SetEnemiesWeaker();
				DisableEnergyForWeapons();
			}

			UnityEngine.GameObject.Destroy(this);
		}
	}
}
