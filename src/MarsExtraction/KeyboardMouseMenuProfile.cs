/*
 * Defines an InControl device profile that lets the keyboard drive menu input. Enter and Space act
 * as confirm, Escape acts as back, and the arrow keys act as the four directions of the left
 * stick.
 */
using InControl;
using UnityEngine;

namespace MARSExtraction
{
    public sealed class KeyboardMouseMenuProfile : CustomInputDeviceProfile
    {
        public KeyboardMouseMenuProfile()
        {
            Name = "Keyboard/Mouse";
            Meta = "A keyboard and mouse combination profile appropriate for FPS.";

            SupportedPlatforms = new[]
            {
                "Windows",
                "Mac",
                "Linux",
                "Android"
            };

            // Full sensitivity with dead zones of 0 and 1 passes key presses through as full
            // 0-or-1 values without filtering.
            Sensitivity = 1.0f;
            LowerDeadZone = 0.0f;
            UpperDeadZone = 1.0f;

            // Return and Space map to Action1 under the same handle, so either key confirms;
            // Escape maps to Action2.
            ButtonMappings = new[]
            {

                new InputControlMapping
                {
                    Handle = "Action 1 - Keyboard",
                    Target = InputControlType.Action1,
                    Source = KeyCodeButton( KeyCode.Return )
                },
                new InputControlMapping
                {
                    Handle = "Action 1 - Keyboard",
                    Target = InputControlType.Action1,
                    Source = KeyCodeButton( KeyCode.Space )
                },
                new InputControlMapping
                {
                    Handle = "Action 2 - Keyboard",
                    Target = InputControlType.Action2,
                    Source = KeyCodeButton( KeyCode.Escape )
                }
            };

            // Arrow keys are declared as analog mappings onto left-stick directions, so menu
            // navigation reads them exactly like stick movement.
            AnalogMappings = new[]
            {
                new InputControlMapping
                {
                    Handle = "Move Up",
                    Target = InputControlType.LeftStickUp,
                    Source = KeyCodeButton( KeyCode.UpArrow )
                },
                new InputControlMapping
                {
                    Handle = "Move Down",
                    Target = InputControlType.LeftStickDown,
                    Source = KeyCodeButton( KeyCode.DownArrow )
                },
                new InputControlMapping
                {
                    Handle = "Move Left",
                    Target = InputControlType.LeftStickLeft,
                    Source = KeyCodeButton( KeyCode.LeftArrow )
                },
                new InputControlMapping
                {
                    Handle = "Move Right",
                    Target = InputControlType.LeftStickRight,
                    Source = KeyCodeButton( KeyCode.RightArrow )
                }
            };
        }
    }
}
