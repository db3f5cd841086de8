/*
 * Public fields of a [Serializable] class, so Unity's serializer writes all four by their field
 * names; renaming a field changes the serialized data.
 */
using UnityEngine;

namespace VRMeeting.Annotation.NetworkView
{
    /// <summary>
    /// Grab state of an annotation, sent to the other players: whether it is out, which hand holds it and where it
    /// started (local to the hand).
    /// </summary>
    [System.Serializable]
    public class AnnotationNetworkViewStatus
    {
        public bool IsSpawned;
        public CommonComponent.Hand AssgignedHand;
        public Vector3 InitPosition;
        public Quaternion InitRotation;
    }
}
