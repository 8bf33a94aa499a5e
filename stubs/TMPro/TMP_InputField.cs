// Stand-in for Unity's TMP_InputField (TMPro): the typed text, shown in its text component.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : InputFieldBase
    {
        private TMP_Text m_TextComponent;

        public TMP_Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; UpdateLabel(); }
        }

        protected override void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                m_TextComponent.text = m_Text;
            }
        }
    }
}
