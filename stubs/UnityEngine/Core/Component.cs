// Stand-in for Unity: Component, Behaviour and MonoBehaviour.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject GameObjectRef;
        // Lifecycle bookkeeping, kept by Engine.
        internal bool Awoken;
        internal bool EnableSent;
        internal bool Started;
        internal bool StartQueued;

        public GameObject gameObject
        {
            get { return GameObjectRef; }
        }

        public Transform transform
        {
            get { return GameObjectRef.transform; }
        }

        internal override string GetName()
        {
            return GameObjectRef.name;
        }

        internal override void SetName(string value)
        {
            GameObjectRef.name = value;
        }

        public T GetComponent<T>()
        {
            return GameObjectRef.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return GameObjectRef.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GameObjectRef.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        /// <summary>Setting it sends OnEnable/OnDisable when the object is active.</summary>
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (value && gameObject.activeInHierarchy)
                {
                    Engine.Activate(this);
                }
                else if (!value)
                {
                    Engine.Deactivate(this, false);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message)
        {
            Debug.Log(message);
        }

        /// <summary>Runs the routine to its first yield now; it then resumes each frame as its yields say.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return CoroutineRunner.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            CoroutineRunner.Stop(this, routine);
        }

        public void StopAllCoroutines()
        {
            CoroutineRunner.StopAll(this);
        }
    }
}
