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
            if (mode == FitMode.Unconstrained || !TryGetLayoutSize(_axis, out size))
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

        // The layout group's preferred size; nothing to fit to gives false.
        private bool TryGetLayoutSize(int _axis, out float _size)
        {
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
