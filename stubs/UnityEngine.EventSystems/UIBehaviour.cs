// Stand-in for Unity's UIBehaviour (UnityEngine.EventSystems): base of the UI components, with the life-cycle messages as protected virtuals.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }

        public bool IsDestroyed()
        {
            return this == null;
        }

        protected virtual void OnRectTransformDimensionsChange() { }

        // Sent by the stand-in layout (ContentSizeFitter) when it resizes this object's rect.
        internal void SendRectTransformDimensionsChange()
        {
            OnRectTransformDimensionsChange();
        }
    }
}
