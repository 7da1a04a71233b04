using UnityEngine;

namespace Zennetix.Toolbox.Graphics
{
	/// <summary>
	/// Turns off its children's renderers that are farther than distance from the main camera.
	/// </summary>
	public sealed class SimpleOclusionCulling : MonoBehaviour
	{
		private Renderer[] _renderers;

		public float distance = 300f;

		private void Start()
		{
			_renderers = GetComponentsInChildren<Renderer>(true);
		}

		private void Update()
		{
			var camera = Camera.main;

			if (camera == null)
			{
				return;
			}

			foreach (var renderer in _renderers)
			{
				// Destroyed renderers compare equal to null.
				if (renderer != null)
				{
					renderer.enabled = Vector3.Distance(renderer.transform.position, camera.transform.position) < distance;
				}
			}
		}
	}
}
