/*
 * Lazily creates one settings object on the first read of Instance and returns that same object
 * afterwards. Its three groups start with their defaults. ModelControl reads them every frame,
 * except extendPercent, which each model copies once in Start, so later changes to it skip models
 * that have already started.
 */
using VRMeeting.Gizmo3D.Setting;

namespace VRMeeting.Gizmo3D
{
    /// <summary>
    /// The tuning of the 3D model gizmo: the gizmo's bounds, the model's auto-rotate speed and size normalisation, the handles' drag factors.
    /// One set for the app.
    /// </summary>
    public class Gizmo3DParamsSettings
    {
        private static Gizmo3DParamsSettings instance;

        public static Gizmo3DParamsSettings Instance
        {
            get
            {
                if (null == instance)
                {
                    instance = new Gizmo3DParamsSettings();
                }
                return instance;
            }
        }

        public GizmoSettings gizmoSettings = new GizmoSettings();
        public ModelControlSettings modelControlSettings = new ModelControlSettings();
        public GizmoInputSettings inputSettings = new GizmoInputSettings();
    }
}
