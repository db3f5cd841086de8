// Stand-in for UnityEngine.QualitySettings (Unity engine): render quality values, kept and not used (no renderer).
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;

        public static int antiAliasing { get; set; }

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index) => level = index;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;

        private static int level;
    }
}
