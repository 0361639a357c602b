// Stand-in for UnityEngine.SceneManagement: scenes are built in code by the host and loaded in single mode, as Unity loads them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Only isDone is kept here; Unity's AsyncOperation also reports progress and raises a
    /// completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    internal static class Scenes
    {
        internal class SceneData
        {
            public string Name;
            public bool IsAsset;
            public readonly List<GameObject> Roots = new List<GameObject>();
        }

        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        private static readonly List<(string Name, AsyncOperation Operation, bool Unload)> _pending = new List<(string, AsyncOperation, bool)>();

        internal static SceneData Active = new SceneData { Name = "Untitled" };
        internal static SceneData DontDestroyOnLoad = new SceneData { Name = "DontDestroyOnLoad" };
        internal static SceneData Assets = new SceneData { Name = "Assets", IsAsset = true };

        internal static void Register(string name, Action build) => _builders[name] = build;

        /// <summary>Objects made while a scene is built, in creation order: the order the scene wakes in.</summary>
        private static List<GameObject> _built;

        internal static void AddRoot(GameObject go, SceneData scene)
        {
            go._scene = scene;
            scene.Roots.Add(go);
        }

        internal static void Created(GameObject go) => _built?.Add(go);

        internal static void RemoveRoot(GameObject go) => go._scene?.Roots.Remove(go);

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (root._scene == Assets) return;
            RemoveRoot(root);
            AddRoot(root, DontDestroyOnLoad);
        }

        internal static IEnumerable<GameObject> LoadedRoots() => Active.Roots.Concat(DontDestroyOnLoad.Roots).ToArray();

        internal static AsyncOperation Queue(string name, bool unload)
        {
            if (!_builders.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var operation = new AsyncOperation();
            _pending.Add((name, operation, unload));
            return operation;
        }

        /// <summary>Loads queued scenes at the start of the next frame: the old scene goes, the new one is built and wakes.</summary>
        internal static void ProcessPending()
        {
            // The queue is copied and cleared first, so a load queued while a scene builds waits
            // for the next pass.
            var pending = _pending.ToList();
            _pending.Clear();
            foreach (var (name, operation, unload) in pending)
            {
                if (!unload || Active.Name == name)
                {
                    foreach (var root in Active.Roots.ToList()) EngineLoop.DestroyNow(root);
                }
                if (!unload)
                {
                    Active = new SceneData { Name = name };
                    _built = new List<GameObject>();
                    EngineLoop._suspendWake++;
                    try
                    {
                        _builders[name]();
                    }
                    finally
                    {
                        EngineLoop._suspendWake--;
                    }
                    // Only built objects that are still top-level, still standing and not assets
                    // are woken, after the whole scene is built.
                    var built = _built.Where(go => go.transform.parent == null && !go._destroyed && go._scene != Assets).ToList();
                    _built = null;
                    foreach (var root in built) EngineLoop.Wake(root);
                }
                operation.isDone = true;
            }
        }

        internal static void Reset()
        {
            _builders.Clear();
            _pending.Clear();
            _built = null;
            Active = new SceneData { Name = "Untitled" };
            DontDestroyOnLoad = new SceneData { Name = "DontDestroyOnLoad" };
            Assets = new SceneData { Name = "Assets", IsAsset = true };
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Scenes load here only by name and in single mode; Unity also takes a build index and an
        /// additive mode.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => Scenes.Queue(sceneName, false);

        public static AsyncOperation UnloadSceneAsync(string sceneName) => Scenes.Queue(sceneName, true);
    }
}
