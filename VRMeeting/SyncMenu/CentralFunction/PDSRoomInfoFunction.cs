/*
 * Opens the room information dialog from the sync menu and keeps the button's hint text localized.
 * ShowRoomInfoDialog closes the sync menu and shows the room ID with the guest code. Hosts also
 * get a button leading to OnToHostCodeClick, whose dialog shows the host code and offers a button
 * back to ShowRoomInfoDialog, so a host can flip between the two. CompileRoomInfoMsg builds the
 * rich-text body for both. The static DisableButton flag, read on enable, switches the button
 * between its normal and disabled looks.
 */
using CommonComponent;
using SmartLocalization;
using TMPro;
using UnityEngine;
using VRMeeting.Dialog;
using VRMeeting.Events.PDS;
using VRMeeting.Events.SyncMenu;

namespace VRMeeting.SyncMenu.CentralFunction
{
    public class PDSRoomInfoFunction : MonoBehaviour
    {
        /// <summary>
        /// Shared by every instance and read only in OnEnable, so a change shows the next time a
        /// button is enabled.
        /// </summary>
        public static bool DisableButton = false;
        [SerializeField] private GameObject normalStateObject;
        [SerializeField] private GameObject colliderObject;
        [SerializeField] private GameObject disabledStateObject;
        [SerializeField] private TextMeshProUGUI hintText;

        private void Awake()
        {
            // Stays subscribed while the object is disabled, since only OnDestroy unsubscribes.
            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnLanguageSettingsChanged);
        }
        private void OnEnable()
        {
            ChangeLanguage();
            // Disabled turns off the normal look and the collider object together and shows the
            // disabled look; otherwise the reverse.
            if (DisableButton)
            {
                normalStateObject.SetActive(false);
                colliderObject.SetActive(false);
                disabledStateObject.SetActive(true);
            }
            else
            {
                normalStateObject.SetActive(true);
                colliderObject.SetActive(true);
                disabledStateObject.SetActive(false);
            }            
        }

        private void OnDestroy()
        {
            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnLanguageSettingsChanged);
        }

        private void OnLanguageSettingsChanged(PDSSettingsChangedEvent theEvent)
        {
            if (theEvent.settingItemId == SettingsItemId.Language)
            {
                ChangeLanguage();
            }
        }

        private void ChangeLanguage()
        {
            hintText.text = LanguageManager.Instance.GetTextValue("STRING_BtnHint_RoomInformation");
        }

        public void ShowRoomInfoDialog()
        {
            Debug.Log($"[PDSRoomInfoFunction::ShowRoomInfoDialog]");
            // Closes the sync menu first; this also runs when a host comes back from the host-code
            // dialog.
            EventBus.TriggerEvent(new PDSCloseSyncMenuEvent());
            // Hosts get a ConfirmCancel dialog whose second button, labelled with the host-code
            // key, opens OnToHostCodeClick. Guests get a Confirm dialog whose two callbacks only
            // log. Both use the same dialog id and the guest-code body.
            if(VRMeetingDataManager.instance.UsersData.Me.IsHost)
            {
                VRMeetingDialogManager.instance.OpenDialog("RoomInfoForGuestCodeDialogue",
                                                           VRMeetingDialogManager.DialogPriority.Info,
                                                           VRMeetingDialogManager.DialogType.ConfirmCancel,
                                                           "STRING_MessageMenu_Title_RoomInformation",
                                                           CompileRoomInfoMsg(false),
                                                           "STRING_MessageMenu_Btn_OK",
                                                           "STRING_HostCode",
                                                           OnRoomInfoConfirmedClick,
                                                           OnToHostCodeClick,
                                                           true,
                                                           false,
                                                           null);
            }
            else
            {
                VRMeetingDialogManager.instance.OpenDialog("RoomInfoForGuestCodeDialogue",
                                                           VRMeetingDialogManager.DialogPriority.Info,
                                                           VRMeetingDialogManager.DialogType.Confirm,
                                                           "STRING_MessageMenu_Title_RoomInformation",
                                                           CompileRoomInfoMsg(false),
                                                           "STRING_MessageMenu_Btn_OK",
                                                           "STRING_MessageMenu_Btn_OK",
                                                           OnRoomInfoConfirmedClick,
                                                           OnRoomInfoConfirmedClick,
                                                           true,
                                                           false,
                                                           null);
            }
        }

        /// <summary>
        /// Builds a four-line TextMeshPro rich-text body joined by \r\n: a small grey label, the
        /// room ID, a small grey label, then the code, with the values at full size in a darker
        /// color. With inShowHost false, the code is the guest code. With inShowHost true, it is
        /// the password, unless the password equals the guest code and an authentication code
        /// exists, in which case the authentication code is shown. For example, password and guest
        /// code both 1234 with authentication code 5678 shows 5678; with no authentication code it
        /// shows 1234.
        /// </summary>
        private string CompileRoomInfoMsg(bool inShowHost)
        {
            string secondTitleKey = "STRING_GuestCode";
            string secondCodeStr = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.guestCode; ;
            if (inShowHost)
            {
                secondTitleKey = "STRING_HostCode";
                secondCodeStr = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.password;
                if(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.password == VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.guestCode
                    && !string.IsNullOrEmpty(VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.AuthenticationCode))
                {
                    secondCodeStr = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.AuthenticationCode;
                }
            }
            return $"<align=\"center\"><size=70%><color=#5B5B5B>{LanguageManager.Instance.GetTextValue("STRING_RoomID")}\r\n" +
                   $"<size=100%><color=#333333>{VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId}\r\n" +
                   $"<size=70%><color=#5B5B5B>{LanguageManager.Instance.GetTextValue(secondTitleKey)}\r\n" +
                   $"<size=100%><color=#333333>{secondCodeStr}";
        }

        /// <summary>
        /// Only logs; the OK button needs no further action.
        /// </summary>
        private void OnRoomInfoConfirmedClick()
        {
            Debug.Log($"[PDSRoomInfoFunction::OnRoomInfoConfirmedClick]");
        }

        /// <summary>
        /// Opens the host-code dialog under its own id; its second button, labelled with the
        /// guest-code key, calls ShowRoomInfoDialog to return to the guest view.
        /// </summary>
        private void OnToHostCodeClick()
        {
            Debug.Log($"[PDSRoomInfoFunction::OnToHostCodeClick]");
            VRMeetingDialogManager.instance.OpenDialog("RoomInfoForHostCodeDialogue",
                VRMeetingDialogManager.DialogPriority.Info,
                                                       VRMeetingDialogManager.DialogType.ConfirmCancel,
                                                       "STRING_MessageMenu_Title_RoomInformation",
                                                       CompileRoomInfoMsg(true),
                                                       "STRING_MessageMenu_Btn_OK",
                                                       "STRING_GuestCode",
                                                       OnRoomInfoConfirmedClick,
                                                       ShowRoomInfoDialog,
                                                       true,
                                                       false,
                                                       null);
        }
    }
}
