/*
 * Base component with level tweaks for platforms that need a lighter or easier game: it removes
 * grid breakables, lifts the energy limit on weapons and weakens enemies. Each helper scans the
 * scene with FindObjectsOfType, so it affects only objects that exist when it is called.
 */
using MarsExtraction.Objects;
using MarsExtraction.Systems.Weapons;
using UnityEngine;

namespace MarsExtraction.Game.Platforms
{
	/// <summary>
	/// Handle platform related changes in the game level.
	/// </summary>
	public class AbstractPlatform : MonoBehaviour
	{
		protected void DestroyGrids()
		{
			BreakableObject[] breakables = FindObjectsOfType<BreakableObject>();

			for (int i = 0, c = breakables.Length; i < c; i++)
			{
				if (breakables[i].name == "Breakable_Grid")
					GameObject.Destroy(breakables[i].gameObject);
			}
		}

		protected void DisableEnergyForWeapons()
		{
			// Disable Energy with Weapons.
			WeaponManager[] weaponManagers = GameObject.FindObjectsOfType<WeaponManager>();
			BulletSystem bulletSystem = null;

			for (int i = 0, c = weaponManagers.Length; i < c; i++)
			{
				foreach (var weapon in weaponManagers[i].WeaponStore)
				{
					bulletSystem = weapon.GetComponent<BulletSystem>();

					if (bulletSystem != null)
						bulletSystem.EnergyLimited = false;
				}
			}
		}

		protected void SetEnemiesWeaker()
		{
			// No Shield and less power.
			Enemy[] enemies = GameObject.FindObjectsOfType<Enemy>();

			for (int i = 0, c = enemies.Length; i < c; i++)
			{
				// Power is capped rather than set. For example, 80 becomes 50 while 30 stays 30.
				enemies[i].power = Mathf.Min(enemies[i].power, 50);
				enemies[i].shield = 0;
			}
		}
	}
}
