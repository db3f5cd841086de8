/*
 * Adds an optional elbow estimator to the head-driven IK. After the base class sets the weight, a
 * copy of the machine learning prefab is created under this object, but only when elbow estimation
 * is on and a prefab is assigned. Deinitialize clears the weight first and then destroys that
 * copy.
 */
using UnityEngine;

namespace LanneVo
{
    /// <summary>VR IK whose elbows are estimated (by the machine learning prefab when one is set); can show the elbows.</summary>
    public class VRIKMachineLearningController : VRIKController
    {
        private GameObject elbowAlgorithm;

        public override void Initialize()
        {
            base.Initialize();
            if (AvatarController.EstimateElbows && AvatarController.MachineLearningAlgorithmPrefab != null)
            {
                elbowAlgorithm = Instantiate(AvatarController.MachineLearningAlgorithmPrefab, transform);
            }
        }

        /// <summary>
        /// Shows or hides the avatar controller's left and right elbow objects, skipping any that
        /// are unassigned.
        /// </summary>
        public void ToggleElbowVisualization(bool isActive)
        {
            foreach (var elbow in new[] { AvatarController.LeftElbow, AvatarController.RightElbow })
            {
                if (elbow != null)
                {
                    elbow.gameObject.SetActive(isActive);
                }
            }
        }

        public override void Deinitialize()
        {
            base.Deinitialize();
            if (elbowAlgorithm != null)
            {
                Destroy(elbowAlgorithm);
            }
        }
    }
}
