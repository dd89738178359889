// Stands in for the Unity engine's scene manager. A load destroys every object not kept by
// DontDestroyOnLoad and raises sceneLoaded, where the host builds the scene's objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The scenes of the build, in build order; the host lists them.
        /// </summary>
        public static readonly List<string> scenesInBuild = new List<string>();

        public static event Action<Scene> sceneLoaded;

        static Scene active;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            if (scenesInBuild.Contains(sceneName)) Engine.LoadScene(sceneName);
            else Debug.Log($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex >= 0 && sceneBuildIndex < scenesInBuild.Count) Engine.LoadScene(scenesInBuild[sceneBuildIndex]);
            else Debug.Log($"Scene with build index {sceneBuildIndex} couldn't be loaded because it is not in the build settings");
        }

        internal static void Loaded(string sceneName)
        {
            active = new Scene { name = sceneName, buildIndex = scenesInBuild.IndexOf(sceneName) };
            sceneLoaded?.Invoke(active);
        }

        internal static void Clear()
        {
            scenesInBuild.Clear();
            sceneLoaded = null;
            active = default;
        }
    }
}
