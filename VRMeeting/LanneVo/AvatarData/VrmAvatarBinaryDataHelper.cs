/*
 * Tracks how fresh VRM avatars are, kept as avatar.vrm under the app's persistent avatars folder,
 * one folder per avatar id. NeedDownloadBinary checks the VRM URL first, then the file, then the
 * saved update time. The download success override writes only the update-time and last-read-time
 * files. Saving the .vrm bytes is left to the base OnDownloadAvatarVRMBinaryDataSuccess.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using LanneVo;
using LanneVo.Utils;

namespace LanneVo.AvatarData
{
    public class VrmAvatarBinaryDataHelper: AvatarBinaryDataHelper
    {
        public VrmAvatarBinaryDataHelper(LanneVoData avatarData) : base(avatarData)
        {

        }

        public override bool NeedDownloadBinary()
        {
            // Without a VRM URL nothing can be fetched, so false is returned even when avatar.vrm
            // is absent.
            if (String.IsNullOrEmpty(avatarData.VrmBinaryDataUrl)) {
                return false;
            }

            // check whether the avatar exist, maybe DataType is not correct
            if (!HasVRMData()) {
                // A missing avatar.vrm forces a download regardless of the saved update time.
                return true;
            }

            string code = avatarData.Id.ToString();
            Debug.Log("[VrmAvatarBinaryDataHelper::NeedDownloadBinary] code: " + code);
            string localFolder = GetBinaryDataLocalDirectory();
            if (!Directory.Exists (localFolder)) {
                return true;
            } else {
                Debug.Log("[VrmAvatarBinaryDataHelper::NeedDownloadBinary] check update time exist");
                string updateTimePath = Path.Combine(localFolder, UPDATE_TIME_FILE_NAME);
                if (!File.Exists(updateTimePath)) {
                    return true;
                }

                Debug.Log("[VrmAvatarBinaryDataHelper::NeedDownloadBinary] check update time");
                string fileUpdateString = File.ReadAllText(updateTimePath);
                long fileUpdateTime = 0;
                // Empty or non-numeric content counts as stale and forces a download.
                if (!Int64.TryParse(fileUpdateString, out fileUpdateTime)) {
                    return true;
                }

                Debug.Log("[VrmAvatarBinaryDataHelper::NeedDownloadBinary] check update time: " + (fileUpdateTime != avatarData.UpdateTime));
                // Saved 42 against current 42 gives false; 41 or 43 gives true.
                return fileUpdateTime != avatarData.UpdateTime;
            }
        }

        /// <summary>
        /// Ignores data entirely; it only stamps the folder so that the next NeedDownloadBinary
        /// sees a matching update time.
        /// </summary>
        public override async void OnDownloadAvatarBinaryDataSuccess(byte[] data, Action<AvatarDataManager.RequestStatus, string> callback = null)
        {
            Debug.Log("[VrmAvatarBinaryDataHelper::OnDownloadAvatarBinaryDataSuccess] update the updatetime file");
            var binaryFileFolder = this.GetBinaryDataLocalDirectory();

            // Runs on a worker thread; the callback reports Success once this completes.
            await Task.Run(() =>
            {
                var updateTimePath = Path.Combine(
                    binaryFileFolder,
                    UPDATE_TIME_FILE_NAME
                );

                if (File.Exists(updateTimePath))
                {
                    File.Delete(updateTimePath);
                }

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

        /// <summary>
        /// Same layout as the stylized helper: persistentDataPath/avatars/&lt;id&gt;, with each
        /// missing level created, so for id 42 the path ends in avatars/42.
        /// </summary>
        public override string GetBinaryDataLocalDirectory() {
            var localFolder = Application.persistentDataPath;
            if (!Directory.Exists(localFolder)) {
                Directory.CreateDirectory(localFolder);
            }
            localFolder = Path.Combine(localFolder, "avatars");
            if (!Directory.Exists(localFolder)) {
                Directory.CreateDirectory(localFolder);
            }

            localFolder = Path.Combine(localFolder,
                    avatarData.Id.Value.ToString()
                );
            if (!Directory.Exists(localFolder)) {
                Directory.CreateDirectory(localFolder);
            }

            return localFolder;
        }
    }
}
