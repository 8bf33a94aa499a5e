// Stand-in for what Unity's InputField (UnityEngine.UI) and TMP_InputField (TMPro) share: the typed text, shown in the field's text component; ending an edit raises onEndEdit.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class InputFieldBase : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField]
        protected string m_Text = string.Empty;
        private bool m_Focused;

        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? string.Empty;
                UpdateLabel();
            }
        }

        // Shows the text in the field's text component, when it has one.
        protected abstract void UpdateLabel();

        public override void OnSelect(BaseEventData _eventData)
        {
            base.OnSelect(_eventData);
            m_Focused = true;
        }

        public override void OnDeselect(BaseEventData _eventData)
        {
            EndEdit();
            base.OnDeselect(_eventData);
        }

        protected override void OnDisable()
        {
            EndEdit();
            base.OnDisable();
        }

        // Ending the edit of a focused field raises onEndEdit with its text.
        private void EndEdit()
        {
            if (!m_Focused)
            {
                return;
            }
            m_Focused = false;
            onEndEdit.Invoke(m_Text);
        }
    }
}
