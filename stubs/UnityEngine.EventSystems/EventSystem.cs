// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): the current event system and the selected object; no UI raycasting.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        private static EventSystem s_Current;

        private GameObject m_CurrentSelected;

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
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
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

        // The old object is told it is deselected, the new one that it is selected.
        public void SetSelectedGameObject(GameObject _selected)
        {
            if (_selected == m_CurrentSelected)
            {
                return;
            }
            BaseEventData data = new BaseEventData(this);
            ExecuteEvents.Execute(m_CurrentSelected, data, ExecuteEvents.deselectHandler);
            m_CurrentSelected = _selected;
            ExecuteEvents.Execute(m_CurrentSelected, data, ExecuteEvents.selectHandler);
        }

        // Nothing is drawn, so a UI raycast hits nothing.
        public void RaycastAll(PointerEventData _eventData, List<RaycastResult> _raycastResults)
        {
            _raycastResults.Clear();
        }
    }
}
