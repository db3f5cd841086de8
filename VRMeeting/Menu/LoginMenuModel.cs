/*
 * Holds what the login menu edits (user name, room id, password and chosen multiplayer server) and
 * hands it to VRMeetingDataManager. The user name starts as the profile name. SaveUserName
 * validates the name, writes it into every saved data entry, uploads once, and copies it into the
 * profile only on success; otherwise the edit is rolled back. SaveRoomData passes room id,
 * password and server to the session data to create the meeting room. A single QR code scan task
 * is kept, so opening the camera again, or the finalizer, stops the earlier scan first.
 */
using CommonComponent;
using System;
using System.Collections.Generic;
using UnityEngine;
using VRMeeting.Multiplayer;

namespace VRMeeting.Menu
{
    public class LoginMenuModel
    {
        /// <summary>
        /// Upper bound checked by SaveUserName: a name of 21 characters is rejected and one of 20
        /// is accepted.
        /// </summary>
        private static readonly int MaxUserNameLength = 20;

        private string userName = "";
        private string roomId = "";
        private string password = string.Empty;
        private MultiplayerServer currentMultiplayerServer;

        private ScanQrCodeTask scanQrCodeTask = null;

        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }

        /// <summary>
        /// Read from the profile on every access. After a rejected or failed save it gives the name
        /// the profile still holds, not the edited userName.
        /// </summary>
        public string SavedUserName
        {
            get
            {
                return GetSavedUserName();
            }
        }

        public string RoomId
        {
            get
            {
                return roomId;
            }
            set
            {
                roomId = value;
            }
        }

        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }

        public MultiplayerServer CurrentMultiplayerServer
        {
            get
            {
                return currentMultiplayerServer;
            }
            set
            {
                currentMultiplayerServer = value;
            }
        }

        public LoginMenuModel()
        {
            userName = GetSavedUserName();
        }

        /// <summary>
        /// The finalizer runs whenever the garbage collector reclaims the model, so the scan can
        /// outlive the menu until then. The scan is stopped only if one was ever started.
        /// </summary>
        ~LoginMenuModel()
        {
            if (null != scanQrCodeTask)
            {
                scanQrCodeTask.StopScaningQrCode();
            }
            scanQrCodeTask = null;
        }

        public void SaveUserName(Action<bool> OnSaveUserNameCompletedCallback)
        {
            // An empty name, or one over MaxUserNameLength, is thrown away: userName is reloaded
            // from the profile and the callback gets false without any upload.
            if (string.IsNullOrEmpty(userName) || userName.Length > MaxUserNameLength)
            {
                Debug.LogError("[LoginRoomModel::SaveUserName] Failed to save user name. User name: " + userName);
                userName = SavedUserName;
                OnSaveUserNameCompletedCallback?.Invoke(false);
                return;
            }

            // Every entry of the personal saved data gets the same name before the single upload
            // below.
            foreach (KeyValuePair<string, SavedData.Data> data in VRMeetingDataManager.instance.PersonalSavedData.TotalData.data)
            {
                data.Value.personalData.userName = userName;
            }

            // The profile name changes only after the server confirms the upload. On failure
            // userName reverts to the profile name, and the callback always gets the upload
            // result.
            VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer((isSuccess) =>
            {
                if (isSuccess)
                {
                    VRMeetingDataManager.instance.UsersData.Me.Profile.Name = userName;
                }
                else
                {
                    Debug.LogError("[LoginRoomModel::SaveUserName] Failed to save data to server.");
                    userName = VRMeetingDataManager.instance.UsersData.Me.Profile.Name;
                }

                OnSaveUserNameCompletedCallback?.Invoke(isSuccess);
            });
        }

        public void SaveRoomData()
        {
            VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData(roomId, password, currentMultiplayerServer);
        }

        public void OpenCamToScanQrCode()
        {
            // The front camera is switched on before the scan task is added to the game task
            // manager.
            CommonComponent.VRSystem.instance.HmdManager.EnableFrontCamera();

            // The earlier scan is stopped so only one task scans at a time; the new task then
            // replaces the reference.
            if (null != scanQrCodeTask)
            {
                scanQrCodeTask.StopScaningQrCode();
            }

            scanQrCodeTask = ManagerComponent<GameTaskManager>.Instance.AddGameTask<ScanQrCodeTask>();
        }

        private string GetSavedUserName()
        {
            return VRMeetingDataManager.instance.UsersData.Me.Profile.Name;
        }
    }
}
