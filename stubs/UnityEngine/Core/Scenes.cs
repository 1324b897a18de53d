// Stand-in for Unity: UnityEngine.SceneManagement. No scene files exist: a loaded scene starts empty.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>A loaded (or once loaded) scene: its name and its root objects.</summary>
    internal sealed class SceneData
    {
        internal readonly string Name;
        internal readonly List<GameObject> Roots = new List<GameObject>();
        internal bool Loaded = true;

        internal SceneData(string name)
        {
            Name = name;
        }
    }

    public struct Scene
    {
        internal readonly SceneData Data;

        internal Scene(SceneData data)
        {
            Data = data;
        }

        public string name
        {
            get { return Data?.Name; }
        }

        public bool isLoaded
        {
            get { return Data != null && Data.Loaded; }
        }
    }

    /// <summary>
    /// Loads and unloads scenes. A load or an async unload finishes at the end of a later frame (a plain
    /// LoadScene at the end of the current one), raising sceneUnloaded/sceneLoaded and then the operation's completed.
    /// </summary>
    public static class SceneManager
    {
        private sealed class Pending
        {
            internal string Name;
            internal SceneData Unload;
            internal LoadSceneMode Mode;
            internal AsyncOperation Operation;
            internal int ReadyFrame;
        }

        private static readonly List<Pending> _pending = new List<Pending>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        /// <summary>Loaded scenes, not counting the don't-destroy one.</summary>
        public static int sceneCount
        {
            get { return Engine.Scenes.Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(Engine.Scenes[index]);
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(Engine.Scenes.Find(s => s.Name == name));
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Queue(sceneName, null, mode, 0);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return Queue(sceneName, null, mode, 1);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        /// <summary>Null for a scene that is not loaded, as in Unity.</summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            return scene.isLoaded ? Queue(null, scene.Data, LoadSceneMode.Single, 1) : null;
        }

        /// <summary>Unloads at once.</summary>
        public static bool UnloadScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return false;
            }
            Unload(scene.Data);
            return true;
        }

        private static AsyncOperation Queue(string name, SceneData unload, LoadSceneMode mode, int frames)
        {
            AsyncOperation operation = new AsyncOperation();
            _pending.Add(new Pending { Name = name, Unload = unload, Mode = mode, Operation = operation, ReadyFrame = Time.frameCount + frames });
            return operation;
        }

        /// <summary>End of frame: finishes the loads and unloads that are due (not those queued meanwhile).</summary>
        internal static void FinishPending()
        {
            foreach (Pending p in _pending.ToArray())
            {
                if (Time.frameCount < p.ReadyFrame)
                {
                    continue;
                }
                _pending.Remove(p);
                if (p.Unload == null)
                {
                    Load(p.Name, p.Mode);
                }
                else
                {
                    Unload(p.Unload);
                }
                Engine.Raise(p.Operation.Complete);
            }
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            SceneData scene = new SceneData(name);
            List<SceneData> others = new List<SceneData>(Engine.Scenes);
            Engine.Scenes.Add(scene);
            if (mode == LoadSceneMode.Single)
            {
                Engine.ActiveScene = scene;
                foreach (SceneData other in others)
                {
                    Unload(other);
                }
            }
            Engine.Raise(() => sceneLoaded?.Invoke(new Scene(scene), mode));
        }

        /// <summary>Destroys the scene's objects and raises sceneUnloaded; the last loaded scene stays.</summary>
        private static void Unload(SceneData scene)
        {
            if (!scene.Loaded || Engine.Scenes.Count == 1)
            {
                return;
            }
            foreach (GameObject root in scene.Roots.ToArray())
            {
                Engine.DestroyNow(root);
            }
            scene.Loaded = false;
            Engine.Scenes.Remove(scene);
            if (Engine.ActiveScene == scene)
            {
                Engine.ActiveScene = Engine.Scenes[0];
            }
            Engine.Raise(() => sceneUnloaded?.Invoke(new Scene(scene)));
        }

        internal static void Clear()
        {
            _pending.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
        }
    }
}
