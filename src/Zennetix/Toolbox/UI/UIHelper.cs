/*
 * Static UI helpers that select a button in the current EventSystem, show or hide the canvas
 * tagged MainUI, and set a canvas's CanvasScaler to scale with screen size.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Zennetix.Toolbox.UI
{
	public static class UIHelper
	{
		public static void SelectFirstButton(GameObject target, bool children)
		{
			Button button = null;
			
			if (children)
			{
				// Searches the target and its descendants, the target first.
				button = target.GetComponentInChildren(typeof(Button)) as Button;
			}
			else
			{
				button = target.GetComponent(typeof(Button)) as Button;
			}
			
			SelectFirstButton(button);
		}
		
		public static void SelectFirstButton(GameObject target)
		{
			SelectFirstButton(target, true);
		}
		
		public static void SelectFirstButton(Button button)
		{
			// No-op without a button or an active EventSystem.
			if (button != null && EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(button.gameObject);
			}
		}

		/// <summary>
		/// The canvas it hid, which GetCanvas can no longer find while it is hidden.
		/// </summary>
		private static Canvas s_toggledCanvas;

		public static void ToggleUI()
		{
			// Falls back to a lookup when none is remembered or the remembered one was destroyed.
			Canvas canvas = s_toggledCanvas ? s_toggledCanvas : GetCanvas();

			if (canvas)
			{
				canvas.gameObject.SetActive(!canvas.gameObject.activeSelf);
				s_toggledCanvas = canvas;
			}
		}
		
		public static Canvas GetCanvas()
		{
			var canvasUI = GameObject.FindWithTag("MainUI");
			
			if (canvasUI != null)
			{
				return canvasUI.GetComponent<Canvas>();
			}

			return null;
		}

		public static void ScaleCanvas(Canvas canvas = null)
		{
			int width = 1280;
			int height = 800;
			
			// Scenes whose name contains "Level" use a 1024x600 reference, others 1280x800.
			if (SceneManager.GetActiveScene().name.Contains("Level"))
			{
				width = 1024;
				height = 600;
			}
			else
			{
				width = 1280;
				height = 800;
			}
			
			ScaleCanvas(canvas, width, height);
		}
		
		public static void ScaleCanvas(Canvas canvas, int width, int height)
		{
			// Null canvas: the MainUI canvas is used.
			if (canvas == null)
			{
				canvas = GetCanvas();
			}

			bool doIt = false;
			
			if (Screen.width <= width || Screen.height <= height)
			{
				doIt = true;
			}
			
			doIt = true;
			
			if (doIt)
			{			
				// With reference 1280x800 on a 2560x1600 screen, UI is drawn at twice its authored
				// size.
				var cs = canvas.GetComponent(typeof(CanvasScaler)) as CanvasScaler;
				cs.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
				cs.referenceResolution = new Vector2(width, height);
			}
		}
	}
}
