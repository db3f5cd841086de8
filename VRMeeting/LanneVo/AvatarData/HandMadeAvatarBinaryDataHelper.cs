/*
 * Hand-made avatars have no downloadable binary: NeedDownloadBinary always answers false and the
 * local folder is null.
 */
using System;
using ItSeez3D.AvatarSdk.Core;
using UnityEngine;
using LanneVo;

namespace LanneVo.AvatarData
{
    public class HandMadeAvatarBinaryDataHelper : AvatarBinaryDataHelper
    {
        public HandMadeAvatarBinaryDataHelper(LanneVoData avatarData) : base(avatarData)
        {

        }

        public override bool NeedDownloadBinary()
        {
            return false;
        }

        /// <summary>
        /// Only logs an error; the data is not stored and the callback is never invoked.
        /// </summary>
        public override async void OnDownloadAvatarBinaryDataSuccess(byte[] data, Action<AvatarDataManager.RequestStatus, string> callback = null)
        {
            Debug.LogError("[HandMadeAvatarBinaryDataHelper::OnDownloadAvatarBinaryDataSuccess] HandMadeAvatar should not download binary data");
        }
        public override string GetBinaryDataLocalDirectory()
        {
            return null;
        }
    }
}
