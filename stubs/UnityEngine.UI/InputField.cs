// Stand-in for Unity's InputField (UnityEngine.UI): the typed text (shown in its text component), limits and focus; edits raise its events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum ContentType
        {
            Standard = 0,
            Autocorrected = 1,
            IntegerNumber = 2,
            DecimalNumber = 3,
            Alphanumeric = 4,
            Name = 5,
            EmailAddress = 6,
            Password = 7,
            Pin = 8,
            Custom = 9
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        // The text component showing the text; a child one is made when nothing sets it.
        [SerializeField]
        protected Text m_TextComponent;
        [SerializeField]
        protected string m_Text = string.Empty;
        [SerializeField]
        private int m_CharacterLimit;

        public ContentType contentType = ContentType.Standard;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public bool isFocused { get; private set; }

        public Text textComponent
        {
            get { return EnsureTextComponent(); }
            set { m_TextComponent = value; UpdateLabel(); }
        }

        private Text EnsureTextComponent()
        {
            if (m_TextComponent == null)
            {
                GameObject label = new GameObject("Text");
                label.transform.SetParent(transform, false);
                m_TextComponent = label.AddComponent<Text>();
                UpdateLabel();
            }
            return m_TextComponent;
        }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                SetText(m_Text, true);
            }
        }

        public void SetTextWithoutNotify(string _input)
        {
            SetText(_input, false);
        }

        private void SetText(string _value, bool _sendCallback)
        {
            string newText = _value ?? string.Empty;
            if (m_CharacterLimit > 0 && newText.Length > m_CharacterLimit)
            {
                newText = newText.Substring(0, m_CharacterLimit);
            }
            if (newText == m_Text)
            {
                return;
            }
            m_Text = newText;
            UpdateLabel();
            if (_sendCallback)
            {
                onValueChanged.Invoke(m_Text);
            }
        }

        private void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                m_TextComponent.text = contentType == ContentType.Password || contentType == ContentType.Pin ? new string('*', m_Text.Length) : m_Text;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            EnsureTextComponent();
        }

        public void ActivateInputField()
        {
            isFocused = true;
        }

        // Ending the edit of a focused field raises onEndEdit with its text.
        public void DeactivateInputField()
        {
            if (!isFocused)
            {
                return;
            }
            isFocused = false;
            onEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData _eventData)
        {
            base.OnSelect(_eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData _eventData)
        {
            DeactivateInputField();
            base.OnDeselect(_eventData);
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }
    }
}
