/*
 * Declares the avatar server operations: listing, fetching, updating, activating and deleting
 * avatars, and uploading or downloading snapshot images, head icons and VRM data. Every call takes
 * the access token as its first argument and returns nothing directly.
 */
using System;
using UnityEngine;

namespace LanneVo.AvatarData
{
    /// <summary>The avatar server calls AvatarDataManager makes; each answers through one of its two callbacks.</summary>
    public interface IServerAvatarService
    {
        void GetAvatarList(string accessToken, Action<string> onDownloadAvatarListSucceeded, Action<string> onDownloadAvatarListFailed, bool includeGlbAvatar);
        void GetAvatarData(string accessToken, long avatarId, Action<string> onDownloadAvatarDataSucceeded, Action<string> onDownloadAvatarDataFailed);
        /// <summary>
        /// Sends the whole LanneVoData record; the binary variant below also takes a file name for
        /// the uploaded data.
        /// </summary>
        void UpdateAvatarCustomData(string accessToken, LanneVoData avatarData, Action<string> onSuccess, Action<string> onFailed);
        void UpdateAvatarBinaryData(string accessToken, string binaryFileName, LanneVoData avatarData, Action<string> onSuccess, Action<string> onFailed);
        void SetCurrentAvatarActivateById(string accessToken, long avatarId, Action<string> onSuccess, Action<string> onFailed);
        void UpdateAvatarSnapshot(string accessToken, long avatarId, string fileName, Texture2D image, Action<string> onSuccess, Action<string> onFailed);
        /// <summary>
        /// The snapshot arrives as a Texture2D, and timeoutSec defaults to 20, matching the
        /// head-icon download below.
        /// </summary>
        void DownloadAvatarSnapshot(string accessToken, long avatarId, Action<Texture2D> onDownloadSuccess, Action<string> onDownloadFailed, int timeoutSec = 20);
        void UpdateAvatarHeadIcon(string accessToken, long avatarId, string fileName, Texture2D image, Action<string> onSuccess, Action<string> onFailed);
        void DownloadAvatarHeadIcon(string accessToken, long avatarId, Action<Texture2D> onDownloadSuccess, Action<string> onDownloadFailed, int timeoutSec = 20);
        /// <summary>
        /// Unlike the image uploads, VRM data goes up as a raw byte array.
        /// </summary>
        void UpdateAvatarVRMData(string accessToken, long avatarId, string fileName, byte[] vrmData, Action<string> onSuccess, Action<string> onFailed);
        void DeleteAvatarById(string accessToken, long avatarId, Action<string> onSuccess, Action<string> onFailed);
    }
}
