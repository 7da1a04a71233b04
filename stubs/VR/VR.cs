// Stand-in for the VR SDKs (OSVR ClientKit, Google Cardboard) and Unity's UnityEngine.VR settings:
// no headset is present and nothing is tracked. Leaves out devices, stereo rendering and head tracking.
using UnityEngine;

namespace OSVR.Unity
{
    public class ClientKit : MonoBehaviour { }
}

namespace UnityEngine.VR
{
    public static class VRSettings
    {
        public static bool enabled;
        public static float renderScale = 1f;
    }

    public static class VRDevice
    {
        public static bool isPresent => false;
    }

    public static class InputTracking
    {
        public static void Recenter() { }
    }
}

public class Cardboard : MonoBehaviour
{
    static Cardboard sdk;

    // The scene's Cardboard, else a new one, as the SDK does.
    public static Cardboard SDK => sdk ? sdk : sdk = FindObjectOfType<Cardboard>() ?? new GameObject("Cardboard").AddComponent<Cardboard>();

    // No tracked head to recenter.
    public void Recenter() { }
}

public class CardboardHead : MonoBehaviour { }
