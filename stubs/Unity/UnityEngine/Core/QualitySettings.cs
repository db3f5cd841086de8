// Stand-in for UnityEngine.QualitySettings (Unity engine): render quality values, kept and not used (no renderer).
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int level;

        public static int vSyncCount { get; set; } = 1;

        public static int GetQualityLevel() => level;

        /// <summary>
        /// applyExpensiveChanges is ignored here, unlike in Unity.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
    }
}
