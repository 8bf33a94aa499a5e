// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): the current event system and the selected object; no UI raycasting.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        private static EventSystem s_Current;

        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;


        // The last enabled event system, as in Unity.
        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                {
                    s_Systems.RemoveAll(s => s == null);
                    s_Current = s_Systems.Count > 0 ? s_Systems[s_Systems.Count - 1] : null;
                }
                return s_Current;
            }
            set
            {
                s_Current = value;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public bool alreadySelecting
        {
            get { return m_SelectionGuard; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Systems.Remove(this);
            s_Systems.Add(this);
            s_Current = this;
        }

        protected override void OnDisable()
        {
            s_Systems.Remove(this);
            if (s_Current == this)
            {
                s_Current = null;
            }
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject _selected)
        {
            SetSelectedGameObject(_selected, new BaseEventData(this));
        }

        // Deselects the old object and selects the new one, sending IDeselectHandler / ISelectHandler.
        public void SetSelectedGameObject(GameObject _selected, BaseEventData _pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + _selected + " while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (_selected != m_CurrentSelected)
            {
                ExecuteEvents.Execute(m_CurrentSelected, _pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = _selected;
                ExecuteEvents.Execute(m_CurrentSelected, _pointer, ExecuteEvents.selectHandler);
            }
            m_SelectionGuard = false;
        }

        // Nothing is drawn, so no pointer is ever over a UI object.
        public bool IsPointerOverGameObject()
        {
            return false;
        }

        // Nothing is drawn, so a UI raycast hits nothing.
        public void RaycastAll(PointerEventData _eventData, List<RaycastResult> _raycastResults)
        {
            _raycastResults.Clear();
        }
    }
}
