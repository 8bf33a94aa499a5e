// Stand-in for Unity's Transform and RectTransform (UnityEngine): a real hierarchy with local/world position, rotation, scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        internal Transform()
        {
        }

        #region Local values
        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value.normalized; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }
        #endregion

        #region World values
        public Vector3 position
        {
            get { return m_parent is null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { localPosition = m_parent is null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent is null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // The scale is multiplied axis by axis, ignoring ancestors' rotation, so under a
            // rotated parent with uneven scale it differs from Unity's, which is taken from the
            // full matrix.
            get { return m_parent is null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        #endregion

        #region Space conversions
        public Vector3 TransformPoint(Vector3 _point)
        {
            Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, _point);
            return m_parent is null ? p : m_parent.TransformPoint(p);
        }

        public Vector3 TransformPoint(float _x, float _y, float _z)
        {
            return TransformPoint(new Vector3(_x, _y, _z));
        }

        public Vector3 InverseTransformPoint(Vector3 _point)
        {
            Vector3 p = m_parent is null ? _point : m_parent.InverseTransformPoint(_point);
            return DivideScale(Quaternion.Inverse(m_localRotation) * (p - m_localPosition), m_localScale);
        }

        public Vector3 InverseTransformPoint(float _x, float _y, float _z)
        {
            return InverseTransformPoint(new Vector3(_x, _y, _z));
        }

        private static Vector3 DivideScale(Vector3 _v, Vector3 _s)
        {
            return new Vector3(_s.x == 0f ? 0f : _v.x / _s.x, _s.y == 0f ? 0f : _v.y / _s.y, _s.z == 0f ? 0f : _v.z / _s.z);
        }
        #endregion

        #region Moves
        public void Rotate(Vector3 _eulers, Space _relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(_eulers);
            if (_relativeTo == Space.Self)
            {
                localRotation = m_localRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void Rotate(float _x, float _y, float _z, Space _relativeTo = Space.Self)
        {
            Rotate(new Vector3(_x, _y, _z), _relativeTo);
        }

        public void Rotate(Vector3 _axis, float _angle, Space _relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.AngleAxis(_angle, _axis);
            if (_relativeTo == Space.Self)
            {
                localRotation = m_localRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void LookAt(Transform _target)
        {
            LookAt(_target.position, Vector3.up);
        }

        public void LookAt(Transform _target, Vector3 _worldUp)
        {
            LookAt(_target.position, _worldUp);
        }

        public void LookAt(Vector3 _worldPosition)
        {
            LookAt(_worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 _worldPosition, Vector3 _worldUp)
        {
            Vector3 dir = _worldPosition - position;
            if (dir.sqrMagnitude > 1e-12f)
            {
                rotation = Quaternion.LookRotation(dir, _worldUp);
            }
        }
        #endregion

        #region Hierarchy
        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_parent is not null)
                {
                    t = t.m_parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public void SetParent(Transform _parent)
        {
            SetParent(_parent, true);
        }

        public void SetParent(Transform _parent, bool _worldPositionStays)
        {
            if (_parent == (object)m_parent)
            {
                return;
            }
            for (Transform t = _parent; t is not null; t = t.m_parent)
            {
                if (t == (object)this)
                {
                    Debug.LogError("Cannot make a transform a child of itself or of its children.");
                    return;
                }
            }
            GameObject go = m_gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;

            if (m_parent is not null)
            {
                m_parent.m_children.Remove(this);
            }
            else
            {
                Host.s_roots.Remove(go);
            }
            m_parent = _parent;
            if (_parent is not null)
            {
                _parent.m_children.Add(this);
            }
            else
            {
                Host.RegisterRoot(go);
            }

            if (_worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                localScale = _parent is null ? worldScale : DivideScale(worldScale, _parent.lossyScale);
            }

            bool nowActive = go.activeInHierarchy;
            if (!go.m_dormant && wasActive != nowActive)
            {
                if (nowActive)
                {
                    Host.ActivateTree(go);
                }
                else
                {
                    Host.DeactivateTree(go);
                }
            }
        }

        public Transform GetChild(int _index)
        {
            if (_index < 0 || _index >= m_children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return m_children[_index];
        }

        public Transform Find(string _path)
        {
            if (_path == null)
            {
                return null;
            }
            Transform current = this;
            foreach (string part in _path.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in current.m_children)
                {
                    if (child.m_gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public int GetSiblingIndex()
        {
            if (m_parent is not null)
            {
                return m_parent.m_children.IndexOf(this);
            }
            return Math.Max(0, Host.s_roots.IndexOf(m_gameObject));
        }

        public void SetSiblingIndex(int _index)
        {
            if (m_parent is not null)
            {
                List<Transform> list = m_parent.m_children;
                list.Remove(this);
                list.Insert(Math.Max(0, Math.Min(_index, list.Count)), this);
            }
            else if (Host.s_roots.Remove(m_gameObject))
            {
                Host.s_roots.Insert(Math.Max(0, Math.Min(_index, Host.s_roots.Count)), m_gameObject);
            }
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        /// <summary>
        /// Enumerates a copy of the child list, so reparenting children inside a foreach skips none
        /// here, while Unity's enumerator reads the live child list by index.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_children.ToArray().GetEnumerator();
        }

        // Swaps a GameObject's Transform for a RectTransform, keeping its place and children.
        internal static RectTransform MakeRect(GameObject _go)
        {
            Transform old = _go.m_transform;
            if (old is RectTransform existing)
            {
                return existing;
            }
            RectTransform rt = new RectTransform();
            rt.m_gameObject = _go;
            rt.m_localPosition = old.m_localPosition;
            rt.m_localRotation = old.m_localRotation;
            rt.m_localScale = old.m_localScale;
            rt.m_parent = old.m_parent;
            rt.m_children = old.m_children;
            if (old.m_parent is not null)
            {
                int i = old.m_parent.m_children.IndexOf(old);
                old.m_parent.m_children[i] = rt;
            }
            foreach (Transform child in rt.m_children)
            {
                child.m_parent = rt;
            }
            _go.m_components[_go.m_components.IndexOf(old)] = rt;
            _go.m_transform = rt;
            old.m_destroyed = true;
            return rt;
        }
        #endregion
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }

        internal Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 m_sizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        // The parent's rect size, zero when the parent has no rect.
        private Vector2 ParentSize
        {
            get { return m_parent is RectTransform p ? p.rect.size : Vector2.zero; }
        }

        private Vector2 ParentMin
        {
            get { return m_parent is RectTransform p ? p.rect.min : Vector2.zero; }
        }

        // The point of the parent's rect the anchored position is measured from.
        private Vector2 AnchorReference
        {
            get
            {
                Vector2 size = ParentSize;
                Vector2 min = ParentMin + Vector2.Scale(size, m_anchorMin);
                Vector2 max = ParentMin + Vector2.Scale(size, m_anchorMax);
                return min + Vector2.Scale(max - min, m_pivot);
            }
        }

        public Vector2 anchoredPosition
        {
            // Computed from the stored local position each time, so when the parent's rect changes
            // this value shifts while localPosition stays put; Unity keeps the anchored position
            // and moves the local position instead.
            get
            {
                Vector2 r = AnchorReference;
                return new Vector2(m_localPosition.x - r.x, m_localPosition.y - r.y);
            }
            set
            {
                Vector2 r = AnchorReference;
                localPosition = new Vector3(value.x + r.x, value.y + r.y, m_localPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector3(a.x, a.y, m_localPosition.z);
            }
            set
            {
                anchoredPosition = new Vector2(value.x, value.y);
                m_localPosition.z = value.z;
            }
        }

        public Vector2 anchorMin
        {
            get { return m_anchorMin; }
            set { Vector2 a = anchoredPosition; m_anchorMin = value; anchoredPosition = a; }
        }

        public Vector2 anchorMax
        {
            get { return m_anchorMax; }
            set { Vector2 a = anchoredPosition; m_anchorMax = value; anchoredPosition = a; }
        }

        public Vector2 pivot
        {
            get { return m_pivot; }
            set { Vector2 a = anchoredPosition; m_pivot = value; anchoredPosition = a; }
        }

        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set { m_sizeDelta = value; }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - m_pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, m_pivot);
            }
        }

        public Rect rect
        {
            get
            {
                // With no RectTransform parent the size is just sizeDelta; nothing in this getter
                // sizes a root rect to the screen as a Unity Canvas would.
                Vector2 size = Vector2.Scale(ParentSize, m_anchorMax - m_anchorMin) + m_sizeDelta;
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis _axis, float _size)
        {
            Vector2 parentSize = ParentSize;
            int i = (int)_axis;
            Vector2 s = m_sizeDelta;
            float anchorSpan = i == 0 ? parentSize.x * (m_anchorMax.x - m_anchorMin.x) : parentSize.y * (m_anchorMax.y - m_anchorMin.y);
            if (i == 0)
            {
                s.x = _size - anchorSpan;
            }
            else
            {
                s.y = _size - anchorSpan;
            }
            m_sizeDelta = s;
        }
    }
}
