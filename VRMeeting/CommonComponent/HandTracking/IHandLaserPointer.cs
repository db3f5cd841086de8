using UnityEngine;

namespace CommonComponent.HandTracking
{
    /// <summary>
    /// The laser pointer of a tracked hand, on the hand's ray object (its "LaserPointer" child draws the ray).
    /// </summary>
    public abstract class IHandLaserPointer : MonoBehaviour
    {
    }
}
