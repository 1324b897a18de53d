// Stand-in for Unity: the copy behind Object.Instantiate — a GameObject hierarchy with its components and
// their field values, references into the copied hierarchy re-pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Instantiator
    {
        /// <summary>Returned by CopyValue for a field the copy keeps as its constructor left it.</summary>
        private static readonly object Keep = new object();

        /// <summary>The copy goes under the parent keeping its local place, or to the given world place in the active scene.</summary>
        internal static Object Copy(Object original, Transform parent, (Vector3 position, Quaternion rotation)? place)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                throw new ArgumentException("Instantiate copies GameObjects and components only.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = Engine.Building;
            Engine.Building = true;
            GameObject copy;
            try
            {
                copy = CopyObject(source, map);
            }
            finally
            {
                Engine.Building = wasBuilding;
            }
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component component)
                {
                    CopyFields(component, pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";
            Transform t = copy.transform;
            if (place.HasValue)
            {
                t.position = place.Value.position;
                t.rotation = place.Value.rotation;
            }
            if (parent != null)
            {
                t.SetParent(parent, false);
            }
            else
            {
                copy.MoveToScene(Engine.ActiveScene);
            }
            return map[original];
        }

        /// <summary>New objects and components (not yet filled in) for the hierarchy, outside every scene.</summary>
        private static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            for (int i = 1; i < source.Components.Count; i++)
            {
                Component component = (Component)Activator.CreateInstance(source.Components[i].GetType(), true);
                copy.Attach(component);
                map[source.Components[i]] = component;
            }
            foreach (Transform child in source.transform.Children)
            {
                CopyObject(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        /// <summary>Copies the instance fields declared below Component (the hierarchy links of a Transform excepted).</summary>
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (type == typeof(Transform) && (field.Name == "_parent" || field.Name == "Children"))
                    {
                        continue;
                    }
                    object value = CopyValue(field.GetValue(source), map);
                    if (value != Keep)
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        /// <summary>
        /// Values and strings as they are; engine objects re-pointed when copied; arrays, lists and the scripts'
        /// [Serializable] classes copied; other references (delegates, caches) kept as the new instance made them.
        /// </summary>
        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Type type = value?.GetType();
            if (value == null || type.IsValueType || value is string)
            {
                return value;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object copy) ? copy : obj;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element = CopyValue(array.GetValue(i), map);
                    copy.SetValue(element == Keep ? null : element, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    object elementCopy = CopyValue(element, map);
                    if (elementCopy != Keep)
                    {
                        copy.Add(elementCopy);
                    }
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !(value is Delegate))
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map);
                return copy;
            }
            return Keep;
        }
    }
}
