// Stand-in for Unity: UnityEngine.Object — fake null, destroy, instantiate, find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string _name;

        /// <summary>True once destroyed: the object then compares equal to null.</summary>
        internal bool IsDestroyed;

        public string name
        {
            // Reading the name of a destroyed object still gives its old name here, unlike Unity,
            // which throws.
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return _name;
        }

        internal virtual void SetName(string value)
        {
            _name = value;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.IsDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsDestroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                Engine.QueueDestroy(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                Engine.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // The whole root hierarchy of any object moves here, unlike Unity, which does this
                // only for a root object and otherwise logs a warning.
                go.transform.root.gameObject.MoveToScene(Engine.DontDestroyScene);
            }
        }

        /// <summary>A copy under the parent, keeping its local place.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiator.Copy(original, parent, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiator.Copy(original, null, (position, rotation));
        }

        /// <summary>The first component of the type on an active object in the loaded scenes.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.activeInHierarchy && go.GetComponent(typeof(T)) is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
