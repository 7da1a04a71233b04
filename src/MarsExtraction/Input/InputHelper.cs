/*
 * Reports connected gamepads from Unity's joystick name list, where a single empty name counts as
 * none. It also decides on touch controls: never in VR, otherwise when no gamepad is present or
 * the settings force touch.
 */
namespace MarsExtraction.Input
{
	public static class InputHelper
	{
		public static int GamepadCount
		{
			get
			{
				string[] names = UnityEngine.Input.GetJoystickNames();

				if (names.Length == 1 && names[0] == string.Empty)
					return 0;

				return names.Length;
			}
		}

		public static bool HasGamepad
		{
			get
			{
				string[] names = UnityEngine.Input.GetJoystickNames();
				return names.Length > 0 && names[0] != string.Empty;
			}
		}

		public static bool MustUseTouchControls
		{
			get
			{
				bool value = !GameVRSettings.VRModeEnabled();
				value &= !InputHelper.HasGamepad || GamePrefs.settings.ForceTouchControls;

				return value;
			}
		}
	}
}
