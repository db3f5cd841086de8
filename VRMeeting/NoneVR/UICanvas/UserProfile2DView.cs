/*
 * Drives one participant's profile tile: the name text, the avatar snapshot image, and the mute,
 * recording, speaking, presenter, model-owner and pin icons. Awake gives the snapshot image its
 * own copy of its material, so a later avatar texture written into that material changes only this
 * tile. The mute and recording icons share space: showing the recording icon shrinks the mute icon
 * to zero scale and turns off its LayoutElement, and hiding it restores both. The helper-based
 * setters skip unassigned references, but SetNameVisible, the mute, recording, speaking and layout
 * setters, and Awake need their fields assigned.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;
using VRMeeting.Users;

namespace VRMeeting.NoneVR.UICanvas
{
    public class UserProfile2DView : MenuView
    {
        [SerializeField]
        private TextMeshProUGUI nameTextUGUI;
        [SerializeField]
        private Image snapshotImageUGUI;
        [SerializeField]
        private GameObject muteIcon;
        [SerializeField]
        private GameObject recordingIcon;
        [SerializeField]
        private LayoutElement[] layoutElements;
        [SerializeField]
        private GameObject layoutRoot;
        [SerializeField]
        private GameObject speakingImage;
        [SerializeField]
        private GameObject presenterIcon;
        [SerializeField]
        private GameObject modelOwnerIcon;
        [SerializeField]
        private GameObject pinIcon;
        /// <summary>
        /// Scale of the mute icon as authored, captured in Awake. It is restored whenever the icon
        /// is shown again after SetRecordingIconVisible set its scale to zero.
        /// </summary>
        private Vector3 muteIconOriginalScale = Vector3.one;

        private void Awake() {
            muteIconOriginalScale = muteIcon.transform.localScale;
            // Copies the material so that the avatar texture set later goes into this tile's own
            // instance and not into the asset that other images share.
            Material newSnapshotMat = new Material(snapshotImageUGUI.material);
            SetImageMaterial(snapshotImageUGUI, newSnapshotMat);
        }

        private void OnEnable() {
        }

        public void ChangeLanguage() {
        }

        public void SetName(string data) {
            SetText(nameTextUGUI, data);
        }

        public void SetNameVisible(bool value) {
            nameTextUGUI.enabled = value;
        }
        public bool IsNameVisible() {
            return nameTextUGUI.enabled;
        }

        /// <summary>
        /// Replaces the per-tile copy with the given material, so later avatar loads write into the
        /// material that was passed in.
        /// </summary>
        public void SetDefaultSnapshot(Material mat) {
            SetImageMaterial(snapshotImageUGUI, mat);
        }

        public void SetupAvatarTexture(User user, Texture2D defaultAvatarIcon) {
            if (snapshotImageUGUI == null) {
                Debug.LogError($"[UserProfile2DView::SetupAvatarTexture] Can't find image component");
                return;
            }
            // The material is captured here, so both callbacks write into this instance whenever
            // they run, even if the image's material is replaced in the meantime.
            Material material = snapshotImageUGUI.material;
            var success = new System.Action<Texture2D, int, bool>((texture, genderIdx, isDefaultAvatar) => {
                Debug.Log($"[UserProfile2DController::OnLoadedAvatarSucceed] name:{user.Profile.Name}, isDefault:{isDefaultAvatar}");
                VRMeetingAvatarSnapshotManager.SetupAvatarTexture(texture, material, genderIdx, isDefaultAvatar);
            });
            var failed = new System.Action<string>((errorMsg) => {
                Debug.LogError($"[UserProfile2DController::OnLoadedAvatarFailed] name:{user.Profile.Name}, msg:{errorMsg}");
                // On failure, the passed-in default icon is applied with gender index 1 and marked
                // as a default avatar.
                int genderIdx = 1;
                VRMeetingAvatarSnapshotManager.SetupAvatarTexture(defaultAvatarIcon, material, genderIdx, true);
            });
            VRMeetingAvatarSnapshotManager.instance.LoadAvatarSnapshot(user, success, failed);
        }

        public void SetMuteIconVisible(bool visible) {
            muteIcon.SetActive(visible);
            if (visible) {
                // Restores the scale in case SetRecordingIconVisible set it to zero. The
                // LayoutElement it turned off stays off until recording is hidden again.
                muteIcon.transform.localScale = muteIconOriginalScale;
            }
        }

        public void SetRecordingIconVisible(bool visible) {
            recordingIcon.SetActive(visible);
            if (visible) {
                // A zero scale hides the mute icon visually while it stays active, and its
                // LayoutElement is turned off at the same time.
                muteIcon.transform.localScale = Vector3.zero;
                SetLayoutElementActive(muteIcon, false);
            } else {
                muteIcon.transform.localScale = muteIconOriginalScale;
                SetLayoutElementActive(muteIcon, true);
            }
        }

        public void SetSpeaking(bool isSpeaking) {
            speakingImage.SetActive(isSpeaking);
        }

        public void SetLayoutVisible(bool value) {
            foreach (LayoutElement layout in layoutElements) {
                // Hidden elements are set to ignore layout before the root is toggled, so the
                // layout does not use them while the tile is hidden.
                layout.ignoreLayout = !value;
            }
            layoutRoot.SetActive(value);
        }

        private void SetLayoutElementActive(GameObject obj, bool value) {
            LayoutElement renderer = obj.GetComponent<LayoutElement>();
            // A missing LayoutElement is skipped, and the enabled flag is written only when it
            // actually changes.
            if (renderer != null && renderer.enabled != value) {
                renderer.enabled = value;
            }
        }

        public void SetPresenterIconVisible(bool value) {
            SetGameObjectActive(presenterIcon, value);
        }

        public void SetModelOwnerVisible(bool value) {
            SetGameObjectActive(modelOwnerIcon, value);
        }

        public void SetPinIconVisible(bool value) {
            SetGameObjectActive(pinIcon, value);
        }

        /// <summary>
        /// Returns the material instance itself, not a copy, so a caller that assigns it elsewhere
        /// shares this tile's avatar texture.
        /// </summary>
        public Material GetSnapshotMaterial() {
            return snapshotImageUGUI.material;
        }
        #region Helper method
        private void SetGameObjectActive(GameObject obj, bool value) {
            if (obj != null && obj.activeSelf != value) {
                obj.SetActive(value);
            }
        }

        private void SetText(TextMeshProUGUI textPro, string value) {
            if (textPro != null) {

                textPro.SetText(value);
            }
        }

        private void SetImageMaterial(Image img, Material mat) {
            if (img != null) {
                img.material = mat;
            }
        }
        #endregion
    }
}
