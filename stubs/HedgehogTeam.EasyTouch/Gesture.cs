// Stand-in for the touch kit's Gesture (HedgehogTeam.EasyTouch): the state of one touch as an event hands it to listeners.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public enum SwipeDirection
    {
        None,
        Left,
        Right,
        Up,
        Down
    }

    public class Gesture
    {
        public int touchCount;
        public Vector2 position;
        public Vector2 startPosition;
        public Vector2 deltaPosition;
        public Vector2 swipeVector;
        public SwipeDirection swipe;
        public float actionTime;
        public float deltaPinch;
    }
}
