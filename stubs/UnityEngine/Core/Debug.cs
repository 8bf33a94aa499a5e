// Stand-in for Unity's Debug (UnityEngine): one line per log to standard output ("Warning: "/"Error: " prefixes).
using System;
using System.Globalization;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object s_lock = new object();

        /// <summary>
        /// Always true in this stub, unlike Unity, where it is false in release players and true
        /// only in the Editor and development builds.
        /// </summary>
        public static bool isDebugBuild
        {
            get { return true; }
        }

        internal static void Write(string _prefix, string _message)
        {
            lock (s_lock)
            {
                Console.Out.WriteLine(_prefix + _message);
                Console.Out.Flush();
            }
        }

        private static string Text(object _message)
        {
            if (_message == null || (_message is Object o && !Object.IsAlive(o)))
            {
                return "Null";
            }
            return Convert.ToString(_message, CultureInfo.InvariantCulture);
        }

        public static void Log(object _message)
        {
            Write("", Text(_message));
        }

        /// <summary>
        /// The context object is ignored here, while Unity links the console entry to it.
        /// </summary>
        public static void Log(object _message, Object _context)
        {
            Write("", Text(_message));
        }

        public static void LogWarning(object _message)
        {
            Write("Warning: ", Text(_message));
        }

        public static void LogWarning(object _message, Object _context)
        {
            Write("Warning: ", Text(_message));
        }

        public static void LogError(object _message)
        {
            Write("Error: ", Text(_message));
        }

        public static void LogError(object _message, Object _context)
        {
            Write("Error: ", Text(_message));
        }

        public static void LogException(Exception _exception)
        {
            Messages.LogException(_exception);
        }

        public static void LogException(Exception _exception, Object _context)
        {
            Messages.LogException(_exception);
        }

        /// <summary>
        /// The DrawLine and DrawRay overloads draw nothing here, unlike Unity, which draws in the
        /// Scene view.
        /// </summary>
        public static void DrawLine(Vector3 _start, Vector3 _end)
        {
        }

        public static void DrawLine(Vector3 _start, Vector3 _end, Color _color, float _duration = 0f, bool _depthTest = true)
        {
        }

        public static void DrawRay(Vector3 _start, Vector3 _dir)
        {
        }

        public static void DrawRay(Vector3 _start, Vector3 _dir, Color _color, float _duration = 0f, bool _depthTest = true)
        {
        }
    }

    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string _message) : base(_message)
        {
        }
    }
}
