/*
 * Keeps one CameraRigTracker on this menu, created when first needed, and lets callers switch it
 * on or off and set the world position it keeps.
 */
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The "need help" menu that sends the app's logs; it can stay where it was put relative to the camera rig.
    /// </summary>
    public class UploadLogMenuController : MenuController
    {
        private CameraRigTracker cameraRigTracker;

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        public void Init()
        {
            // Reuses a tracker already on the object, so repeated Init calls never add a second
            // one.
            cameraRigTracker = GetComponent<CameraRigTracker>() ? GetComponent<CameraRigTracker>() : gameObject.AddComponent<CameraRigTracker>();
        }

        public void TrackCameraRig(bool track)
        {
            // Init runs lazily here, so this works even if Init was never called.
            if (cameraRigTracker == null)
            {
                Init();
            }
            cameraRigTracker.enabled = track;
        }

        public void SetTrackCameraRigWorldPosition(Vector3 worldPosition)
        {
            if (cameraRigTracker == null)
            {
                Init();
            }
            cameraRigTracker.SetWorldPosition(worldPosition);
        }
    }
}
