/*
 * Stores realistic avatars as an unpacked archive under the avatar SDK's avatars directory, one
 * folder per avatar id. NeedDownloadBinary compares the saved update time with the avatar's
 * current UpdateTime. OnDownloadAvatarBinaryDataSuccess unpacks a fresh archive and then writes
 * the update-time and last-read-time files, which is what makes the next NeedDownloadBinary return
 * false.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ItSeez3D.AvatarSdk.Core;
using UnityEngine;
using LanneVo;
using LanneVo.Utils;

namespace LanneVo.AvatarData
{
    public class RealisticAvatarBinaryDataHelper: AvatarBinaryDataHelper
    {
        public RealisticAvatarBinaryDataHelper(LanneVoData avatarData) : base(avatarData)
        {

        }

        /// <summary>
        /// The SDK is initialized on demand because its storage supplies the root path; the folder
        /// is created on every call, so callers always get an existing directory.
        /// </summary>
        public override string GetBinaryDataLocalDirectory()
        {
            if (!AvatarSdkMgr.IsInitialized) {
                AvatarSdkMgr.Init ();
            }
            string localFolder = Path.Combine (
                AvatarSdkMgr.Storage ().GetAvatarsDirectory (),
                avatarData.Id.Value.ToString());
            if (!Directory.Exists (localFolder)) {
                Directory.CreateDirectory (localFolder);
            }
            return localFolder;
        }

        public override bool NeedDownloadBinary()
        {
            string code = avatarData.Id.ToString();
            Debug.Log("[RealisticAvatarGenerationHelper::NeedDownloadBinary] code: " + code);
            string localFolder = GetBinaryDataLocalDirectory();
            if (!Directory.Exists (localFolder)) {
                return true;
            } else {
                Debug.Log("[RealisticAvatarGenerationHelper::NeedDownloadBinary] check update time exist");
                string updateTimePath = Path.Combine(localFolder, UPDATE_TIME_FILE_NAME);
                if (!File.Exists(updateTimePath)) {
                    return true;
                }

                Debug.Log("[RealisticAvatarGenerationHelper::NeedDownloadBinary] check update time");
                string fileUpdateString = File.ReadAllText(updateTimePath);
                long fileUpdateTime = 0;
                // Unreadable content counts as stale: an empty file or text such as "abc" fails
                // TryParse and forces a download.
                if (!Int64.TryParse(fileUpdateString, out fileUpdateTime)) {
                    return true;
                }

                Debug.Log("[RealisticAvatarGenerationHelper::NeedDownloadBinary] check update time: " + (fileUpdateTime != avatarData.UpdateTime));
                // Any difference counts, not only a newer value: saved 42 against current 42 gives
                // false, and against 41 or 43 gives true.
                return fileUpdateTime != avatarData.UpdateTime;
            }
        }

        public override int GetDownloadTimeout()
        {
            // for big file will set download timeout
            return 120;
        }

        public override async void OnDownloadAvatarBinaryDataSuccess(byte[] data, Action<AvatarDataManager.RequestStatus, string> callback = null)
        {
            try
            {
                var binaryFileFolder = this.GetBinaryDataLocalDirectory();

                // File work runs on a worker thread; the callback after the await runs on the
                // caller's synchronization context when there is one.
                await Task.Run(() =>
                {
                    // The archive sits beside the folder, not inside it: for folder .../avatars/42
                    // it is .../avatars/42.zip, so extraction never sees its own archive.
                    var zipPath = binaryFileFolder + ".zip";

                    File.WriteAllBytes(zipPath, data);

                    ZipUtils.UncompressFromZip(zipPath, null, binaryFileFolder);

                    File.Delete(zipPath);

                    var updateTimePath = Path.Combine(
                        binaryFileFolder,
                        UPDATE_TIME_FILE_NAME
                    );

                    if (File.Exists(updateTimePath))
                    {
                        File.Delete(updateTimePath);
                    }

                    // The update time is written only after unpacking succeeds, so a failed
                    // extraction leaves no matching update time and the folder still reads as
                    // stale.
                    File.WriteAllText(
                        updateTimePath,
                        avatarData.UpdateTime.ToString()
                    );

                    File.WriteAllText(Path.Combine(
                        binaryFileFolder,
                        LAST_READ_TIME_FILE_NAME
                    ),
                    DateTimeOffset.Now.ToUnixTimeSeconds().ToString());
                });

                callback?.Invoke(
                    AvatarDataManager.RequestStatus.Success,
                    ""
                );
            }
            catch (Exception e)
            {
                // Any exception from the writes, extraction or deletes ends here and is reported
                // as GeneralError with its message.
                Debug.LogException(e);
                callback?.Invoke(
                    AvatarDataManager.RequestStatus.GeneralError,
                    e.Message
                );
            }
        }
    }
}
