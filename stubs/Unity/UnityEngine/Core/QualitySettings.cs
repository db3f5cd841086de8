// Stand-in for UnityEngine.QualitySettings (Unity engine): render quality values, kept and not used (no renderer).
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
