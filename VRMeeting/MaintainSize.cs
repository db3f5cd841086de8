/*
 * Each late update sets the object's uniform scale to its distance from the headset camera times
 * fixedSize, clamped to minSize..maxSize. For example, 2 m away with fixedSize 0.001 gives a scale
 * of 0.002.
 */
using CommonComponent;
using UnityEngine;

/// <summary>
/// Keeps an object the same size to the eye: its scale is its distance to the headset times fixedSize, kept
/// between minSize and maxSize.
/// </summary>
public class MaintainSize : MonoBehaviour
{
    public float fixedSize = 0.001f;
    public float minSize = 0f;
    public float maxSize = float.MaxValue;

    void LateUpdate()
    {
        // Leaves the last scale in place on frames where the VR system, its HMD manager or the
        // head camera object is missing.
        if (VRSystem.instance == null || VRSystem.instance.HmdManager == null || VRSystem.instance.HmdManager.CameraHeadObj == null)
        {
            return;
        }
        float distance = Vector3.Distance(transform.position, VRSystem.instance.HmdManager.CameraHeadObj.transform.position);
        transform.localScale = Vector3.one * Mathf.Clamp(distance * fixedSize, minSize, maxSize);
    }
}
