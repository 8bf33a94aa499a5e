// Stand-in for Unity's Screen (UnityEngine): a settable resolution (default 1280x720), dpi and orientation.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public static class Screen
    {
        /// <summary>
        /// The size stays 1280 by 720 until SetResolution, whatever display the code runs on, where
        /// Unity reports the real window.
        /// </summary>
        private static int s_width = 1280;
        private static int s_height = 720;
        private static ScreenOrientation s_orientation = ScreenOrientation.AutoRotation;

        public static int width
        {
            get { return s_width; }
        }

        public static int height
        {
            get { return s_height; }
        }

        // Stand-in: settable like the device's.
        public static float dpi { get; set; } = 160f;

        public static bool fullScreen { get; set; } = true;

        // The requested orientation; under auto rotation, the one the resolution shows.
        public static ScreenOrientation orientation
        {
            get
            {
                if (s_orientation == ScreenOrientation.AutoRotation)
                {
                    return s_width >= s_height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
                }
                return s_orientation;
            }
            set { s_orientation = value; }
        }

        public static void SetResolution(int _width, int _height, bool _fullscreen)
        {
            s_width = _width;
            s_height = _height;
            fullScreen = _fullscreen;
        }

        internal static void Clear()
        {
            s_width = 1280;
            s_height = 720;
            dpi = 160f;
            fullScreen = true;
            s_orientation = ScreenOrientation.AutoRotation;
        }
    }
}
