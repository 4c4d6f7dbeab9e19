// Stand-in for UnityEngine.SceneManagement: scenes are built by host-registered builders.
namespace UnityEngine.SceneManagement
{
    /// <summary>Stand-in for Unity's LoadSceneMode (only Single loading is done here).</summary>
    public enum LoadSceneMode
    {
        Single
    }

    /// <summary>Stand-in for Unity's Scene: its name.</summary>
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    /// <summary>Stand-in for Unity's SceneManager: loading inside a frame takes effect at the frame's end.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => World.RequestScene(sceneName);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => World.RequestScene(sceneName);

        public static Scene GetActiveScene() => World.ActiveScene;
    }
}
