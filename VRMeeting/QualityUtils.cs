/*
 * Casts the app's VisualQuality values straight to the engine's quality level indices, so the enum
 * order must match the project's list of quality levels.
 */
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Reads and sets the engine's quality level as the app's visual quality.
    /// </summary>
    public static class QualityUtils
    {
        public static VisualQuality GetCurrentVisualQuality()
        {
            return (VisualQuality)QualitySettings.GetQualityLevel();
        }

        public static void SetVisualQuality(VisualQuality quality)
        {
            // Skips the switch when that level is already active, so repeated calls neither log
            // nor apply again.
            if (QualitySettings.GetQualityLevel() != (int)quality)
            {
                Debug.Log("[QualityUtils][SetVisualQuality] " + quality);
                QualitySettings.SetQualityLevel((int)quality, true);
            }
        }
    }
}
