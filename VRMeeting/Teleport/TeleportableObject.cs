/*
 * A Unity component holding one TeleportingTag, editable in the Inspector and readable or
 * replaceable through CurrentTeleportingTag.
 */
using UnityEngine;

namespace VRMeeting.Teleport
{
    public class TeleportableObject:MonoBehaviour
    {
        [SerializeField] private TeleportingTag currentTeleportingTag;

        public TeleportingTag CurrentTeleportingTag
        {
            get => currentTeleportingTag;
            set => currentTeleportingTag = value;
        }
    }
}
