// Stand-in for the InControl input add-on: a keyboard device read from Unity's Input through a
// CustomInputDeviceProfile's key mappings, plus gamepad and touch devices whose controls the host sets.
// Leaves out native gamepad drivers, mouse sources, dead zones, sensitivity and on-screen touch controls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InControl
{
    public enum InputControlType
    {
        Action1, Action2, Action3, Action4, LeftBumper, RightBumper, RightTrigger,
        DPadUp, DPadDown, DPadLeft, DPadRight, LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight,
        LeftStickX, LeftStickY, RightStickX, RightStickY, Menu
    }

    public interface InputControlSource { bool Held { get; } bool Down { get; } }

    class KeySource : InputControlSource
    {
        public KeyCode Key;
        public bool Held => Input.GetKey(Key);
        public bool Down => Input.GetKeyDown(Key);
    }

    public class InputControlMapping
    {
        public string Handle;
        public InputControlType Target;
        public InputControlSource Source;
    }

    public class CustomInputDeviceProfile
    {
        public string Name, Meta;
        public string[] SupportedPlatforms;
        public float Sensitivity, LowerDeadZone, UpperDeadZone;
        public InputControlMapping[] ButtonMappings, AnalogMappings;

        protected static InputControlSource KeyCodeButton(KeyCode keyCode) => new KeySource { Key = keyCode };

        internal InputDevice CreateDevice()
        {
            var device = new InputDevice(Name);
            foreach (var m in ButtonMappings.Concat(AnalogMappings)) device.C(m.Target).Sources.Add(m.Source);
            return device;
        }
    }

    // A control with sources reads them; otherwise it holds the value the host set.
    public class OneAxisInputControl
    {
        internal readonly List<InputControlSource> Sources = new List<InputControlSource>();
        float value;
        int pressFrame = -1;
        public float Value => Sources.Count > 0 ? (Sources.Any(s => s.Held) ? 1 : 0) : value;
        public bool IsPressed => Value != 0;
        public bool WasPressed => Sources.Count > 0 ? Sources.Any(s => s.Down) : value != 0 && pressFrame == Time.frameCount;

        // Set between frames, so the press counts in the next frame.
        internal void Set(float v)
        {
            if (value == 0 && v != 0) pressFrame = Time.frameCount + 1;
            value = v;
        }
    }

    public class InputControl : OneAxisInputControl { }

    public class TwoAxisInputControl
    {
        public OneAxisInputControl Left { get; }
        public OneAxisInputControl Right { get; }
        public OneAxisInputControl Up { get; }
        public OneAxisInputControl Down { get; }
        internal TwoAxisInputControl(InputDevice d)
        {
            Left = d.C(InputControlType.DPadLeft); Right = d.C(InputControlType.DPadRight);
            Up = d.C(InputControlType.DPadUp); Down = d.C(InputControlType.DPadDown);
        }
    }

    public class InputDevice
    {
        internal static readonly InputDevice Null = new InputDevice("None");
        readonly InputControl[] controls = Enumerable.Range(0, (int)InputControlType.Menu + 1).Select(_ => new InputControl()).ToArray();
        internal int LastActive = -1;

        public InputDevice(string name) { Name = name; DPad = new TwoAxisInputControl(this); }

        internal InputControl C(InputControlType t) => controls[(int)t];
        public string Name { get; }
        public InputControl Action1 => C(InputControlType.Action1);
        public InputControl Action2 => C(InputControlType.Action2);
        public InputControl Action3 => C(InputControlType.Action3);
        public InputControl Action4 => C(InputControlType.Action4);
        public InputControl LeftBumper => C(InputControlType.LeftBumper);
        public InputControl RightBumper => C(InputControlType.RightBumper);
        public InputControl RightTrigger => C(InputControlType.RightTrigger);
        public TwoAxisInputControl DPad { get; }
        public float LeftStickX => C(InputControlType.LeftStickX).Value + C(InputControlType.LeftStickRight).Value - C(InputControlType.LeftStickLeft).Value;
        public float LeftStickY => C(InputControlType.LeftStickY).Value + C(InputControlType.LeftStickUp).Value - C(InputControlType.LeftStickDown).Value;
        public float RightStickX => C(InputControlType.RightStickX).Value;
        public float RightStickY => C(InputControlType.RightStickY).Value;
        public bool MenuWasPressed => C(InputControlType.Menu).WasPressed;

        public void SetControl(InputControlType type, float value) => C(type).Set(value);

        internal void Poll() { if (controls.Any(c => c.IsPressed)) LastActive = Time.frameCount; }
    }

    public static class InputManager
    {
        internal static readonly List<InputDevice> devices = new List<InputDevice>();
        static InputDevice active;

        public static IList<InputDevice> Devices => devices;

        // The device that had a control in use most recently, else the first one.
        public static InputDevice ActiveDevice
        {
            get
            {
                devices.ForEach(d => d.Poll());
                if (!devices.Contains(active)) active = null;
                foreach (var d in devices) if (active == null || d.LastActive > active.LastActive) active = d;
                return active ?? InputDevice.Null;
            }
        }

        internal static void AttachDevice(InputDevice inputDevice) { if (!devices.Contains(inputDevice)) devices.Add(inputDevice); }
        public static void DetachDevice(InputDevice inputDevice) => devices.Remove(inputDevice);
        internal static InputDevice Find(string name) => devices.Find(d => d.Name == name);
        internal static void Reset() { devices.Clear(); active = null; }
    }

    public class TouchManager : MonoBehaviour
    {
        public bool controlsEnabled;
    }

    // Devices are static and outlive scenes, as Unity's manager does with DontDestroyOnLoad.
    public class InControlManager : MonoBehaviour
    {
        public string customProfile = "MARSExtraction.KeyboardMouseMenuProfile";

        void OnEnable()
        {
            // The profile type is looked up by full name in every loaded assembly and built with
            // its parameterless constructor, and the keyboard device it creates takes the
            // profile's Name.
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(customProfile)).FirstOrDefault(t => t != null);
            var profile = (CustomInputDeviceProfile)Activator.CreateInstance(type);
            if (InputManager.Find(profile.Name) == null) InputManager.AttachDevice(profile.CreateDevice());
            Update();
        }

        void Update()
        {
            // Gamepads here are named "Gamepad 1", "Gamepad 2" and so on from Unity's joystick
            // count and read nothing from hardware, so their controls change only through
            // SetControl; InControl names a gamepad after its matched profile. When the count
            // drops, gamepads numbered above it are removed.
            int pads = Input.GetJoystickNames().Length;
            InputManager.devices.RemoveAll(d => d.Name.StartsWith("Gamepad ") && int.Parse(d.Name.Substring(8)) > pads);
            for (int i = 1; i <= pads; i++)
                if (InputManager.Find("Gamepad " + i) == null) InputManager.AttachDevice(new InputDevice("Gamepad " + i));

            bool touch = FindObjectsOfType<TouchManager>().Any(t => t.enabled && t.controlsEnabled);
            var touchDevice = InputManager.Find("TouchDevice");
            if (touch && touchDevice == null) InputManager.AttachDevice(new InputDevice("TouchDevice"));
            if (!touch && touchDevice != null) InputManager.DetachDevice(touchDevice);
            foreach (var d in InputManager.Devices) d.Poll();
        }
    }
}
