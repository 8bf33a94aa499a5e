// Stand-in for Unity's Application (UnityEngine): the data path and build facts of a desktop run.
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public static class Application
    {
        private static string s_createdPath;

        // GAME_DATA when set, else a "Game" folder in the user's local data; created on first use.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
                }
                if (path != s_createdPath || !Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                    s_createdPath = path;
                }
                return path;
            }
        }

        public static SystemLanguage systemLanguage
        {
            // This is fixed at English, while Unity reports the device's language.
            get { return SystemLanguage.English; }
        }

        public static string version
        {
            // This is fixed, while Unity returns the version set in the project's player settings.
            get { return "1.0"; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string _url)
        {
            // The URL is only logged, while Unity hands it to the system to open.
            Debug.Log("[Application] OpenURL " + _url);
        }

        public static void Quit()
        {
            // Quitting is only logged and the run goes on, where a Unity player would close.
            Debug.Log("[Application] Quit");
        }

        internal static void Clear()
        {
            targetFrameRate = -1;
        }
    }
}
