/*
 * Serializable default values for sizing and showing the gizmo box. Nothing here reads them, so
 * changing a default only matters where the gizmo code uses it.
 */
namespace VRMeeting.Gizmo3D.Setting
{
    /// <summary>
    /// How the gizmo box round a model is sized and shown.
    /// </summary>
    [System.Serializable]
    public class GizmoSettings
    {
        // The gizmo box is the model's bounds grown by this part of their size.
        public float extendPercent = 1.1f;
        public float boundsExtendSize = 0.05f;
        public float boundsExtendScaleFactor = 0.1f;
        /// <summary>
        /// Together with maximumBoundsSize, this gives the range the gizmo box size is kept within.
        /// </summary>
        public float minimumBoundsSize = 0.1f;
        public float maximumBoundsSize = 10f;
        // 0: the min/max bounds do not grow with the distance to the headset.
        public float minMaxScaleFactor = 0f;
        public float boundsScaleFactorForHMDCheck = 1f;
        public bool isAlwaysVisible = false;
        public bool isCenterToObject = true;
    }
}
