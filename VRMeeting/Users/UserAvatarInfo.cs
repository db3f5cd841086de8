/*
 * Holds one user's avatar settings: a preset index, cloth color, key and id, eye-tracking and
 * lip-sync types, and two LanneVo model data sets. One set is the customized avatar and the other
 * is the avatar currently in use. The customized set and the snapshot each carry their own
 * AvatarDataStatus, so loaders can tell a pending request from data that does not exist. The Set
 * methods edit single fields of the stored model data in place, converting Unity colors to hex
 * strings first.
 */
using UnityEngine;
using AvatarData = LanneVo.AvatarData;
using LanneVo;

namespace VRMeeting.Users
{
    public sealed class UserAvatarInfo
    {
        /// <summary>
        /// Unknown is the first member and therefore the default value. A new instance reports
        /// Unknown for both statuses until someone sets them.
        /// </summary>
        public enum AvatarDataStatus
        {
            Unknown,
            Requesting,
            HasData,
            NoData
        }

        private int avatarIndex;
        private Color clothColor;
        private string avatarKey;
        private string avatarId;

        private AvatarDataStatus customizedAvatarDataStatus;
        private AvatarData.LanneVoModelData customizedAvatarData;

        /// <summary>
        /// Kept separate from customizedAvatarData. The setters in each region below write only to
        /// their own field.
        /// </summary>
        private AvatarData.LanneVoModelData currentUsedAvatarData;

        private AvatarDataStatus avatarSnapshotStatus;
        private Texture2D avatarSnapshot;

        private EyeTrackingType eyeTrackingType;
        private LipSyncType lipSyncType;

        public int AvatarIndex
        {
            get => avatarIndex;
            set => avatarIndex = value;
        }

        public Color ClothColor
        {
            get => clothColor;
            set => clothColor = value;
        }

        public string AvatarKey
        {
            get => avatarKey;
            set => avatarKey = value;
        }

        public string AvatarId
        {
            get => avatarId;
            set => avatarId = value;
        }

        public AvatarDataStatus CustomizedAvatarDataStatus
        {
            get => customizedAvatarDataStatus;
            set => customizedAvatarDataStatus = value;
        }

        public AvatarData.LanneVoModelData CustomizedAvatarData
        {
            get => customizedAvatarData;
            set => customizedAvatarData = value;
        }

        public AvatarData.LanneVoModelData CurrentUsedAvatarData
        {
            get => currentUsedAvatarData;
            set => currentUsedAvatarData = value;
        }

        public AvatarDataStatus AvatarSnapshotStatus
        {
            get => avatarSnapshotStatus;
            set => avatarSnapshotStatus = value;
        }

        public Texture2D AvatarSnapshot
        {
            get => avatarSnapshot;
            set => avatarSnapshot = value;
        }

        public EyeTrackingType EyeTrackingType
        {
            get => eyeTrackingType;
            set => eyeTrackingType = value;
        }

        public LipSyncType LipSyncType
        {
            get => lipSyncType;
            set => lipSyncType = value;
        }

        /// <summary>
        /// Leaves every field at its default: index 0, a zero Color, null key and id, and both
        /// statuses Unknown.
        /// </summary>
        public UserAvatarInfo()
        {

        }

        /// <summary>
        /// Model data, snapshot and both statuses are not set here, so they start at their
        /// defaults.
        /// </summary>
        public UserAvatarInfo(int avatarIndex, Color clothColor, string avatarKey, string avatarId, EyeTrackingType eyeTrackingType, LipSyncType lipSyncType)
        {
            this.avatarIndex = avatarIndex;
            this.clothColor = clothColor;
            this.avatarKey = avatarKey;
            this.avatarId = avatarId;
            this.eyeTrackingType = eyeTrackingType;
            this.lipSyncType = lipSyncType;
        }

        #region Current Used Avatar

        public void SetCurrentUsedUpperBodyStyle(string newUpperBodyStyle)
        {
            currentUsedAvatarData.upperBodyStyle = newUpperBodyStyle;
        }

        public void SetCurrentUsedLowerBodyStyle(string newLowerBodyStyle)
        {
            currentUsedAvatarData.lowerBodyStyle = newLowerBodyStyle;
        }

        public void SetCurrentUsedUpperBodyColor(Color upperBodyColor)
        {
            // ToHtmlStringRGB drops alpha and gives six hex digits with no leading hash; for
            // example, Color(1, 0, 0) becomes "FF0000".
            currentUsedAvatarData.upperBodyColor = ColorUtility.ToHtmlStringRGB(upperBodyColor);
        }

        public void SetCurrentUsedUpperBodyPatternStyle(string upperBodyPatternStyle)
        {
            currentUsedAvatarData.upperBodyPatternStyle = upperBodyPatternStyle;
        }

        public void SetCurrentUsedFatRate(float val)
        {
            // Fat and muscle rates are stored as given, with no clamping.
            currentUsedAvatarData.bodyTypeFatRate = val;
        }

        public void SetCurrentUsedMuscleRate(float val)
        {
            currentUsedAvatarData.bodyTypeMuscleRate = val;
        }

        public void SetCurrentUsedFeetStyle(string feetStyle)
        {
            currentUsedAvatarData.feetStyle = feetStyle;
        }

        #endregion

        #region Customized Avatar

        public void SetCustomizedUpperBodyStyle(string newUpperBodyStyle)
        {
            customizedAvatarData.upperBodyStyle = newUpperBodyStyle;
        }

        public void SetCustomizedLowerBodyStyle(string newLowerBodyStyle)
        {
            customizedAvatarData.lowerBodyStyle = newLowerBodyStyle;
        }

        /// <summary>
        /// This overload stores the text as given, with no format check, while the Color overload
        /// below converts first; both fill the same field.
        /// </summary>
        public void SetCustomizedUpperBodyColor(string upperBodyColor)
        {
            customizedAvatarData.upperBodyColor = upperBodyColor;
        }

        public void SetCustomizedUpperBodyColor(Color upperBodyColor)
        {
            customizedAvatarData.upperBodyColor = ColorUtility.ToHtmlStringRGB(upperBodyColor);
        }

        public void SetCustomizedUpperBodyPatternStyle(string upperBodyPatternStyle)
        {
            customizedAvatarData.upperBodyPatternStyle = upperBodyPatternStyle;
        }

        #endregion
    }
}
