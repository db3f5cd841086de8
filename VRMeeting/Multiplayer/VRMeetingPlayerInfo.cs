/*
 * Extends the base player record with avatar, tracking and session fields, and converts them to
 * and from the base type's integer-keyed customData dictionary. ToPlayerInfo writes every typed
 * field under its CustomDataType key. FromPlayerInfo copies the base fields, then reads back only
 * the keys it finds, so a record passed through ToPlayerInfo and then FromPlayerInfo comes back
 * with the same field values. Each custom field therefore needs three matching pieces: an enum
 * value, a case in FromPlayerInfo and an AddCustomData call in ToPlayerInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonComponent;
using LanneVo;
using VRMeeting.Users;

namespace VRMeeting.Multiplayer
{
    public class VRMeetingPlayerInfo : PlayerInfo
    {
        /// <summary>
        /// Integer keys for customData, 101 through 116. FromPlayerInfo matches a key by its
        /// number, not its name, so changing a value breaks reading data written with the old one.
        /// </summary>
        public enum CustomDataType
        {
            AvatarPoseState = 101,
            SitPoseHmdHeight = 102,
            AvatarClothColor = 103,
            ControllerTrackingMethod = 104,
            EyeTrackingType = 105,
            LipSyncType = 106,
            StandPoseHmdHeight = 107,
            ArmLength = 108,
            AvatarKey = 109,
            IsRecording = 110,
            IsHost = 111,
            IsBRBMode = 112,
            SyncAvatarId = 113,
            PaidType = 114,//PXB-240829-15760 區分真實付款/教育版付款/贈與
            AllowPermissionRequest = 115,
            IsPlaying360Video = 116,
        }
        
        /// <summary>
        /// The new modifier hides a base member of the same name. Code that sees this object as a
        /// PlayerInfo reads the base member, not this field.
        /// </summary>
        public new AvatarPoseState avatarPoseState;
        public float standPoseHmdHeight;
        public float sitPoseHmdHeight;
        public float armLength;
        /// <summary>
        /// The full constructor always builds three entries, R, G and B in that order.
        /// FromPlayerInfo assigns whatever array customData holds, without copying it or checking
        /// its length.
        /// </summary>
        public float[] avatarClothColor;
        public string avatarKey;
        public string syncAvatarId;
        public UserDeviceTrackingMethod controllerTrackingMethod;
        public EyeTrackingType eyeTrackingType = EyeTrackingType.None;
        public LipSyncType lipSyncType = LipSyncType.None;
        public bool isRecording;
        public bool isHost;
        public bool isBRBMode;
        public ESyncPaidType paidType;
        public bool allowPermissionRequest;
        public bool isPlaying360Video;

        /// <summary>
        /// Leaves every field at its default; eyeTrackingType and lipSyncType start as None.
        /// </summary>
        public VRMeetingPlayerInfo()
        {
        }

        /// <summary>
        /// Builds from a base record. A null playerInfo gives an object with all fields at their
        /// defaults, since FromPlayerInfo returns at once.
        /// </summary>
        public VRMeetingPlayerInfo(PlayerInfo playerInfo)
        {
            FromPlayerInfo(playerInfo);
        }

        /// <summary>
        /// Only isPlaying360Video is set beyond the base fields; the other custom fields keep their
        /// defaults.
        /// </summary>
        public VRMeetingPlayerInfo(string playerId, string playerName, int ranking, int wins, int loses,
            bool isLocal, bool  isMute, int vrPlatform, byte[] picture = null, 
            int orderingOnLeaderboard = -1, int playerNetworkId = -1, int avatarId = -1, bool isAccepted = true, bool isPlaying360Video = false, bool isRoomOwner = false) 
            : base(playerId, playerName, ranking, wins, loses, isLocal, vrPlatform, isMute, picture, orderingOnLeaderboard, playerNetworkId, avatarId, isAccepted, isRoomOwner)
        {
            this.isPlaying360Video = isPlaying360Video;
        }

        /// <summary>
        /// The data dictionary goes only to the base constructor and is not decoded here. The typed
        /// fields other than isPlaying360Video therefore stay at their defaults until
        /// FromPlayerInfo runs.
        /// </summary>
        public VRMeetingPlayerInfo(string playerId, string playerName, int ranking, int wins, int loses,
            bool isLocal, bool  isMute, int vrPlatform, Dictionary<int, object> data, byte[] picture = null,
            int orderingOnLeaderboard = -1, int playerNetworkId = -1, int avatarId = -1, bool isAccepted = true, bool isPlaying360Video = false, bool isRoomOwner = false)
            : base(playerId, playerName, ranking, wins, loses, isLocal, vrPlatform, data, isMute, picture, orderingOnLeaderboard, playerNetworkId, avatarId, isAccepted, isRoomOwner)
        {
            this.isPlaying360Video = isPlaying360Video;
        }

        /// <summary>
        /// vrDevice is passed to the base where the other constructors pass vrPlatform, ahead of
        /// isMute, unlike this constructor's own parameter order. Cloth color defaults to white (1,
        /// 1, 1) and paidType to Unkown.
        /// </summary>
        public VRMeetingPlayerInfo(string playerId, string playerName, int ranking, int wins, int loses,
            bool isLocal, bool isMute, int vrDevice, AvatarPoseState avatarPoseState,
            float standPoseHmdHeight, float sitPoseHmdHeight, float armLength, byte[] picture = null, 
            int orderingOnLeaderboard = -1, int playerNetworkId = -1, int avatarId = -1,
            float avatarClothColorR = 1f,
            float avatarClothColorG = 1f,
            float avatarClothColorB = 1f, string avatarKey = "", string syncAvatarId = "",
            UserDeviceTrackingMethod controllerTrackingMethod = UserDeviceTrackingMethod.Unknown,
            EyeTrackingType eyeTrackingType = EyeTrackingType.None,
            LipSyncType lipSyncType = LipSyncType.None,
            bool isRecording = false,
            bool isHost = false,
            bool isBRBMode = false,
            ESyncPaidType paidType = ESyncPaidType.Unkown,
            bool isAllowPermissionRequest = true,
            bool isAccepted = true,
            bool isRoomOwner = false,
            bool isPlaying360Video = false)
            : base(playerId, playerName, ranking, wins, loses, isLocal, vrDevice, isMute, picture, orderingOnLeaderboard, playerNetworkId, avatarId, isAccepted, isRoomOwner)
        {
            this.avatarPoseState = avatarPoseState;
            this.standPoseHmdHeight = standPoseHmdHeight;
            this.sitPoseHmdHeight = sitPoseHmdHeight;
            this.armLength = armLength;
            this.avatarClothColor = new float[3] { avatarClothColorR, avatarClothColorG, avatarClothColorB };
            this.avatarKey = avatarKey;
            this.syncAvatarId = syncAvatarId;
            this.controllerTrackingMethod = controllerTrackingMethod;
            this.eyeTrackingType = eyeTrackingType;
            this.lipSyncType = lipSyncType;
            this.isRecording = isRecording;
            this.isHost = isHost;
            this.isBRBMode = isBRBMode;
            this.paidType = paidType;
            this.allowPermissionRequest = isAllowPermissionRequest;
            this.isPlaying360Video = isPlaying360Video;
        }

        /// <summary>
        /// Copies the base fields, then decodes customData. Fields whose key is absent keep their
        /// current values rather than being reset, and a null playerInfo changes nothing.
        /// </summary>
        public void FromPlayerInfo(PlayerInfo playerInfo)
        {
            if (playerInfo == null)
            {
                return;
            }

            this.playerId = playerInfo.playerId;
            this.playerName = playerInfo.playerName;
            this.ranking = playerInfo.ranking;
            this.wins = playerInfo.wins;
            this.loses = playerInfo.loses;
            this.isLocal = playerInfo.isLocal;
            this.isMute = playerInfo.isMute;
            // picture is assigned by reference, so both records share the same byte array.
            this.picture = playerInfo.picture;
            this.orderingOnLeaderboard = playerInfo.orderingOnLeaderboard;
            this.playerNetworkId = playerInfo.playerNetworkId;
            this.avatarId = playerInfo.avatarId;
            this.vrHeadSetDevice = playerInfo.vrHeadSetDevice;
            this.isAccepted = playerInfo.isAccepted;
            this.isRoomOwner = playerInfo.isRoomOwner;

            // A null customData means only the base fields above are copied.
            if(playerInfo.customData != null)
            {
                // Each value is unboxed with a direct cast, which requires the boxed type to
                // match. For example, a boxed double under SitPoseHmdHeight throws
                // InvalidCastException and ends the loop, leaving the fields already read set.
                foreach (KeyValuePair<int, System.Object> kvp in playerInfo.customData)
                {
                    // Casting an int to the enum never fails; a key outside 101–116 matches no
                    // case and is skipped.
                    CustomDataType customDataType = (CustomDataType) kvp.Key;
                    switch (customDataType)
                    {
                        case CustomDataType.AvatarPoseState:
                            // Unboxing to an enum also accepts a boxed value of the enum's
                            // underlying type.
                            this.avatarPoseState = (AvatarPoseState) kvp.Value;
                            break;
                        case CustomDataType.SitPoseHmdHeight:
                            this.sitPoseHmdHeight = (float) kvp.Value;
                            break;
                        case CustomDataType.StandPoseHmdHeight:
                            this.standPoseHmdHeight = (float) kvp.Value;
                            break;
                        case CustomDataType.ArmLength:
                            this.armLength = (float) kvp.Value;
                            break;
                        case CustomDataType.AvatarClothColor:
                            // The same array instance is kept, not a copy.
                            this.avatarClothColor = (float[]) kvp.Value;
                            break;
                        case CustomDataType.AvatarKey:
                            this.avatarKey = (string) kvp.Value;
                            break;
                        case CustomDataType.SyncAvatarId:
                            this.syncAvatarId = (string) kvp.Value;
                            break;
                        case CustomDataType.ControllerTrackingMethod:
                            this.controllerTrackingMethod = (UserDeviceTrackingMethod) kvp.Value;
                            break;
                        case CustomDataType.EyeTrackingType:
                            this.eyeTrackingType = (EyeTrackingType) kvp.Value;
                            break;
                        case CustomDataType.LipSyncType:
                            this.lipSyncType = (LipSyncType) kvp.Value;
                            break;
                        case CustomDataType.IsRecording:
                            this.isRecording = (bool) kvp.Value;
                            break;
                        case CustomDataType.IsHost:
                            this.isHost = (bool) kvp.Value;
                            break;
                        case CustomDataType.IsBRBMode:
                            this.isBRBMode = (bool) kvp.Value;
                            break;
                        case CustomDataType.PaidType:
                            this.paidType = (ESyncPaidType) kvp.Value;
                            break;
                        case CustomDataType.AllowPermissionRequest:
                            this.allowPermissionRequest = (bool) kvp.Value;
                            break;
                        case CustomDataType.IsPlaying360Video:
                            this.isPlaying360Video = (bool) kvp.Value;
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// Builds a new base record from the base fields, then adds one entry for each of the
        /// sixteen CustomDataType values, even those still at their defaults.
        /// </summary>
        public PlayerInfo ToPlayerInfo()
        {
            // Arguments follow the base constructor's order, with vrHeadSetDevice placed before
            // isMute.
            PlayerInfo playerInfo = new PlayerInfo(this.playerId, this.playerName, this.ranking, this.wins, this.loses, this.isLocal,
                this.vrHeadSetDevice, this.isMute, this.picture, this.orderingOnLeaderboard, this.playerNetworkId, this.avatarId, this.isAccepted, this.isRoomOwner);
            
            playerInfo.AddCustomData((int)CustomDataType.AvatarPoseState, this.avatarPoseState);
            playerInfo.AddCustomData((int)CustomDataType.StandPoseHmdHeight, this.standPoseHmdHeight);
            playerInfo.AddCustomData((int)CustomDataType.SitPoseHmdHeight, this.sitPoseHmdHeight);
            playerInfo.AddCustomData((int)CustomDataType.ArmLength, this.armLength);
            playerInfo.AddCustomData((int)CustomDataType.AvatarClothColor, this.avatarClothColor);
            playerInfo.AddCustomData((int)CustomDataType.AvatarKey, this.avatarKey);
            playerInfo.AddCustomData((int)CustomDataType.SyncAvatarId, this.syncAvatarId);
            playerInfo.AddCustomData((int)CustomDataType.ControllerTrackingMethod, this.controllerTrackingMethod);
            playerInfo.AddCustomData((int)CustomDataType.EyeTrackingType, this.eyeTrackingType);
            playerInfo.AddCustomData((int)CustomDataType.LipSyncType, this.lipSyncType);
            playerInfo.AddCustomData((int)CustomDataType.IsRecording, this.isRecording);
            playerInfo.AddCustomData((int)CustomDataType.IsHost, this.isHost);
            playerInfo.AddCustomData((int)CustomDataType.IsBRBMode, this.isBRBMode);
            playerInfo.AddCustomData((int)CustomDataType.PaidType, this.paidType);
            playerInfo.AddCustomData((int)CustomDataType.AllowPermissionRequest, this.allowPermissionRequest);
            playerInfo.AddCustomData((int)CustomDataType.IsPlaying360Video, this.isPlaying360Video);

            return playerInfo;
        }
    }
}
