// Stand-in for Unity's SceneManagement (UnityEngine.SceneManagement): scenes are host-registered builders
// (StandIn.RegisterScene); LoadScene takes effect at the end of the frame. One scene at a time.
namespace UnityEngine.SceneManagement;

public struct Scene
{
    public string name { get; internal set; }
}

public static class SceneManager
{
    public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
}
