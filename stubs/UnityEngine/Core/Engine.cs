// Stand-in for Unity: the player loop — lifecycle messages, frames, destroys and the engine's state.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        /// <summary>While true, new GameObjects stay outside every scene (Instantiate builds its copy so).</summary>
        internal static bool Building;
        internal static SceneData ActiveScene;
        internal static SceneData DontDestroyScene;
        internal static readonly List<SceneData> Scenes = new List<SceneData>();

        private static readonly List<Component> _awoken = new List<Component>();
        private static readonly List<Component> _starts = new List<Component>();
        private static readonly List<Object> _destroys = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        static Engine()
        {
            NewScenes();
        }

        private static void NewScenes()
        {
            Scenes.Clear();
            DontDestroyScene = new SceneData("DontDestroyOnLoad");
            ActiveScene = new SceneData("Host");
            Scenes.Add(ActiveScene);
        }

        /// <summary>Pending Starts, then Update of every running component, then coroutines.</summary>
        internal static void Update()
        {
            // Unlike Unity's frame, this loop sends no FixedUpdate or LateUpdate; each frame gives
            // only the pending Starts, Update, then the resumed coroutines.
            foreach (Component c in _starts.ToArray())
            {
                _starts.Remove(c);
                c.StartQueued = false;
                if (c.EnableSent && !c.Started && !c.IsDestroyed)
                {
                    c.Started = true;
                    if (Call(c, "Start") is System.Collections.IEnumerator routine && c is MonoBehaviour mono)
                    {
                        mono.StartCoroutine(routine);
                    }
                }
            }
            foreach (Component c in _awoken.ToArray())
            {
                if (c.Started && c.EnableSent && !c.IsDestroyed)
                {
                    Call(c, "Update");
                }
            }
            CoroutineRunner.Resume(false);
        }

        /// <summary>OnRenderObject (the frame is drawn), WaitForEndOfFrame resumes, the destroys queued before, finishing scene loads and unloads.</summary>
        internal static void EndOfFrame()
        {
            foreach (Component c in _awoken.ToArray())
            {
                if (c.EnableSent && !c.IsDestroyed)
                {
                    Call(c, "OnRenderObject");
                }
            }
            CoroutineRunner.Resume(true);
            // Queued destroys run only here, after OnRenderObject and the end-of-frame coroutine
            // resumes; Unity carries out Object.Destroy after the current Update loop and before
            // rendering, so objects destroyed during Update still take part in this frame's
            // OnRenderObject here.
            Object[] due = _destroys.ToArray();
            _destroys.Clear();
            foreach (Object pending in due)
            {
                if (!pending.IsDestroyed)
                {
                    DestroyNow(pending);
                }
            }
            SceneManager.FinishPending();
        }

        /// <summary>Destroys every object (OnDisable/OnDestroy run) and starts over with one empty scene "Host".</summary>
        internal static void Reset()
        {
            foreach (GameObject go in new List<GameObject>(LiveObjects()))
            {
                if (go.transform.parent == null && !go.IsDestroyed)
                {
                    DestroyNow(go);
                }
            }
            CoroutineRunner.Clear();
            _awoken.Clear();
            _starts.Clear();
            _destroys.Clear();
            Building = false;
            SceneManager.Clear();
            NewScenes();
            Time.Reset();
            PlayerPrefs.Forget();
            Application.targetFrameRate = -1;
        }

        /// <summary>Objects in the loaded scenes (don't-destroy scene last), in hierarchy order.</summary>
        internal static IEnumerable<GameObject> LiveObjects()
        {
            List<SceneData> scenes = new List<SceneData>(Scenes) { DontDestroyScene };
            foreach (SceneData scene in scenes)
            {
                foreach (GameObject root in scene.Roots.ToArray())
                {
                    foreach (GameObject go in root.Hierarchy())
                    {
                        yield return go;
                    }
                }
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to the running components.</summary>
        internal static void Pause(bool paused)
        {
            foreach (Component c in _awoken.ToArray())
            {
                if (c.EnableSent && !c.IsDestroyed)
                {
                    Call(c, "OnApplicationPause", paused);
                }
            }
        }

        /// <summary>The component's object became active, or the component was added or enabled: Awake once, then OnEnable.</summary>
        internal static void Activate(Component c)
        {
            if (!c.Awoken && !c.IsDestroyed)
            {
                c.Awoken = true;
                _awoken.Add(c);
                Call(c, "Awake");
            }
            bool enabled = !(c is Behaviour b) || b.enabled;
            if (enabled && !c.EnableSent && !c.IsDestroyed && c.gameObject.activeInHierarchy)
            {
                c.EnableSent = true;
                Call(c, "OnEnable");
                if (!c.Started && !c.StartQueued)
                {
                    c.StartQueued = true;
                    _starts.Add(c);
                }
            }
        }

        /// <summary>OnDisable if OnEnable was sent; an inactive object's coroutines stop.</summary>
        internal static void Deactivate(Component c, bool stopCoroutines)
        {
            if (c.EnableSent)
            {
                c.EnableSent = false;
                Call(c, "OnDisable");
            }
            if (stopCoroutines && c is MonoBehaviour mono)
            {
                CoroutineRunner.StopAll(mono);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            _destroys.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                List<GameObject> all = new List<GameObject>(go.Hierarchy());
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.Components.ToArray())
                    {
                        Deactivate(c, true);
                    }
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.Components.ToArray())
                    {
                        Finish(c);
                    }
                    g.IsDestroyed = true;
                }
                Transform parent = go.transform.parent;
                if (parent == null)
                {
                    go.SceneData?.Roots.Remove(go);
                }
                else
                {
                    parent.Children.Remove(go.transform);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
            }
            else if (obj is Component component)
            {
                Deactivate(component, true);
                Finish(component);
                component.gameObject.Components.Remove(component);
            }
            else
            {
                obj.IsDestroyed = true;
            }
        }

        private static void Finish(Component c)
        {
            if (c.Awoken)
            {
                Call(c, "OnDestroy");
            }
            if (c is MonoBehaviour mono)
            {
                CoroutineRunner.StopAll(mono);
            }
            _awoken.Remove(c);
            _starts.Remove(c);
            c.IsDestroyed = true;
        }

        /// <summary>Calls the component's lifecycle method of that name, if it has one; an exception is logged, as Unity does.</summary>
        internal static object Call(Component c, string name, params object[] args)
        {
            MethodInfo method = FindMethod(c.GetType(), name, args.Length);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            if (_methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            _methods[(type, name)] = found;
            return found;
        }

        /// <summary>Runs a callback the engine raises (scene events); an exception is logged, as Unity does.</summary>
        internal static void Raise(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
