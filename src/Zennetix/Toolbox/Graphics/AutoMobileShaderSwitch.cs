using System;
using UnityEngine;

namespace Zennetix.Toolbox.Graphics
{
	/// <summary>
	/// When enabled, every renderer of the scene that uses a material of materials gets the mobile
	/// material at the same index.
	/// </summary>
	public sealed class AutoMobileShaderSwitch : MonoBehaviour
	{
		public Material[] materials;
		public Material[] mobileMaterials;

		private void OnEnable()
		{
			foreach (var renderer in FindObjectsOfType<Renderer>())
			{
				var index = Array.IndexOf(materials, renderer.sharedMaterial);

				if (index > -1)
				{
					renderer.sharedMaterial = mobileMaterials[index];
				}
			}
		}
	}
}
