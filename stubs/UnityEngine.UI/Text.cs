// Stand-in for Unity's UI Text (UnityEngine.UI): the string, font and text settings kept as set; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_Text = string.Empty;
        [SerializeField]
        private Font m_Font;

        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;

        public Text()
        {
            m_Color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        }

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }
    }
}
