// Plain stand-in for Unity's scene manager; scenes are built by builders that the host registers (Host.RegisterScene).
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded { get { return Host.IsLoaded(name); } }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Host.LoadScene(sceneName, mode == LoadSceneMode.Additive);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return Host.LoadScene(sceneName, mode == LoadSceneMode.Additive);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return Host.UnloadScene(sceneName); }
        /// <summary>
        /// Any name gives a named Scene; Unity gives an invalid one for unloaded names.
        /// </summary>
        public static Scene GetSceneByName(string name) { return new Scene { name = name }; }
    }
}
