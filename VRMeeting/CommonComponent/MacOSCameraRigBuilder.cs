/*
 * Provides the macOS rig prefab path to ICameraRigBuilder and finds the head and both controllers
 * by child name under the rig's height adjuster. When no spawner object can be set, it returns
 * nulls for everything.
 */
using UnityEngine;

namespace CommonComponent
{
    public class MacOSCameraRigBuilder : ICameraRigBuilder
    {
        private readonly string MacOSCameraRigPrefabPath = "VRSystem/CameraRigs/[MacOSCameraRig]";
        private readonly string CameraHeadObjectName = "Camera (head)";
        private readonly string LeftControllerObjectName = "Controller (left)";
        private readonly string RightControllerObjectName = "Controller (right)";

        protected override string CameraRigPrefabPath
        {
            get
            {
                return MacOSCameraRigPrefabPath;
            }
        }

        public override void FindVRObjects(out GameObject mainCameraHead, out GameObject[] mainCameraEyes, out GameObject leftController, out GameObject rightController)
        {
            // SetCameraRigSpawnerObj gets one attempt when no spawner exists. The following check
            // handles a spawner that is still null.
            if (cameraRigSpawnerObj == null)
            {
                SetCameraRigSpawnerObj();
            }

            if (cameraRigSpawnerObj == null)
            {
                Debug.LogError("[MacOSCameraRigBuilder] Camera rig is null, can't get VR objects.");
                // Every out parameter must be assigned, so each is set to null here. Callers have
                // to null-check the results.
                mainCameraHead = null;
                mainCameraEyes = null;
                leftController = null;
                rightController = null;
            }
            else
            {
                // A plain-name Transform.Find looks only at the direct children of
                // heightAdjusterObj. A missing child makes .gameObject throw.
                mainCameraHead = heightAdjusterObj.transform.Find(CameraHeadObjectName).gameObject;
                // GameObject.Find searches all active scene objects rather than this rig, and
                // gives null when no active object has that name.
                mainCameraEyes = new GameObject[1] { GameObject.Find(CameraHeadObjectName) };
                leftController = heightAdjusterObj.transform.Find(LeftControllerObjectName).gameObject;
                rightController = heightAdjusterObj.transform.Find(RightControllerObjectName).gameObject;
            }
        }
    }
}
