// Stand-in for Unity's ExecuteEvents (UnityEngine.EventSystems): sends a UI event to the active handlers on one GameObject.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<ISelectHandler> selectHandler = (h, d) => h.OnSelect(d);
        public static EventFunction<IDeselectHandler> deselectHandler = (h, d) => h.OnDeselect(d);

        // Calls the functor on every active and enabled component of the target that implements T; true when one was found.
        public static bool Execute<T>(GameObject _target, BaseEventData _eventData, EventFunction<T> _functor) where T : IEventSystemHandler
        {
            if (_target == null || !_target.activeInHierarchy)
            {
                return false;
            }
            List<T> handlers = new List<T>();
            foreach (Component component in _target.GetComponents<Component>())
            {
                Behaviour behaviour = component as Behaviour;
                if (component is T && (behaviour == null || behaviour.isActiveAndEnabled))
                {
                    handlers.Add((T)(object)component);
                }
            }
            foreach (T handler in handlers)
            {
                _functor(handler, _eventData);
            }
            return handlers.Count > 0;
        }
    }
}
