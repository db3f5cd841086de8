/*
 * Holds the page's widgets and offers setters for the controller to call. Every setter skips a
 * widget that is not assigned, so a prefab with missing references does not throw. The last room
 * status is remembered so OnLanguageChange can redraw it. The avatar texture arrives
 * asynchronously through the snapshot manager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;
using VRMeeting.Users;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// The 2D viewer's page before entering someone's personal office: the user's name and avatar, the office (owner,
    /// room id, password), the owner's status, the request button, a loading circle and an error message.
    /// </summary>
    public class RTMPersonalOfficeStateCanvasView : MenuView
    {
        [SerializeField]
        private TextMeshProUGUI userNameText;
        [SerializeField]
        private Image avatarImage;
        [SerializeField]
        private TextMeshProUGUI ownerNameText;
        [SerializeField]
        private TextMeshProUGUI roomIdText;
        [SerializeField]
        private TextMeshProUGUI roomPasswordText;
        [SerializeField]
        private TextMeshProUGUI roomStatusText;
        [SerializeField]
        private TextMeshProUGUI errorMessageText;
        [SerializeField]
        private Button requestButton;
        [SerializeField]
        private GameObject loadingCircle;

        /// <summary>
        /// Holds the last status passed to SetRoomStatus and starts as Unknown.
        /// </summary>
        private PersonalOfficeRoomStatus roomStatus = PersonalOfficeRoomStatus.Unknown;

        public void OnLanguageChange()
        {
            // Redraws from the stored status; the text shown is the enum's ToString() name, for
            // example DoNotDisturb.
            SetRoomStatus(roomStatus);
        }

        public void SetUserNameText(string value)
        {
            SetText(userNameText, value);
        }

        /// <summary>Shows the user's avatar snapshot (the default icon until it loads or when it fails).</summary>
        public void SetupAvatarTexture(User user, Texture2D defaultAvatarIcon)
        {
            if (avatarImage == null)
            {
                return;
            }
            // The material is captured once and both callbacks write into it. On success the
            // loaded texture is used; on error the default icon is passed with 1 and true.
            Material material = avatarImage.material;
            VRMeetingAvatarSnapshotManager.instance.LoadAvatarSnapshot(user,
                (texture, genderIdx, isDefaultAvatar) => VRMeetingAvatarSnapshotManager.SetupAvatarTexture(texture, material, genderIdx, isDefaultAvatar),
                errorMsg => VRMeetingAvatarSnapshotManager.SetupAvatarTexture(defaultAvatarIcon, material, 1, true));
        }

        public void SetRoomInfo(string ownerName, string roomId, string roomPassword)
        {
            SetText(ownerNameText, ownerName);
            SetText(roomIdText, roomId);
            SetText(roomPasswordText, roomPassword);
        }

        public void SetRoomStatus(PersonalOfficeRoomStatus status)
        {
            roomStatus = status;
            SetText(roomStatusText, status.ToString());
        }

        public void SetRequestButtonInteractable(bool value)
        {
            if (requestButton != null)
            {
                requestButton.interactable = value;
            }
        }

        public void SetErrorMessage(string message)
        {
            SetText(errorMessageText, message);
        }

        public void SetLoadingCircleVisible(bool value)
        {
            // Calls SetActive only when the state actually changes.
            if (loadingCircle != null && loadingCircle.activeSelf != value)
            {
                loadingCircle.SetActive(value);
            }
        }

        /// <summary>
        /// Shared null guard used by every text setter.
        /// </summary>
        private static void SetText(TextMeshProUGUI text, string value)
        {
            if (text != null)
            {
                text.text = value;
            }
        }
    }
}
