/*
 * Stores a stylized avatar's face texture as face.png under the app's persistent avatars folder,
 * one folder per avatar id. The texture also lives in CustomizationData.faceTexture as Base64, but
 * LanneVoIndexWithModelData strips it before storing. Both NeedDownloadBinary and the download
 * handler therefore put it back, from the file or from the fresh bytes. The update-time file
 * written after a download is what lets later NeedDownloadBinary calls skip the fetch.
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
    public class StylizedAvatarBinaryDataHelper: AvatarBinaryDataHelper
    {
        private const String BINARY_DATA_FILE_NAME = "face.png";

        public StylizedAvatarBinaryDataHelper(LanneVoData avatarData) : base(avatarData)
        {

        }

        public override bool NeedDownloadBinary()
        {
            // No binary URL means there is nothing to fetch, whatever is on disk.
            if (String.IsNullOrEmpty(avatarData.BinaryDataUrl)) {
                return false;
            }
            string code = avatarData.Id.ToString();
            Debug.Log("[StylizedAvatarBinaryDataHelper::NeedDownloadBinary] code: " + code);
            string localFolder = GetBinaryDataLocalDirectory();
            if (!Directory.Exists (localFolder)) {
                return true;
            } else {
                Debug.Log("[StylizedAvatarBinaryDataHelper::NeedDownloadBinary] check update time exist");
                string updateTimePath = Path.Combine(localFolder, UPDATE_TIME_FILE_NAME);
                if (!File.Exists(updateTimePath)) {
                    return true;
                }

                Debug.Log("[StylizedAvatarBinaryDataHelper::NeedDownloadBinary] check update time");
                string fileUpdateString = File.ReadAllText(updateTimePath);
                long fileUpdateTime = 0;
                // Empty or non-numeric content, such as "abc", counts as stale and forces a
                // download.
                if (!Int64.TryParse(fileUpdateString, out fileUpdateTime)) {
                    return true;
                }

                // also check whether the binary file exist of not
                String binaryDataPath = Path.Combine(localFolder, BINARY_DATA_FILE_NAME);
                // A missing face.png forces a download even when the saved update time matches.
                if (!File.Exists(binaryDataPath)) {
                    return true;
                } else {
                    // the binary file exists already, we need add face texture data in modelData
                    LanneVoModelData modelData = this.avatarData.ModelData.CustomizationData;
                    // This runs before the update-time comparison, so the texture is loaded from
                    // face.png even when the method then reports it stale; CustomizationData must
                    // already be set.
                    modelData.faceTexture = System.Convert.ToBase64String(File.ReadAllBytes(binaryDataPath));;
                    this.avatarData.ModelData.CustomizationData = modelData;
                }

                Debug.Log("[StylizedAvatarBinaryDataHelper::NeedDownloadBinary] check update time: " + (fileUpdateTime != avatarData.UpdateTime));
                // Saved 42 against current 42 returns false; any other value, older or newer,
                // returns true.
                return fileUpdateTime != avatarData.UpdateTime;
            }
        }


        /// <summary>
        /// File and model updates run on a worker thread; failures are caught and reported as
        /// GeneralError with the exception message.
        /// </summary>
        public override async void OnDownloadAvatarBinaryDataSuccess(byte[] data, Action<AvatarDataManager.RequestStatus, string> callback = null)
        {
            try
            {
                var binaryFileFolder = this.GetBinaryDataLocalDirectory();

                await Task.Run(() =>
                {
                    // Overwrites face.png; the same bytes become faceTexture below, so the model
                    // matches the file without reading it back.
                    File.WriteAllBytes(Path.Combine(binaryFileFolder, BINARY_DATA_FILE_NAME), data);


                    // add face texture data in modelData
                    LanneVoModelData modelData = this.avatarData.ModelData.CustomizationData;
                    modelData.faceTexture = System.Convert.ToBase64String(data);
                    this.avatarData.ModelData.CustomizationData = modelData;
                    
                    var updateTimePath = Path.Combine(
                        binaryFileFolder,
                        UPDATE_TIME_FILE_NAME
                    );

                    // Written after face.png, so if that write fails the old update time stays and
                    // the next check still sees a mismatch.
                    if (File.Exists(updateTimePath))
                    {
                        File.Delete(updateTimePath);
                    }

                    File.WriteAllText(
                        updateTimePath,
                        avatarData.UpdateTime.ToString()
                    );

                    // The last-read time is set to the download moment in whole Unix seconds.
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
                Debug.LogException(e);
                callback?.Invoke(
                    AvatarDataManager.RequestStatus.GeneralError,
                    e.Message
                );
            }
        }

        /// <summary>
        /// Builds persistentDataPath/avatars/&lt;id&gt;, creating each missing level, so callers
        /// always get an existing folder; for id 42 the path ends in avatars/42.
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

        /// <summary>
        /// Lies between the base value of 20 and the realistic helper's 120.
        /// </summary>
        public override int GetDownloadTimeout()
        {
            return 60;
        }
    }
}
