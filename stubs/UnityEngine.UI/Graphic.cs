// Stand-in for Unity's Graphic and MaskableGraphic (UnityEngine.UI): a UI element's colour, material and raycast flag kept as set; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        protected Color m_Color = Color.white;
        [SerializeField]
        protected Material m_Material;
        [SerializeField]
        private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        public Canvas canvas
        {
            get { return GetComponentInParent<Canvas>(); }
        }

        // Holds the cross-fade tint, as Unity's renderer does; added on first use.
        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer renderer = GetComponent<CanvasRenderer>();
                return renderer != null ? renderer : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        // The fade is not animated: the renderer's alpha takes the target value at once.
        public virtual void CrossFadeAlpha(float _alpha, float _duration, bool _ignoreTimeScale)
        {
            canvasRenderer.SetAlpha(_alpha);
        }

        public virtual void CrossFadeColor(Color _targetColor, float _duration, bool _ignoreTimeScale, bool _useAlpha)
        {
            Color current = canvasRenderer.GetColor();
            canvasRenderer.SetColor(new Color(_targetColor.r, _targetColor.g, _targetColor.b, _useAlpha ? _targetColor.a : current.a));
        }

        public virtual void SetAllDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField]
        private bool m_Maskable = true;

        public bool maskable
        {
            get { return m_Maskable; }
            set { m_Maskable = value; }
        }
    }
}
