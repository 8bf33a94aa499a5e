// Stand-in for Unity's InputField (UnityEngine.UI): the typed text, shown in a child Text made when nothing sets one.
namespace UnityEngine.UI
{
    public class InputField : InputFieldBase
    {
        [SerializeField]
        protected Text m_TextComponent;

        public Text textComponent
        {
            get { return EnsureTextComponent(); }
            set { m_TextComponent = value; UpdateLabel(); }
        }

        private Text EnsureTextComponent()
        {
            // A missing text component is made here as a child named Text, while Unity's
            // InputField creates none and textComponent stays null.
            if (m_TextComponent == null)
            {
                GameObject label = new GameObject("Text");
                label.transform.SetParent(transform, false);
                m_TextComponent = label.AddComponent<Text>();
                UpdateLabel();
            }
            return m_TextComponent;
        }

        protected override void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                m_TextComponent.text = m_Text;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            EnsureTextComponent();
        }
    }
}
