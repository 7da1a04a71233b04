/*
 * Holds the choices for a split-screen match: split direction, player count and names, one input
 * device name per slot, time and frag limits, and mode. Reset fills in defaults and rebuilds the
 * input list from the connected InControl devices.
 */
using System.Collections.Generic;
using InControl;

namespace MarsExtraction.Game.Multiplayer
{
    public struct MultiplayerSettings
    {
        public enum ScreenSplitMethod
        {
            Horizontal,
            Vertical
        }

        public ScreenSplitMethod SplitMethod { get; set; }

        public ushort PlayerCount { get; set; }
        public string[] PlayerNames { get; set; }
        public string[] InputNames { get; set; }

        public ushort GameTime { get; set; }
        public ushort Frags { get; set; }
        public MultiplayerGameMode Mode { get; set; }

        public void ComputeDefaultInput()
        {
            List<InputDevice> devices = new List<InputDevice>();

            // Devices named TouchDevice are skipped, so only physical controllers get an input
            // slot; with none connected, InputNames is empty.
            for (int i = 0, c = InputManager.Devices.Count; i < c; i++)
            {
                if (InputManager.Devices[i].Name != "TouchDevice")
                    devices.Add(InputManager.Devices[i]);
            }

            int count = devices.Count;

            InputNames = new string[count];

            for (int i = 0; i < count; i++)
                InputNames[i] = devices[i].Name;
        }

        /// <summary>
        /// Reset the settings.
        /// </summary>
        public void Reset()
        {
            ComputeDefaultInput();
            SplitMethod = ScreenSplitMethod.Vertical;
            PlayerCount = 1;
            // Four names are kept although PlayerCount starts at 1, so a name exists for each
            // count up to four.
            PlayerNames = new string[]
            {
                "Player 1", "Player 2", "Player 3", "Player 4"
            };

            GameTime = 10;
            Frags = 25;
        }
    }
}
