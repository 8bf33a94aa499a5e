// Stand-in for Unity's ScrollRect (UnityEngine.UI): scroll settings and normalized position kept as set; a change raises onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private RectTransform m_Content;
        private RectTransform m_Viewport;

        [SerializeField]
        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public bool inertia = true;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set { SetNormalizedPosition(value); }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { SetNormalizedPosition(new Vector2(value, m_NormalizedPosition.y)); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { SetNormalizedPosition(new Vector2(m_NormalizedPosition.x, value)); }
        }

        public void StopMovement()
        {
            velocity = Vector2.zero;
        }

        private void SetNormalizedPosition(Vector2 _position)
        {
            // The value is only stored and onValueChanged is raised at once, whereas Unity moves
            // the content to match and raises the event from its LateUpdate.
            if (_position == m_NormalizedPosition)
            {
                return;
            }
            m_NormalizedPosition = _position;
            onValueChanged.Invoke(_position);
        }
    }
}
