// Stand-in for Unity's Selectable (UnityEngine.UI): the interactable flag (with parent CanvasGroups), selection and transition settings.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color selectedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock block = new ColorBlock();
                block.normalColor = new Color32(255, 255, 255, 255);
                block.highlightedColor = new Color32(245, 245, 245, 255);
                block.pressedColor = new Color32(200, 200, 200, 255);
                block.selectedColor = new Color32(245, 245, 245, 255);
                block.disabledColor = new Color32(200, 200, 200, 128);
                block.colorMultiplier = 1f;
                block.fadeDuration = 0.1f;
                return block;
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition
        {
            None = 0,
            ColorTint = 1,
            SpriteSwap = 2,
            Animation = 3
        }

        [SerializeField]
        private bool m_Interactable = true;
        private Graphic m_TargetGraphic;

        /// <summary>
        /// The transition and colors are kept but never applied, so unlike Unity nothing is tinted
        /// or swapped when the state changes.
        /// </summary>
        public Transition transition = Transition.ColorTint;
        public ColorBlock colors = ColorBlock.defaultColorBlock;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_TargetGraphic == null)
            {
                m_TargetGraphic = GetComponent<Graphic>();
            }
        }

        // Interactable, and every CanvasGroup above it (up to one that ignores its parents) allows interaction.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            Transform current = transform;
            while (current != null)
            {
                // Unity caches this result when canvas groups change, but here the parents are
                // walked on every call. The walk stops at the first enabled group on an object
                // that ignores its parents, even when a later group on that same object blocks
                // interaction, a case Unity treats as blocked.
                foreach (CanvasGroup group in current.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                    if (group.enabled && group.ignoreParentGroups)
                    {
                        return true;
                    }
                }
                current = current.parent;
            }
            return true;
        }

        public virtual void Select()
        {
            EventSystem system = EventSystem.current;
            if (system == null)
            {
                return;
            }
            system.SetSelectedGameObject(gameObject);
        }

        // A left press on an interactable selectable selects it.
        public virtual void OnPointerDown(PointerEventData _eventData)
        {
            if (_eventData.button == PointerEventData.InputButton.Left && IsInteractable())
            {
                Select();
            }
        }

        public virtual void OnSelect(BaseEventData _eventData) { }

        public virtual void OnDeselect(BaseEventData _eventData) { }
    }
}
