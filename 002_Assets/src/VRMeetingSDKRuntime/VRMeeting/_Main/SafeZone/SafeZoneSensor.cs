using UnityEngine;

namespace VRMeeting.SafeZone
{
    /// <summary>
    /// On the local avatar: tells whether another user's avatar is inside the local user's safe zone (the radius the
    /// safe zone device set), measured on the floor between the avatar roots.
    /// </summary>
    public class SafeZoneSensor : MonoBehaviour
    {
        public bool IsOtherAvatarInside { get; private set; }

        private void Update()
        {
            IsOtherAvatarInside = false;
            if (!SafeZoneDevice.SelfEnableSafeZone || VRMeetingAvatarManager.instance == null) {
                return;
            }
            Vector3 self = transform.position;
            foreach (VRMeetingAvatar other in VRMeetingAvatarManager.instance.OtherPlayersAvatars.Values) {
                if (other.avatarObj == null) {
                    continue;
                }
                Vector3 offset = other.avatarObj.transform.position - self;
                offset.y = 0f;
                if (offset.magnitude < SafeZoneDevice.SelfSafeZoneRadius) {
                    IsOtherAvatarInside = true;
                    return;
                }
            }
        }
    }
}
