// Stand-in for Unity: Transform — the object hierarchy with local and world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        /// <summary>
        /// Read-only in this stub, unlike Unity, where assigning parent works as SetParent(value,
        /// true).
        /// </summary>
        public Transform parent
        {
            get { return _parent; }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        internal virtual Vector3 GetLocalPosition()
        {
            return _localPosition;
        }

        internal virtual void SetLocalPosition(Vector3 value)
        {
            _localPosition = value;
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        /// <summary>
        /// Read-only here, unlike Unity, where setting eulerAngles sets the world rotation.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        /// <summary>
        /// Private here, unlike Unity, where lossyScale is public.
        /// </summary>
        private Vector3 LossyScale
        {
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.LossyScale, _localScale); }
        }

        /// <summary>Turns by the Euler angles about the object's own axes.</summary>
        public void Rotate(Vector3 eulers)
        {
            _localRotation = _localRotation * Quaternion.Euler(eulers);
        }

        /// <summary>
        /// Private in this stub, unlike Unity, where TransformPoint and InverseTransformPoint are
        /// public.
        /// </summary>
        private Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPosition + _localRotation * Vector3.Scale(_localScale, point);
            return _parent == null ? inParent : _parent.TransformPoint(inParent);
        }

        private Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = _parent == null ? point : _parent.InverseTransformPoint(point);
            Vector3 p = Quaternion.Inverse(_localRotation) * (inParent - localPosition);
            return new Vector3(Divide(p.x, _localScale.x), Divide(p.y, _localScale.y), Divide(p.z, _localScale.z));
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>Moves this object under another (or to the scene root); the world place stays if asked.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent)
            {
                return;
            }
            for (Transform t = parent; t != null; t = t._parent)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot parent " + name + " under its own child.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = LossyScale;
            GameObject go = gameObject;
            if (_parent == null)
            {
                go.SceneData?.Roots.Remove(go);
            }
            else
            {
                _parent.Children.Remove(this);
            }
            _parent = parent;
            if (parent == null)
            {
                go.SceneData?.Roots.Add(go);
            }
            else
            {
                parent.Children.Add(this);
                foreach (GameObject g in go.Hierarchy())
                {
                    g.SceneData = parent.gameObject.SceneData;
                    g.InPrefab = parent.gameObject.InPrefab;
                }
            }
            if (worldPositionStays)
            {
                Vector3 parentScale = parent == null ? Vector3.one : parent.LossyScale;
                position = worldPosition;
                rotation = worldRotation;
                _localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            go.UpdateActivation();
        }

        /// <summary>Takes the place, local values and children of the Transform this one replaces.</summary>
        internal void TakeOver(Transform old)
        {
            _parent = old._parent;
            if (_parent != null)
            {
                _parent.Children[_parent.Children.IndexOf(old)] = this;
            }
            Children.AddRange(old.Children);
            foreach (Transform child in Children)
            {
                child._parent = this;
            }
            localPosition = old.localPosition;
            _localRotation = old._localRotation;
            _localScale = old._localScale;
        }
    }
}
