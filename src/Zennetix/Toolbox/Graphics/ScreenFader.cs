using System;
using UnityEngine;
using UnityEngine.UI;

namespace Zennetix.Toolbox.Graphics
{
	public static class ScreenFader
	{
		/// <summary>
		/// Puts up a black overlay that goes from clear to opaque over duration seconds of real
		/// time (so it also ends while the game is paused), then calls onCompleted once.
		/// </summary>
		public static void FadeOut(float duration, Action onCompleted)
		{
			var fader = new GameObject("ScreenFader").AddComponent<Fader>();
			fader.duration = duration;
			fader.onCompleted = onCompleted;
		}

		private sealed class Fader : MonoBehaviour
		{
			public float duration;
			public Action onCompleted;

			private float _elapsed;
			private Image _overlay;

			private void Awake()
			{
				gameObject.AddComponent<Canvas>();
				_overlay = gameObject.AddComponent<Image>();
				_overlay.color = new Color(0f, 0f, 0f) { a = 0f };
			}

			private void Update()
			{
				_elapsed += Time.unscaledDeltaTime;

				var color = _overlay.color;
				color.a = Math.Min(1f, _elapsed / duration);
				_overlay.color = color;

				if (_elapsed >= duration)
				{
					enabled = false;
					Destroy(gameObject);
					onCompleted();
				}
			}
		}
	}
}
