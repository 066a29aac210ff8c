// Stand-in for UnityEngine.SceneManagement (Unity's scene loading): the player registers each
// scene as a build method; loads happen at the end of the frame, async ones over a few frames.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<(AsyncOperation op, int index)> loading = new List<(AsyncOperation, int)>();
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static int pending = -1;

        /// <summary>Player hook: a scene and the method that builds it; build indices follow registration order.</summary>
        public static void Register(string name, Action build) => scenes.Add((name, build));

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadScene(IndexOf(sceneName));

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count)
                Debug.LogError("Scene " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
            else
                pending = sceneBuildIndex;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            int index = IndexOf(sceneName);
            if (index < 0) return null;
            var op = new AsyncOperation();
            loading.Add((op, index));
            return op;
        }

        static int IndexOf(string name)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return i;
        }

        /// <summary>End of frame: async loads progress by 0.3 a frame up to 0.9, then load once allowed; a plain load applies now.</summary>
        internal static void EndOfFrame()
        {
            foreach (var (op, index) in loading.ToArray())
            {
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (op.progress < 0.9f || !op.allowSceneActivation) continue;
                loading.Remove((op, index));
                Load(index);
                op.progress = 1;
                op.isDone = true;
            }
            if (pending >= 0)
            {
                int index = pending;
                pending = -1;
                Load(index);
            }
        }

        static void Load(int index)
        {
            foreach (var root in Engine.Roots)
                if (!root.keep) Engine.DestroyNow(root);
            active = new Scene { name = scenes[index].name, buildIndex = index };
            Engine.Build(scenes[index].build);
        }

        internal static void Clear()
        {
            scenes.Clear();
            loading.Clear();
            pending = -1;
            active = new Scene { name = "", buildIndex = -1 };
        }
    }
}
