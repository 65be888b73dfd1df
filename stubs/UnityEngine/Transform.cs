// Stand-in for UnityEngine.Transform and RectTransform (Unity engine absent): hierarchy and parent-aware positions.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set => _localRotation = value;
        }

        public Vector3 localScale
        {
            get => _localScale;
            set => _localScale = value;
        }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// Multiplies the local scales component by component and ignores rotation. Unity's
        /// lossyScale also accounts for rotated parents, so the two differ under rotated,
        /// non-uniformly scaled parents.
        /// </summary>
        internal Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        internal Transform root
        {
            get
            {
                Transform t = this;
                while (t._parent != null)
                    t = t._parent;
                return t;
            }
        }

        public int childCount => _children.Count;

        public Transform GetChild(int index) => _children[index];

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = _localPosition + _localRotation * Vector3.Scale(_localScale, point);
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = _parent == null ? point : _parent.InverseTransformPoint(point);
            Vector3 v = Quaternion.Inverse(_localRotation) * (local - _localPosition);
            return new Vector3(Divide(v.x, _localScale.x), Divide(v.y, _localScale.y), Divide(v.z, _localScale.z));
        }

        private static float Divide(float a, float b) => b == 0f ? 0f : a / b;

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current._children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                    return null;
                current = next;
            }
            return current;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (newParent == _parent)
                return;
            for (Transform t = newParent; t != null; t = t._parent)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot set the parent of a Transform to itself or one of its children.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            int sceneHandle = root.gameObject._sceneHandle;
            _parent?._children.Remove(this);
            _parent = newParent;
            newParent?._children.Add(this);
            if (newParent == null)
                gameObject._sceneHandle = sceneHandle;
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                _localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            Engine.Refresh(gameObject);
        }

        internal virtual void CopyFrom(Transform other)
        {
            _localPosition = other._localPosition;
            _localRotation = other._localRotation;
            _localScale = other._localScale;
        }
    }

    public class RectTransform : Transform
    {
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin
        {
            get => _anchorMin;
            set => _anchorMin = value;
        }

        public Vector2 anchorMax
        {
            get => _anchorMax;
            set => _anchorMax = value;
        }

        public Vector2 sizeDelta
        {
            get => _sizeDelta;
            set => _sizeDelta = value;
        }

        public Vector2 pivot
        {
            get => _pivot;
            set => _pivot = value;
        }

        /// <summary>
        /// Reads and writes the x and y of localPosition directly. In Unity the anchored position
        /// is measured from the anchor reference point, so the two differ whenever the anchors do
        /// not sit at the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(_localPosition.x, _localPosition.y);
            set => _localPosition = new Vector3(value.x, value.y, _localPosition.z);
        }

        public Rect rect
        {
            get
            {
                Vector2 size = _sizeDelta;
                if (_parent is RectTransform parentRect)
                    size += parentRect.rect.size * (_anchorMax - _anchorMin);
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform rt)
            {
                _anchorMin = rt._anchorMin;
                _anchorMax = rt._anchorMax;
                _sizeDelta = rt._sizeDelta;
                _pivot = rt._pivot;
            }
        }
    }
}
