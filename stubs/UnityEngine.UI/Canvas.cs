// Stand-in for Unity's Canvas, CanvasGroup, CanvasRenderer and RenderMode (UnityEngine): the UI root and its settings as plain values.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        private Camera m_WorldCamera;

        public RenderMode renderMode;
        public float planeDistance = 100f;
        public int sortingOrder;
        public bool overrideSorting;
        public float scaleFactor = 1f;

        public Camera worldCamera
        {
            get { return m_WorldCamera; }
            set { m_WorldCamera = value; }
        }
    }

    /// <summary>
    /// The values are only stored: nothing in this class applies the alpha or the flags to
    /// children, as Unity's canvas system does.
    /// </summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public class CanvasRenderer : Component
    {
        [SerializeField]
        private Color m_Color = Color.white;

        public void SetColor(Color _color)
        {
            m_Color = _color;
        }

        public Color GetColor()
        {
            return m_Color;
        }

        public void SetAlpha(float _alpha)
        {
            m_Color.a = _alpha;
        }

        public float GetAlpha()
        {
            return m_Color.a;
        }
    }
}
