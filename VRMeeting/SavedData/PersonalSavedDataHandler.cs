/*
 * Keeps one user's saved data in memory and syncs it with a web service as a single JSON string.
 * LoadDataFromServer first resets the copy to defaults and then requests the record. The reply is
 * parsed in two stages, and only if both succeed does it replace the copy, with LoadDataCallback
 * told true or false. Callers read the per-headset slice through CurrentData or the whole object
 * through TotalData, change it in place, and then call SaveDataToServer, which uploads everything.
 * A load that fails with a 400 reply instead opens a confirm menu that signs out and quits.
 */
using CommonComponent;
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace VRMeeting.SavedData
{
    public class PersonalSavedDataHandler : MonoBehaviour
    {
        /// <summary>
        /// Never null: it starts as a default object and is only replaced by a fresh default or a
        /// fully parsed record.
        /// </summary>
        private PersonalSavedData personalSavedData = new PersonalSavedData();

        public Data CurrentData
        {
            get
            {
                // Maps the running headset to a key by enum name. Vive, VivePro, VivePro2,
                // PureMacOS and any unlisted device share the "Pc" slice, while Horus, for
                // example, reads "Cosmos". The stored instance is returned, so edits through it
                // change what SaveDataToServer uploads. A missing key makes the indexer throw.
                switch (CommonComponent.VRSystem.instance.CurrentHeadSetDevice)
                {
                    case CommonComponent.VRHeadSetDevice.Vive:
                        {   // PC, use the platform of Pc
                            return personalSavedData.data[DataSavedPlatform.Pc.ToString()];
                        }
                    case  CommonComponent.VRHeadSetDevice.VivePro:
                    case CommonComponent.VRHeadSetDevice.VivePro2:
                        {    
                        // PC, use the platform of Pc
                        return personalSavedData.data[DataSavedPlatform.Pc.ToString()];
                        }
                    case CommonComponent.VRHeadSetDevice.Horus:
                        // COSMOS
                        return personalSavedData.data[DataSavedPlatform.Cosmos.ToString()];
                    case CommonComponent.VRHeadSetDevice.Focus:
                        // Mobile
                        return personalSavedData.data[DataSavedPlatform.Mobile.ToString()];
                    case CommonComponent.VRHeadSetDevice.Hubble:
                        // Hubble
                        return personalSavedData.data[DataSavedPlatform.Hubble.ToString()];
                    case CommonComponent.VRHeadSetDevice.PureAndroid:
                        return personalSavedData.data[DataSavedPlatform.AndroidViewer.ToString()];
                    case CommonComponent.VRHeadSetDevice.OculusQuest:
                        // Oculus Quest
                        return personalSavedData.data[DataSavedPlatform.OculusQuest.ToString()];
                    case CommonComponent.VRHeadSetDevice.Sunrise:
                        return personalSavedData.data[DataSavedPlatform.Sunrise.ToString()];
                    case CommonComponent.VRHeadSetDevice.PureIos:
                        return personalSavedData.data[DataSavedPlatform.IosViewer.ToString()];
                    case CommonComponent.VRHeadSetDevice.PureMacOS:
                        {   // PC, use the platform of Pc
                            return personalSavedData.data[DataSavedPlatform.Pc.ToString()];
                        }
                    default:
                        {   // PC, use the platform of Pc
                            return personalSavedData.data[DataSavedPlatform.Pc.ToString()];
                        }
                }
            }
        }

        /// <summary>
        /// Returns the instance the handler holds; a later load replaces it, so references kept
        /// from before a load go stale.
        /// </summary>
        public PersonalSavedData TotalData
        {
            get
            {
                return personalSavedData;
            }
        }

        /// <summary>
        /// Set this before loading. It gets true for a parsed record and false for a failure,
        /// except after a 400 reply, which leads to the quit menu instead.
        /// </summary>
        public Action<bool> LoadDataCallback { get; set; }

        /// <summary>
        /// Returns true unless at least one device slice has progressLobbyLoginPage set, so seven
        /// false slices and one true slice give false. It reads only the in-memory copy, so before
        /// a load completes it sees reset defaults.
        /// </summary>
        public bool IsFirstTimeUserAmongAllDevices()
        {
            Debug.Log($"[PersonalSavedDataHandler::IsFirstTimeUserAmongAllDevices]");

            var isFistTimeUser = true;

            foreach (var dataEntry in this.personalSavedData.data)
            {
                var keyStr = dataEntry.Key;
                var deviceData = dataEntry.Value;

                Debug.Log($"[PersonalSavedDataHandler::IsFirstTimeUserAmongAllDevices] Key: {keyStr}, Has Progress of Login Page: {deviceData.progress.progressLobbyLoginPage}");

                if (deviceData.progress.progressLobbyLoginPage == true)
                {
                    isFistTimeUser = false;
                }
            }

            Debug.Log($"[PersonalSavedDataHandler::IsFirstTimeUserAmongAllDevices] Is First Time User: {isFistTimeUser}");

            return isFistTimeUser;
        }

        public void LoadDataFromServer()
        {
            Debug.Log($"[PersonalSavedDataHandler::LoadDataFromServer]");
            // The reset happens before the request, so until the reply arrives, and for good after
            // any failure, CurrentData and TotalData return defaults.
            personalSavedData = new PersonalSavedData();

            VrMeetingWebServiceHelper vmwsc = new VrMeetingWebServiceHelper();
            var retrieveData = new VRMeeting.Session.RetrievePersonalInfoInputData();

            retrieveData.viveportId = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId;

            // The outcome arrives through one of the two handlers below, not as a return value.
            vmwsc.GetPersonalDataRequest(retrieveData, OnLoadDataSucceed, OnLoadDataFailed);
        }

        /// <summary>
        /// Uploads the whole object, with every device slice and flag, not just CurrentData; the
        /// optional callback gets true on success and false on failure.
        /// </summary>
        public void SaveDataToServer(Action<bool> onSaveDataCompletedCallback = null)
        {
            VrMeetingWebServiceHelper vmwsc = new VrMeetingWebServiceHelper();

            var setData = new VRMeeting.Session.SetPersonalInfoData();
            setData.viveportId = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId;
            setData.data = this.SerializeDataAsJson(personalSavedData);
            setData.version = Version.GetFullVersion();

            vmwsc.SetPersonalDataRequest(setData, (msg) =>
            {
                Debug.Log($"[PersonalSavedDataHandler::SaveDataToServer] Update progress data succeed: {setData.data }");

                onSaveDataCompletedCallback?.Invoke(true);
            },
            (msg) =>
            {
                Debug.LogError($"[PersonalSavedDataHandler::SaveDataToServer] {msg}");

                onSaveDataCompletedCallback?.Invoke(false);
            }
            );
        }

        /// <summary>
        /// Shape of the load reply: an outer JSON object whose data field holds the saved record as
        /// a JSON string, which is why loading parses twice.
        /// </summary>
        [Serializable]
        private class ServerReturnedData
        {
            public long id;
            public string data;
            public string viveportId;
        }

        /// <summary>
        /// Parses the outer reply and then the inner data string. A parse exception at either stage
        /// becomes null, and any null ends in LoadDataCallback(false) while the reset defaults stay
        /// in place; for example, a reply whose data is "abc" passes stage one and fails stage two.
        /// </summary>
        private void OnLoadDataSucceed(string msg)
        {
            ServerReturnedData serverReturnedData = null;
            try
            {
                serverReturnedData = JsonConvert.DeserializeObject<ServerReturnedData>(msg);
            }
            catch (Exception)
            {
                serverReturnedData = null;
            }

            if (serverReturnedData != null)
            {
                Debug.Log($"[PersonalSavedDataHandler::OnLoadDataSucceed] Saved data: {serverReturnedData.data}");

                PersonalSavedData newPersonalSavedData = DeserializeDataFromJson(serverReturnedData.data);

                if (newPersonalSavedData != null)
                {              
                    Debug.Log($"[PersonalSavedDataHandler::OnLoadDataSucceed] Downloaded PersonalSavedData is deserialized succssfully.");

                    // Replaced only after both stages succeed, so a bad reply never installs a
                    // partial record.
                    this.personalSavedData = newPersonalSavedData;
                    this.LoadDataCallback?.Invoke(true);
                }
                else
                {
                    Debug.LogError($"[PersonalSavedDataHandler::OnLoadDataSucceed] Deserialize object failed on progress data: {serverReturnedData.data}");

                    this.LoadDataCallback?.Invoke(false);
                }
            }
            else
            {
                Debug.LogError($"[PersonalSavedDataHandler::OnLoadDataSucceed] Deserialize object failed on server message: {msg}");
                this.LoadDataCallback?.Invoke(false);
            }
        }

        /// <summary>
        /// Looks case-insensitively for "400 bad request" in the message and treats a match as an
        /// invalid token; that branch never invokes LoadDataCallback, and the app ends once the
        /// user confirms. Every other failure reports false.
        /// </summary>
        private void OnLoadDataFailed(string msg)
        {
            Debug.LogError($"[PersonalSavedDataHandler::OnLoadDataFailed] {msg}");
   
            if (msg.ToLower().Contains("400 bad request"))
            {      
                Debug.LogError($"[PersonalSavedDataHandler::OnLoadDataFailed] The token is invalid");

                // Created at a fixed world point turned 180 degrees about the vertical axis, then
                // given a head-relative position through AlwaysFollowUser below.
                GameObject messageMenuObTemp = GameObject.Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmMessageMenuPrefab,
                   new Vector3(0, 1.6f, 2),
                   Quaternion.Euler(0, 180f, 0));
                
                VRMeeting.Menu.CommonConfirmMessageMenuController tempMsgMenu = messageMenuObTemp.GetComponent<VRMeeting.Menu.CommonConfirmMessageMenuController>();
                tempMsgMenu.SetMessage("STRING_ErrorHandling_UserLogin_InvalidAuthToken", "");

                // Runs only on confirmation, in this order: sign out, close the menu, then quit.
                System.Action closeAllAndDisconnect = (() =>
                {
                    CommonComponent.SocialManager.instance.AccountSignOut();

                    tempMsgMenu.Close();

                    // Quit app.

                    Application.Quit();
                });

                tempMsgMenu.SetConfirmedCallback(closeAllAndDisconnect);
                var offsetPos = VRMeeting.Menu.MenuUtil.GetPlayerFrontRelativePosition(2.5f);
                var headPos = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;


                tempMsgMenu.AlwaysFollowUser(true, headPos + offsetPos);
                tempMsgMenu.Open();

                
            }
            else
            {
                this.LoadDataCallback?.Invoke(false);
            }
        }

        private string SerializeDataAsJson(PersonalSavedData data)
        {
            return JsonConvert.SerializeObject(data);
        }

        /// <summary>
        /// Returns null instead of throwing on malformed, empty or null input, so callers test for
        /// null; a JSON literal null also yields null.
        /// </summary>
        private PersonalSavedData DeserializeDataFromJson(string jsonString)
        {
            try
            {
                return JsonConvert.DeserializeObject<PersonalSavedData>(jsonString);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
