// Stand-in for Unity's Slider (UnityEngine.UI): values clamped to their range; a change raises onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField]
        private float m_MinValue = 0f;
        [SerializeField]
        private float m_MaxValue = 1f;
        [SerializeField]
        private bool m_WholeNumbers;
        [SerializeField]
        protected float m_Value;

        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; Set(m_Value, true); }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; Set(m_Value, true); }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set { m_WholeNumbers = value; Set(m_Value, true); }
        }

        public virtual float value
        {
            get { return ClampValue(m_Value); }
            set { Set(value, true); }
        }

        public virtual void SetValueWithoutNotify(float _value)
        {
            Set(_value, false);
        }

        private float ClampValue(float _input)
        {
            float clamped = Mathf.Clamp(_input, m_MinValue, m_MaxValue);
            return m_WholeNumbers ? Mathf.Round(clamped) : clamped;
        }

        protected virtual void Set(float _input, bool _sendCallback)
        {
            float newValue = ClampValue(_input);
            if (m_Value == newValue)
            {
                return;
            }
            // Unity also moves its fill and handle rects here to show the new value, but this stub
            // has none to move.
            m_Value = newValue;
            if (_sendCallback && onValueChanged != null)
            {
                onValueChanged.Invoke(newValue);
            }
        }
    }
}
