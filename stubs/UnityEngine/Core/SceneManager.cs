// Stand-in for UnityEngine.SceneManagement: scenes are built by host-registered builders.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>Stand-in for Unity's LoadSceneMode.</summary>
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>Stand-in for Unity's Scene: name and build index.</summary>
    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
        public bool isLoaded => name != null;
        public bool IsValid() => name != null;
    }

    /// <summary>Stand-in for Unity's SceneManager: loading inside a frame takes effect at the frame's end.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => World.RequestScene(sceneName, mode);

        public static Scene GetActiveScene() => World.ActiveScene;
    }
}
