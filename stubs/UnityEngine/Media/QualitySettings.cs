// Stand-in for Unity's QualitySettings (UnityEngine): the project's quality levels and the current one, kept.
namespace UnityEngine
{
    public static class QualitySettings
    {
        // The game's own level names, as its project settings hold them.
        static readonly string[] s_Names = { "AND_Low", "AND_Medium", "AND_High" };
        static int s_Level = s_Names.Length - 1;

        // For Host.Reset.
        internal static void Clear() { s_Level = s_Names.Length - 1; }

        public static string[] names { get { return (string[])s_Names.Clone(); } }

        public static int GetQualityLevel() { return s_Level; }

        public static void SetQualityLevel(int _index, bool _applyExpensiveChanges = true)
        {
            if (_index >= 0 && _index < s_Names.Length)
                s_Level = _index;
        }
    }
}
