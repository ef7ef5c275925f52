// Stand-in for the Unity engine's SceneManager (scenes are not files: a hook set by the player or a test builds them), and the UnityEngine.UI and UnityEngine.Analytics namespaces, which src names in using lines only.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Builds the named scene (creates its root objects); set by the player program or a test.</summary>
        public static Action<string> SceneBuilder;

        /// <summary>The scene last built, or null before the first load.</summary>
        public static string ActiveSceneName { get; private set; }

        internal static string pending;

        /// <summary>As in Unity, the load happens at the start of the next frame: every root object not kept with
        /// DontDestroyOnLoad is destroyed, then SceneBuilder builds the scene. A later call in the same frame wins.</summary>
        public static void LoadScene(string sceneName) => pending = sceneName;

        // Called by Frames.Step; also by the player or a test that wants the load done now, outside a frame.
        public static void LoadPendingScene()
        {
            if (pending == null) return;
            var name = pending;
            pending = null;
            Frames.DestroyScene();
            ActiveSceneName = name;
            if (SceneBuilder == null) { Debug.LogError("SceneManager.LoadScene(\"" + name + "\"): no SceneBuilder is set"); return; }
            try { SceneBuilder(name); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Reset() { pending = null; ActiveSceneName = null; }
    }
}

namespace UnityEngine.UI
{
    internal static class Namespace { }
}

namespace UnityEngine.Analytics
{
    internal static class Namespace { }
}
