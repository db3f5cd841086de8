/*
 * Holds one meeting participant's state: profile, status, headset and tracking method,
 * relationship, avatar info, pose, body measurements and a set of session flags. It is a plain
 * mutable record. Every property reads and writes its field directly, with no checks and no change
 * events. The only side effect is a log line when IsPlaying360Video is set. Callers either pass
 * every value to the long constructor or use the two-argument one, which fills fixed defaults.
 */
using UnityEngine;
using CommonComponent;

namespace VRMeeting.Users
{
    public class User
    {
        private UserProfile profile;
        private UserStatus status;
        private VRHeadSetDevice headSetDevice;
        private UserDeviceTrackingMethod controllerTrackingMethod;
        private UserRelationship relationship;

        // Customized field
        private UserAvatarInfo avatarInfo;
        private UserSafeZoneInfo safeZoneInfo;
        private LanneVo.AvatarPoseState avatarPoseState;

        private bool isRecording;
        private float standPoseHmdHeight;
        private float sitPoseHmdHeight;
        private float armLength;
        private bool isHost;

        private bool isBRBMode;
        private ESyncPaidType userPaidType;
        /// <summary>
        /// Both constructors assign this field explicitly: the long one copies its argument and the
        /// short one sets false.
        /// </summary>
        private bool allowPermissionRequest = true;
        private bool isPlaying360Video;

        /// <summary>
        /// Kept apart from isHost. Nothing here ties the two flags together, so each one has to be
        /// set on its own.
        /// </summary>
        private bool isRoomOwner;

        public UserProfile Profile
        {
            get => profile;
            set => profile = value;
        }

        public UserStatus Status
        {
            get => status;
            set => status = value;
        }

        public VRHeadSetDevice HeadSetDevice
        {
            get => headSetDevice;
            set => headSetDevice = value;
        }

        public UserDeviceTrackingMethod ControllerTrackingMethod
        {
            get => controllerTrackingMethod;
            set => controllerTrackingMethod = value;
        }

        public UserRelationship Relationship
        {
            get => relationship;
            set => relationship = value;
        }

        public UserAvatarInfo AvatarInfo
        {
            get => avatarInfo;
            set => avatarInfo = value;
        }

        public UserSafeZoneInfo SafeZoneInfo
        {
            get => safeZoneInfo;
            set => safeZoneInfo = value;
        }

        public LanneVo.AvatarPoseState UserAvatarPoseState
        {
            get => avatarPoseState;
            set => avatarPoseState = value;
        }

        public bool IsRecording
        {
            get { return isRecording; }
            set { isRecording = value; }
        }

        public float StandPoseHmdHeight
        {
            get => standPoseHmdHeight;
            set => standPoseHmdHeight = value;
        }

        public float SitPoseHmdHeight
        {
            get => sitPoseHmdHeight;
            set => sitPoseHmdHeight = value;
        }

        public float ArmLength
        {
            get => armLength;
            set => armLength = value;
        }

        public bool IsHost
        {
            get { return isHost; }
            set { isHost = value; }
        }

        public bool IsBRBMode
        {
            get => isBRBMode;
            set => isBRBMode = value;
        }

        public ESyncPaidType UserPaidType
        {
            get => userPaidType;
            set => userPaidType = value;
        }
        public bool AllowPermissionRequest
        {
            get => allowPermissionRequest;
            set => allowPermissionRequest = value;
        }

        public bool IsPlaying360Video
        {
            get => isPlaying360Video;
            // The log fires on every assignment, even when the value does not change.
            set
            {
                isPlaying360Video = value;
                Debug.Log($"[User::isPlaying360Video] set {isPlaying360Video}");
            }
        }

        public bool IsRoomOwner
        {
            get => isRoomOwner;
            set => isRoomOwner = value;
        }

        /// <summary>
        /// Every argument is stored as given, with no validation. Relationship comes third in the
        /// parameter list even though its field is declared after the device fields, so check
        /// positions when adding arguments.
        /// </summary>
        public User(UserProfile profile,
                    UserStatus status,
                    UserRelationship relationship,
                    VRHeadSetDevice headSetDevice,
                    UserDeviceTrackingMethod controllerTrackingMethod,
                    LanneVo.AvatarPoseState avatarPoseState,
                    UserAvatarInfo avatarInfo,
                    float standPoseHmdHeight,
                    float sitPoseHmdHeight,
                    float armLength,
                    bool isRecording,
                    bool isHost,
                    bool isBRBMode,
                    ESyncPaidType userPaidType,
                    bool allowPermissionRequest,
                    bool isPlaying360Video,
                    bool isRoomOwner)
        {
            this.profile = profile;
            this.status = status;
            this.relationship = relationship;
            this.headSetDevice = headSetDevice;
            this.controllerTrackingMethod = controllerTrackingMethod;
            this.avatarPoseState = avatarPoseState;
            this.avatarInfo = avatarInfo;
            this.standPoseHmdHeight = standPoseHmdHeight;
            this.sitPoseHmdHeight = sitPoseHmdHeight;
            this.armLength = armLength;
            this.isRecording = isRecording;
            this.isHost = isHost;
            this.isBRBMode = isBRBMode;
            this.userPaidType = userPaidType;
            this.allowPermissionRequest = allowPermissionRequest;

            this.isPlaying360Video = isPlaying360Video;
            this.isRoomOwner = isRoomOwner;

            // Only isPlaying360Video is logged, so a new user can be traced against the later
            // setter logs.
            Debug.Log($"[User] new user isPlaying360Video:{this.isPlaying360Video}");
        }
        // Default values
        public User(UserProfile profile, UserAvatarInfo avatarInfo)
        {
            this.profile = profile;
            this.avatarInfo = avatarInfo;
            status = UserStatus.Available;
            relationship = UserRelationship.Unknown;
            headSetDevice = VRHeadSetDevice.NotDefined;
            controllerTrackingMethod = UserDeviceTrackingMethod.Unknown;
            avatarPoseState = LanneVo.AvatarPoseState.StandIdleState;
            standPoseHmdHeight = 0;
            sitPoseHmdHeight = 0;
            armLength = 0;
            isRecording = false;
            isHost = false;
            isBRBMode = false;
            userPaidType = ESyncPaidType.Unkown;
            allowPermissionRequest = false;
            isPlaying360Video = false;
            isRoomOwner = false;
        }
    }
}
