using UnityEngine;

namespace Zennetix.Toolbox.Graphics
{
	/// <summary>
	/// Turns off its children's renderers that are farther than distance from the main camera.
	/// </summary>
	public sealed class SimpleOclusionCulling : MonoBehaviour
	{
		private Renderer[] _renderers;
		private bool[] _far;

		public float distance = 300f;

		private void Start()
		{
			_renderers = GetComponentsInChildren<Renderer>(true);
			_far = new bool[_renderers.Length];
		}

		private void Update()
		{
			var camera = Camera.main;

			if (camera == null)
			{
				return;
			}

			for (int i = 0; i < _renderers.Length; i++)
			{
				var renderer = _renderers[i];

				// Destroyed renderers compare equal to null. A renderer is switched only when it crosses
				// the limit, so one the game hid nearby stays hidden.
				if (renderer != null && _far[i] != Vector3.Distance(renderer.transform.position, camera.transform.position) >= distance)
				{
					_far[i] = !_far[i];
					renderer.enabled = !_far[i];
				}
			}
		}
	}
}
