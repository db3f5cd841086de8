/*
 * Base for the per-avatar-type helpers that decide whether an avatar's local files are stale and
 * store them once downloaded. Each subclass supplies the local folder and its own staleness rule.
 * The shared VRM save and the VRM existence check both build their path as
 * GetBinaryDataLocalDirectory plus avatar.vrm, so they always agree with whatever folder the
 * subclass returns.
 */
using System;
using ItSeez3D.AvatarSdk.Core;
using UnityEngine;
using LanneVo;

namespace LanneVo.AvatarData
{
    public abstract class AvatarBinaryDataHelper
    {
        /// <summary>
        /// Holds the avatar's UpdateTime as decimal text; subclasses download again when it is
        /// missing, unparsable or different from the current value.
        /// </summary>
        protected const string UPDATE_TIME_FILE_NAME = "updateTime.txt";
        protected const string LAST_READ_TIME_FILE_NAME = "lastReadTime.txt";
        protected const string VRM_FILE_NAME = "avatar.vrm";
        protected LanneVoData avatarData;

        public AvatarBinaryDataHelper(LanneVoData avatarData)
        {
            this.avatarData = avatarData;
        }

        public abstract bool NeedDownloadBinary();
        public abstract string GetBinaryDataLocalDirectory();
        public abstract void OnDownloadAvatarBinaryDataSuccess(
            byte[] data,
            Action<AvatarDataManager.RequestStatus, string> callback = null
        );

        public virtual int GetDownloadTimeout()
        {
            return 20;
        }

        /// <summary>
        /// Overwrites any existing avatar.vrm, then reports Success with an empty message; a write
        /// failure throws before the callback runs.
        /// </summary>
        public virtual void OnDownloadAvatarVRMBinaryDataSuccess(
            byte[] data,
            Action<AvatarDataManager.RequestStatus, string> callback = null
        )
        {
            System.IO.File.WriteAllBytes(
                System.IO.Path.Combine(
                    GetBinaryDataLocalDirectory(),
                    VRM_FILE_NAME
                ),
                data
            );

            if (callback != null) {
                callback(AvatarDataManager.RequestStatus.Success, "");
            }
        }

        public string GetVrmFileName()
        {
            return VRM_FILE_NAME;
        }

        public bool HasVRMData()
        {
            return System.IO.File.Exists(
                System.IO.Path.Combine(
                    GetBinaryDataLocalDirectory(),
                    VRM_FILE_NAME
                )
            );
        }
    }
}
