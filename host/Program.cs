// The host: plays Unity's part. Registers the scenes, starts in "Splash", runs frames and reads typed commands.
using System;
using System.Globalization;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    static bool _quit;

    static void Main(string[] args)
    {
        int b = Array.IndexOf(args, "--build");
        Scenes.RegisterAll(b >= 0 && b + 1 < args.Length ? args[b + 1] : null);
        StandIn.Report += line => { Console.WriteLine(line); if (line == "quit") _quit = true; };
        StandIn.LoadScene("Splash");

        string command;
        while (!_quit && (command = Console.ReadLine()) != null)
        {
            var w = command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            try { Console.WriteLine(Run(w)); }
            catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
        }
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static string Run(string[] w)
    {
        switch (w[0])
        {
            case "wait":
                StandIn.Run(F(w[1]));
                return "> waited " + w[1] + " s";
            case "key":
            case "hold":
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                StandIn.SetKey(key, true);
                if (w[0] == "key") StandIn.Step(); else StandIn.Run(F(w[2]));
                StandIn.SetKey(key, false);
                StandIn.Step();
                return "> " + (w[0] == "key" ? "pressed " + key : "held " + key + " for " + w[2] + " s");
            case "pads":
                StandIn.JoystickNames = Enumerable.Range(1, int.Parse(w[1])).Select(i => "Gamepad " + i).ToArray();
                StandIn.Step();
                return "> " + w[1] + " gamepad(s) connected";
            case "pad":
                var device = InputManager.Devices.FirstOrDefault(d => d.Name == "Gamepad " + w[1]);
                if (device == null) return "> no Gamepad " + w[1];
                var control = (InputControlType)Enum.Parse(typeof(InputControlType), w[2], true);
                var value = w.Length > 3 ? F(w[3]) : 1f;
                device.SetControl(control, value);
                if (w.Length > 4) StandIn.Run(F(w[4])); else StandIn.Step();
                device.SetControl(control, 0);
                StandIn.Step();
                return "> Gamepad " + w[1] + " " + control + " " + value + (w.Length > 4 ? " for " + w[4] + " s" : "");
            case "click":
                var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(x => x.name == w[1] && x.gameObject.activeInHierarchy && x.interactable);
                if (button == null) return "> no active button " + w[1];
                button.onClick.Invoke();
                StandIn.Step();
                return "> clicked " + w[1];
            case "toggle":
                var toggle = UnityEngine.Object.FindObjectsOfType<Toggle>().FirstOrDefault(x => x.name == w[1] && x.gameObject.activeInHierarchy);
                if (toggle == null) return "> no active toggle " + w[1];
                toggle.isOn = !toggle.isOn;
                StandIn.Step();
                return "> " + w[1] + " " + (toggle.isOn ? "on" : "off");
            case "show":
                return Show();
            case "quit":
                _quit = true;
                return "> quit";
        }
        return "> unknown command " + w[0];
    }

    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

    /// <summary>What the show command prints.</summary>
    public static string Show()
    {
        var lines = UnityEngine.Object.FindObjectsOfType<Text>()
            .Where(t => t.enabled && t.gameObject.activeInHierarchy && t.text != string.Empty)
            .Select(t => Path(t.transform) + ": " + t.text.Replace("\n", " "))
            .Concat(UnityEngine.Object.FindObjectsOfType<Image>()
                .Where(i => i.enabled && i.gameObject.activeInHierarchy && i.fillAmount < 1)
                .Select(i => Path(i.transform) + ": fill " + i.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)))
            .Concat(UnityEngine.Object.FindObjectsOfType<MixedCamera>().Where(c => c.isActiveAndEnabled).Select(c => Path(c.fullModel.transform.parent) + "/" + c.name + ": view " + c.cameraMode));
        return "[" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "]\n" + string.Join("\n", lines);
    }
}
