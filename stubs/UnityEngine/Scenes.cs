// Stand-in for Unity's SceneManager: LoadScene destroys the objects not kept by DontDestroyOnLoad
// at the end of the frame, makes the named scene the active one and has the scene's skeleton
// built (the player holds the skeletons), then sends OnLevelWasLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool IsValid() { return name != null; }
    }

    public static class SceneManager
    {
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static string pending;

        /// <summary>The scenes in build order (set by the player).</summary>
        public static readonly List<string> scenesInBuild = new List<string>();

        /// <summary>Builds a scene's skeleton; set by the player.</summary>
        public static Action<string> sceneBuilder;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { pending = sceneName; }

        public static void LoadScene(int sceneBuildIndex) { pending = scenesInBuild[sceneBuildIndex]; }

        /// <summary>Loads a scene now, as the end of a frame does.</summary>
        public static void LoadNow(string sceneName)
        {
            pending = null;
            PlayerLoop.UnloadScene();
            active = new Scene { name = sceneName, buildIndex = scenesInBuild.IndexOf(sceneName) };
            if (sceneBuilder != null) sceneBuilder(sceneName);
            PlayerLoop.SendToAll("OnLevelWasLoaded", active.buildIndex);
        }

        internal static void LoadPending()
        {
            if (pending != null) LoadNow(pending);
        }

        internal static void Reset()
        {
            active = new Scene { name = "", buildIndex = -1 };
            pending = null;
        }
    }
}
