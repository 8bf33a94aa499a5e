// Stand-in for the touch kit's EasyTouch (HedgehogTeam.EasyTouch): its static gesture events, plus a device part (Tap, Swipe, LongTap) that raises them.
using System;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public static class EasyTouch
    {
        public delegate void GestureHandler(Gesture _gesture);

        #region Events

        public static event GestureHandler On_TouchStart;
        public static event GestureHandler On_TouchDown;
        public static event GestureHandler On_TouchUp;
        public static event GestureHandler On_SimpleTap;
        public static event GestureHandler On_SwipeStart;
        public static event GestureHandler On_Swipe;
        public static event GestureHandler On_SwipeEnd;
        public static event GestureHandler On_LongTapStart;
        public static event GestureHandler On_LongTap;
        public static event GestureHandler On_LongTapEnd;
        public static event GestureHandler On_Pinch;
        public static event GestureHandler On_PinchEnd;

        #endregion

        #region Settings

        // The device part below gives whole swipes: there is no tolerance to apply.
        public static void SetSwipeTolerance(float _tolerance)
        {
        }

        // For Host.Reset: no listeners.
        internal static void Clear()
        {
            On_TouchStart = On_TouchDown = On_TouchUp = On_SimpleTap = null;
            On_SwipeStart = On_Swipe = On_SwipeEnd = null;
            On_LongTapStart = On_LongTap = On_LongTapEnd = null;
            On_Pinch = On_PinchEnd = null;
        }

        #endregion

        #region Device part (stand-in API)

        // One finger touches _position and lifts at once: start, down, up, simple tap.
        public static void Tap(Vector2 _position)
        {
            Gesture gesture = NewGesture(_position);
            Raise(On_TouchStart, gesture);
            Raise(On_TouchDown, gesture);
            Raise(On_TouchUp, gesture);
            Raise(On_SimpleTap, gesture);
        }

        // One finger slides from _from to _to: start, swipe start, swipe, swipe end, up.
        public static void Swipe(Vector2 _from, Vector2 _to)
        {
            Gesture gesture = NewGesture(_from);
            Raise(On_TouchStart, gesture);
            Raise(On_SwipeStart, gesture);

            gesture.position = _to;
            Input.mousePosition = _to;
            gesture.deltaPosition = _to - _from;
            gesture.swipeVector = _to - _from;
            gesture.swipe = DirectionOf(gesture.swipeVector);
            Raise(On_Swipe, gesture);
            Raise(On_SwipeEnd, gesture);
            Raise(On_TouchUp, gesture);
        }

        // One finger holds _position for _seconds of frames (Host.Step): start, long tap start,
        // then down and long tap each frame, long tap end, up.
        public static void LongTap(Vector2 _position, float _seconds)
        {
            Gesture gesture = NewGesture(_position);
            Raise(On_TouchStart, gesture);
            Raise(On_LongTapStart, gesture);

            int frames = Mathf.Max(1, Mathf.CeilToInt(_seconds * 30f - 0.001f));
            for (int i = 0; i < frames; i++)
            {
                Host.Step();
                gesture.actionTime += Time.unscaledDeltaTime;
                Raise(On_TouchDown, gesture);
                Raise(On_LongTap, gesture);
            }

            Raise(On_LongTapEnd, gesture);
            Raise(On_TouchUp, gesture);
        }

        #endregion

        #region Sub methods

        // The pointer follows the finger, as on a touch device.
        private static Gesture NewGesture(Vector2 _position)
        {
            Input.mousePosition = _position;
            Gesture gesture = new Gesture();
            gesture.touchCount = 1;
            gesture.position = _position;
            gesture.startPosition = _position;
            return gesture;
        }

        private static SwipeDirection DirectionOf(Vector2 _vector)
        {
            if (_vector == Vector2.zero)
            {
                return SwipeDirection.None;
            }
            if (Mathf.Abs(_vector.x) >= Mathf.Abs(_vector.y))
            {
                return _vector.x > 0 ? SwipeDirection.Right : SwipeDirection.Left;
            }
            return _vector.y > 0 ? SwipeDirection.Up : SwipeDirection.Down;
        }

        // Each listener is called on its own: one that throws is logged and the others still run.
        private static void Raise(GestureHandler _event, Gesture _gesture)
        {
            if (_event == null)
            {
                return;
            }
            foreach (Delegate handler in _event.GetInvocationList())
            {
                try
                {
                    ((GestureHandler)handler)(_gesture);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + FirstStackLine(e));
                }
            }
        }

        private static string FirstStackLine(Exception _e)
        {
            string stack = _e.StackTrace ?? "";
            int end = stack.IndexOf('\n');
            return (end < 0 ? stack : stack.Substring(0, end)).Trim();
        }

        #endregion
    }
}
