// Stand-in for Unity's ContentSizeFitter (UnityEngine.UI): sizes its rect to the preferred size of the layout on the same object, and tells the object's UI components when that size changes.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained = 0,
            MinSize = 1,
            PreferredSize = 2
        }

        public FitMode horizontalFit = FitMode.Unconstrained;
        public FitMode verticalFit = FitMode.Unconstrained;

        // Set when (re)enabled: the next layout pass reports the dimensions even if they are unchanged.
        private bool m_Dirty;

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_Dirty = true;
        }

        public virtual void SetLayoutHorizontal()
        {
            Fit(0);
        }

        public virtual void SetLayoutVertical()
        {
            Fit(1);
        }

        // The end-of-frame layout pass.
        protected virtual void LateUpdate()
        {
            bool changed = Fit(0) | Fit(1);
            if (m_Dirty && !changed)
            {
                NotifyDimensionsChange();
            }
            m_Dirty = false;
        }

        // Resizes along one axis; true (and the object's UI components told) when the size changed.
        private bool Fit(int _axis)
        {
            FitMode mode = _axis == 0 ? horizontalFit : verticalFit;
            float size;
            if (mode == FitMode.Unconstrained || !TryGetLayoutSize(_axis, mode, out size))
            {
                return false;
            }
            RectTransform rect = rectTransform;
            float current = _axis == 0 ? rect.rect.width : rect.rect.height;
            if (Mathf.Approximately(current, size))
            {
                return false;
            }
            rect.SetSizeWithCurrentAnchors(_axis == 0 ? RectTransform.Axis.Horizontal : RectTransform.Axis.Vertical, size);
            NotifyDimensionsChange();
            return true;
        }

        // A LayoutElement's explicit size wins over a layout group's; nothing to fit to gives false.
        private bool TryGetLayoutSize(int _axis, FitMode _mode, out float _size)
        {
            LayoutElement element = GetComponent<LayoutElement>();
            if (element != null && element.enabled)
            {
                float explicitSize = _mode == FitMode.MinSize ? (_axis == 0 ? element.minWidth : element.minHeight) : (_axis == 0 ? element.preferredWidth : element.preferredHeight);
                if (explicitSize >= 0f)
                {
                    _size = explicitSize;
                    return true;
                }
            }
            LayoutGroup group = GetComponent<LayoutGroup>();
            if (group != null && group.enabled)
            {
                _size = group.GetPreferredSize(_axis);
                return true;
            }
            _size = 0f;
            return false;
        }

        private void NotifyDimensionsChange()
        {
            foreach (UIBehaviour behaviour in GetComponents<UIBehaviour>())
            {
                behaviour.SendRectTransformDimensionsChange();
            }
        }
    }
}
