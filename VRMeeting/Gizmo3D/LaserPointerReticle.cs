/*
 * Marker component on the reticle that holds the hand it belongs to; the hand is assigned at
 * runtime and not serialised.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Gizmo3D
{
    /// <summary>
    /// The reticle drawn where a hand's laser pointer hits a model.
    /// </summary>
    public class LaserPointerReticle : MonoBehaviour
    {
        [System.NonSerialized]
        public Hand hand;
    }
}
