// Stand-in for Unity's Time (UnityEngine): fixed 1/30 s frames advanced by Host.Step, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        private static double s_time;
        private static double s_unscaledTime;
        private static float s_timeScale = 1f;

        public static float time
        {
            get { return (float)s_time; }
        }

        public static float deltaTime
        {
            get { return Host.FrameDuration * s_timeScale; }
        }

        public static float unscaledTime
        {
            get { return (float)s_unscaledTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return Host.FrameDuration; }
        }

        public static float realtimeSinceStartup
        {
            // Follows the simulated frames like unscaledTime, not the wall clock as in Unity.
            get { return (float)s_unscaledTime; }
        }

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance()
        {
            s_time += (1.0 / 30.0) * s_timeScale;
            s_unscaledTime += 1.0 / 30.0;
        }

        internal static void Clear()
        {
            s_time = 0;
            s_unscaledTime = 0;
            s_timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
