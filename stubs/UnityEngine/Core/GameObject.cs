// Stand-in for Unity: UnityEngine.GameObject — components, activation, scene membership.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal SceneData SceneData;
        /// <summary>Part of a prefab (or of a copy being built): outside every scene, no lifecycle runs.</summary>
        internal bool InPrefab;
        /// <summary>Whether the lifecycle last saw this object active (OnEnable sent to its components).</summary>
        private bool _live;
        private bool _activeSelf = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            Attach(rect ? new RectTransform() : new Transform());
            InPrefab = Engine.Building;
            if (!InPrefab)
            {
                SceneData = Engine.ActiveScene;
                SceneData.Roots.Add(this);
                _live = true;
            }
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform
        {
            get { return (Transform)Components[0]; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return ActiveChain && !InPrefab; }
        }

        /// <summary>Active itself and all its parents; searches of a prefab's children go by this.</summary>
        private bool ActiveChain
        {
            get
            {
                Transform parent = transform.parent;
                return _activeSelf && (parent == null || parent.gameObject.ActiveChain);
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf != value)
            {
                _activeSelf = value;
                UpdateActivation();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the component (and those its [RequireComponent] names); on an active object Awake and OnEnable run at once.</summary>
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                return ToRectTransform();
            }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(type) != null)
            {
                Debug.LogError("Can't add component '" + type.Name + "' to " + name + ": it allows only one.");
                return null;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.Required) == null)
                {
                    AddComponent(require.Required);
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            FillSerializedDefaults(component);
            Attach(component);
            if (_live)
            {
                Engine.Activate(component);
            }
            return component;
        }

        /// <summary>
        /// Gives null serialized fields the values a scene's serializer would: an empty string, list
        /// or array, or a new instance of a serializable class (UnityEvents among them).
        /// </summary>
        private static void FillSerializedDefaults(Component component)
        {
            for (Type type = component.GetType(); type.Assembly != typeof(Object).Assembly; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type fieldType = field.FieldType;
                    bool serialized = (field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && !field.IsNotSerialized;
                    if (!serialized || field.GetValue(component) != null || typeof(Object).IsAssignableFrom(fieldType) || fieldType.IsInterface || fieldType.IsAbstract)
                    {
                        continue;
                    }
                    if (fieldType == typeof(string))
                    {
                        field.SetValue(component, string.Empty);
                    }
                    else if (fieldType.IsArray)
                    {
                        field.SetValue(component, Array.CreateInstance(fieldType.GetElementType(), 0));
                    }
                    else if ((fieldType.IsSerializable || (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))) && fieldType.IsClass && !typeof(Delegate).IsAssignableFrom(fieldType) && fieldType.GetConstructor(Type.EmptyTypes) != null)
                    {
                        field.SetValue(component, Activator.CreateInstance(fieldType));
                    }
                }
            }
        }

        internal void Attach(Component component)
        {
            component.GameObjectRef = this;
            Components.Add(component);
        }

        /// <summary>Replaces the plain Transform by a RectTransform that keeps its place in the hierarchy.</summary>
        private RectTransform ToRectTransform()
        {
            if (transform is RectTransform existing)
            {
                return existing;
            }
            Transform old = transform;
            RectTransform rect = new RectTransform { GameObjectRef = this };
            rect.TakeOver(old);
            Components[0] = rect;
            old.IsDestroyed = true;
            return rect;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        /// <summary>The first component that is, derives from or implements the type.</summary>
        public Component GetComponent(Type type)
        {
            foreach (Component c in Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.ActiveChain && t.gameObject.GetComponent(typeof(T)) is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>Components of the type on this active object and its active children, in hierarchy order.</summary>
        private void Collect<T>(List<T> found)
        {
            if (!ActiveChain)
            {
                return;
            }
            foreach (Component c in Components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in transform.Children)
            {
                child.gameObject.Collect(found);
            }
        }

        /// <summary>This object and its descendants, parents first.</summary>
        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (Transform child in transform.Children.ToArray())
            {
                foreach (GameObject go in child.gameObject.Hierarchy())
                {
                    yield return go;
                }
            }
        }

        /// <summary>Sends OnEnable/OnDisable (and a first Awake) wherever activeInHierarchy changed below this object.</summary>
        internal void UpdateActivation()
        {
            foreach (GameObject go in Hierarchy())
            {
                bool now = go.activeInHierarchy && !go.IsDestroyed;
                if (now == go._live)
                {
                    continue;
                }
                go._live = now;
                foreach (Component c in go.Components.ToArray())
                {
                    if (!now)
                    {
                        Engine.Deactivate(c, true);
                    }
                    else if (go._live)
                    {
                        // An Awake may have deactivated the object meanwhile: the rest wait for the next activation.
                        Engine.Activate(c);
                    }
                }
            }
        }

        /// <summary>Puts this root object (and its descendants) into a scene, or into none for a prefab.</summary>
        internal void MoveToScene(SceneData target)
        {
            SceneData?.Roots.Remove(this);
            target?.Roots.Add(this);
            foreach (GameObject go in Hierarchy())
            {
                go.SceneData = target;
                go.InPrefab = target == null;
            }
            UpdateActivation();
        }
    }
}
