/*
 * Renders one row of the participant list: name, avatar material, the presenter, model-owner, pin
 * and speaking icons, and a private talk button with a localized hint. The hint is shown only
 * while the button is interactable. Icon and text setters skip unassigned references and call
 * SetActive only when the state actually differs.
 */
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;

namespace VRMeeting.NoneVR.UICanvas
{
    public class ViewerPrivateTalkUserItemView : MenuView
    {
        [SerializeField]
        private TextMeshProUGUI nameText; 
        [SerializeField]
        private TextMeshProUGUI talkButtonHintText;
        [SerializeField]
        private Image avatarIconImage;
        [SerializeField]
        private Button talkButton;
        [SerializeField]
        private GameObject presenterIcon;
        [SerializeField]
        private GameObject modelOwnerIcon;
        [SerializeField]
        private GameObject pinIcon;
        [SerializeField]
        private GameObject speakingImage;

        public void OnLanguageChange() {
            SetText(talkButtonHintText, LanguageManager.Instance.GetTextValue("STRING_Viewer_ParticipantList_PrivateTalk_BtnHnit"));
        }
        public void SetPrivateTalkButtonHintTextVisible(bool value) 
        {
            // Showing the hint needs an interactable button, so a true value with a disabled
            // button hides the hint. The call does nothing when the hint already has the requested
            // state, and talkButton must be assigned whenever value is true.
            if(talkButtonHintText != null  && talkButtonHintText.gameObject != null && talkButtonHintText.gameObject.activeSelf != value)
            {
                if (value && talkButton.interactable)
                {
                    talkButtonHintText.gameObject.SetActive(value);
                }
                else 
                {
                    talkButtonHintText.gameObject.SetActive(false);
                }
            }
        }
        public void SetUserName(string value) {
            SetText(nameText, value);
        }
        public void SetPresenterIconVisible(bool value) {
            SetGameObjectActive(presenterIcon, value);
        }

        public void SetModelOwnerVisible(bool value) {
            SetGameObjectActive(modelOwnerIcon, value);
        }

        public void SetPinIconVisible(bool value)
        {
            SetGameObjectActive(pinIcon, value);
        }
        public void SetSpeaking(bool isSpeaking) {
            SetGameObjectActive(speakingImage, isSpeaking);
        }

        public void SetPrivateButtonInteractable(bool value) {
            if (talkButton != null)
            {
                // Changing interactable does not update a hint that is already showing;
                // SetPrivateTalkButtonHintTextVisible must be called again for that.
                talkButton.interactable = value;
            }
        }

        public void SetSnapshotMaterial(Material mat)
        {
            if (avatarIconImage != null)
            {
                // Assigns the material instance itself, so every view using the same material
                // shows the same avatar texture.
                avatarIconImage.material = mat;
            }
        }

        public Material GetProfileSnapshotMaterial() {
            // Returns null when no avatar image is assigned.
            if (avatarIconImage == null) {
                return null;
            }
            return avatarIconImage.material;
        }
        #region Helper method
        private void SetText(TextMeshProUGUI textPro, string value)
        {
            if (textPro != null)
            {
                textPro.SetText(value);
            }
        }

        private void SetGameObjectActive(GameObject obj, bool value)
        {
            if (obj != null && obj.activeSelf != value)
            {
                obj.SetActive(value);
            }
        }
        #endregion
    }
}
