/*
 * Loads the platform's camera rig prefab, instantiates it and keeps it across scene loads. It
 * records either the rig or its height adjuster child as the parent of the head and controllers.
 * Subclasses supply the prefab path and find the VR objects, which they can only do after
 * SetCameraRigSpawnerObj has run.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// Builds the platform's camera rig from its prefab (Resources) and finds the head, eye and controller
    /// objects in it.
    /// </summary>
    public abstract class ICameraRigBuilder : MonoBehaviour
    {
        private const string HeightAdjusterObjectName = "HeightAdjuster";

        /// <summary>The rig made from the prefab.</summary>
        protected GameObject cameraRigSpawnerObj;

        /// <summary>The object under which the head and controllers sit (the rig itself when it has no height adjuster).</summary>
        protected GameObject heightAdjusterObj;

        protected abstract string CameraRigPrefabPath { get; }

        public GameObject CameraRigObj
        {
            get { return cameraRigSpawnerObj; }
        }

        public GameObject HeightAdjusterObj
        {
            get { return heightAdjusterObj; }
        }

        public abstract void FindVRObjects(out GameObject mainCameraHead, out GameObject[] mainCameraEyes, out GameObject leftController, out GameObject rightController);

        protected void SetCameraRigSpawnerObj()
        {
            // The path is relative to a Resources folder, as Resources.Load requires.
            GameObject prefab = Resources.Load<GameObject>(CameraRigPrefabPath);
            // With no prefab, both fields stay as they were (null on a first call), and the
            // builder's getters return them.
            if (prefab == null)
            {
                Debug.LogError("[ICameraRigBuilder] Camera rig prefab not found: " + CameraRigPrefabPath);
                return;
            }
            cameraRigSpawnerObj = Instantiate(prefab);
            // Unity appends "(Clone)" to instantiated names; this resets the name to the prefab's.
            cameraRigSpawnerObj.name = prefab.name;
            DontDestroyOnLoad(cameraRigSpawnerObj);
            Transform adjuster = cameraRigSpawnerObj.transform.Find(HeightAdjusterObjectName);
            // Only a direct child with this exact name is found by Transform.Find; otherwise the
            // rig itself is used.
            heightAdjusterObj = adjuster != null ? adjuster.gameObject : cameraRigSpawnerObj;
        }
    }
}
