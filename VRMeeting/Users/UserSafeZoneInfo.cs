/*
 * Stores whether a safe zone is on and its radius; the parameterless constructor leaves both at
 * their defaults, false and zero, until they are set.
 */
using UnityEngine;

namespace VRMeeting.Users
{
    public sealed class UserSafeZoneInfo
    {
        private bool isSafeZoneEnabled;
        private float safeZoneRadius;

        public bool IsSafeZoneEnabled
        {
            get => isSafeZoneEnabled;
            set => isSafeZoneEnabled = value;
        }

        public float SafeZoneRadius
        {
            get => safeZoneRadius;
            set => safeZoneRadius = value;
        }

        public UserSafeZoneInfo()
        {

        }
    }
}
