// Stand-in for the engine's scene manager (UnityEngine.SceneManagement): scenes are built by the host's
// code, as a scene file would describe them, and load at the start of the next frame.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The host's scenes, by name, as the build settings would list them.</summary>
        public static void AddScene(string name, Action build) => EngineLoop.sceneBuilders[name] = build;

        public static void LoadScene(string sceneName) => EngineLoop.pendingScene = sceneName;
    }
}
