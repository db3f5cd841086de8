/*
 * Event carrying the departing avatar's game object and whether it is the user's own, both
 * read-only once built.
 */
using UnityEngine;

namespace VRMeeting.Events.AvatarEvents
{
    /// <summary>An avatar (the local one or another player's) is being destroyed.</summary>
    public class DestroyAvatarEvent
    {
        public readonly GameObject avatarObj;
        public readonly bool isLocal;

        public DestroyAvatarEvent(GameObject avatarObj, bool isLocal)
        {
            this.avatarObj = avatarObj;
            this.isLocal = isLocal;
        }
    }
}
