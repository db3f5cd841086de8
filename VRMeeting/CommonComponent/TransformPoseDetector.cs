/*
 * Compares this object's position with a point at the user's mouth, which is derived from the head
 * camera on each call.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// On a controller: tells the pose the user holds it in. "MicPose" is the controller held up at the mouth like
    /// a microphone (the teleport and placing pointers hide then); "" is no known pose.
    /// </summary>
    public class TransformPoseDetector : MonoBehaviour
    {
        private const string MicPose = "MicPose";

        // The mouth: below and in front of the head.
        [SerializeField]
        private Vector3 mouthOffset = new Vector3(0f, -0.1f, 0.08f);
        [SerializeField]
        private float micPoseDistance = 0.12f;

        public string GetCurrentPose()
        {
            if (VRSystem.instance == null || VRSystem.instance.HmdManager.CameraHeadObj == null)
            {
                return "";
            }
            Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
            // The offset is in head space, so it turns with the head: 10 cm down and 8 cm forward
            // of it at unit scale.
            Vector3 mouth = head.TransformPoint(mouthOffset);
            // The test is inclusive: 12 cm or closer gives MicPose, and 20 cm gives an empty
            // string.
            return Vector3.Distance(transform.position, mouth) <= micPoseDistance ? MicPose : "";
        }
    }
}
