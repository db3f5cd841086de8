/*
 * Controls the room settings panel: it shows and hides the panel and sets which buttons are
 * visible, enabled or pressed for table size, table sharing, clearing the room and permanent-room
 * options. It only changes button state, and callers decide when each state applies.
 * InitializeMenu resets the share buttons and shows the permanent-room options only when the
 * signed-in account created the current room. The permanent-room fields use null-conditional
 * calls, so they may be left unassigned.
 */
using CommonComponent;
using TMPro;
using UnityEngine;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.Table;

namespace VRMeeting.PDS.UI.Panel
{
    public class PDSPanelRoomSettingView : MonoBehaviour
    {
        [SerializeField] private InteractButton settingBtn;
        [SerializeField] private InteractButton smallTableBtn;
        [SerializeField] private InteractButton mediumTableBtn;
        [SerializeField] private InteractButton largeTableBtn;
        [SerializeField] private InteractButton auditoriumTableBtn;
        [SerializeField] private InteractButton shareTableBtn;
        [SerializeField] private InteractButton unshareTableBtn;
        [SerializeField] private InteractButton clearRoomBtn;

        [SerializeField] private GameObject permenantSettingRoot;
        [SerializeField] private InteractButton turnOnPermanentBtn;
        [SerializeField] private InteractButton turnOffPermanentBtn;

        [SerializeField] private TMP_Text sharingNameText;
        [SerializeField] private TMP_Text sharingText;

        [SerializeField] private GameObject overlayObj;

        public void OpenPanel()
        {
            if(!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
            }
        }

        public void ClosePanel()
        {
            if (this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Always starts with the share button shown and the unshare button hidden, whatever state
        /// was left from before.
        /// </summary>
        public void InitializeMenu()
        {
            if (!shareTableBtn.gameObject.activeSelf)
            {
                shareTableBtn.gameObject.SetActive(true);
            }
            if(unshareTableBtn.gameObject.activeSelf)
            {
                unshareTableBtn.gameObject.SetActive(false);
            }

            // The creator is read from the current file room in the session data and compared
            // against the signed-in account.
            if(SocialManager.instance.IsSignInAccount(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.creator))
            {
                Debug.Log($"[PDSPanelRoomSettingView::InitializeMenu] client is room creator");
                permenantSettingRoot?.SetActive(true);
            }
            else
            {
                Debug.Log($"[PDSPanelRoomSettingView::InitializeMenu] client is not room creator");
                permenantSettingRoot?.SetActive(false);
            }
        }

        public void SetSettingBtnActive(bool isActive)
        {
            if (settingBtn.gameObject.activeSelf != isActive)
            {
                settingBtn.gameObject.SetActive(isActive);
            }
        }

        public void SetSettingBtnEnable(bool isEnable)
        {
            settingBtn.SetBtnEnable(isEnable);
            settingBtn.SetColliderEnable(isEnable);
        }

        /// <summary>
        /// Normal and Preview both show the share button, and only Preview makes it clickable.
        /// Shared swaps to the unshare button. Disabled greys out whichever of the two is visible
        /// without changing which one is shown.
        /// </summary>
        public void SetShareBtnState(ShareState shareState)
        {
            switch (shareState)
            {
                case ShareState.Normal:
                    if (!shareTableBtn.gameObject.activeSelf)
                    {
                        shareTableBtn.gameObject.SetActive(true);
                    }
                    if (unshareTableBtn.gameObject.activeSelf)
                    {
                        unshareTableBtn.gameObject.SetActive(false);
                    }
                    shareTableBtn.SetBtnEnable(false);
                    break;
                case ShareState.Preview:
                    if (!shareTableBtn.gameObject.activeSelf)
                    {
                        shareTableBtn.gameObject.SetActive(true);
                    }
                    if (unshareTableBtn.gameObject.activeSelf)
                    {
                        unshareTableBtn.gameObject.SetActive(false);
                    }
                    shareTableBtn.SetBtnEnable(true);
                    break;
                case ShareState.Shared:
                    if (shareTableBtn.gameObject.activeSelf)
                    {
                        shareTableBtn.gameObject.SetActive(false);
                    }
                    if (!unshareTableBtn.gameObject.activeSelf)
                    {
                        unshareTableBtn.gameObject.SetActive(true);
                    }
                    unshareTableBtn.SetBtnEnable(true);
                    break;
                case ShareState.Disabled:
                    if (shareTableBtn.gameObject.activeSelf)
                    {
                        shareTableBtn.SetBtnEnable(false);
                    }
                    if (unshareTableBtn.gameObject.activeSelf)
                    {
                        unshareTableBtn.SetBtnEnable(false);
                    }
                    break;
                default:
                    Debug.LogError($"[SetShareBtnState] shareState not handled:{shareState}");
                    break;
            }

        }

        /// <summary>
        /// Presses the one button that matches the size and releases the others. A size outside
        /// these four releases all of them.
        /// </summary>
        public void HighlightTableButton(TableSize size)
        {
            smallTableBtn.ForceBtnStateToPressed(size == TableSize.Small);
            mediumTableBtn.ForceBtnStateToPressed(size == TableSize.Medium);
            largeTableBtn.ForceBtnStateToPressed(size == TableSize.Large);
            auditoriumTableBtn.ForceBtnStateToPressed(size == TableSize.Auditorium);
        }

        public void DisableAllTableOptions()
        {
            smallTableBtn.SetBtnEnable(false);
            mediumTableBtn.SetBtnEnable(false);
            largeTableBtn.SetBtnEnable(false);
            auditoriumTableBtn.SetBtnEnable(false);
        }

        public void EnableAllTableOptions()
        {
            smallTableBtn.SetBtnEnable(true);
            mediumTableBtn.SetBtnEnable(true);
            largeTableBtn.SetBtnEnable(true);
            auditoriumTableBtn.SetBtnEnable(true);
        }

        /// <summary>
        /// Toggles the text components rather than their GameObjects, so the name text only changes
        /// its string while the label stays in place.
        /// </summary>
        public void ShowOtherIsSharingMsg(string ownerName)
        {
            sharingText.enabled = true;
            sharingNameText.enabled = true;
            sharingNameText.text = ownerName;
        }

        public void HideOtherIsSharingMsg()
        {
            sharingText.enabled = false;
            sharingNameText.enabled = false;
        }

        public void SetClearRoomBtnEnable(bool isEnable)
        {
            clearRoomBtn.SetBtnEnable(isEnable);
        }

        /// <summary>
        /// Only calls SetActive when the state actually changes.
        /// </summary>
        public void SetOverlayActive(bool isActive)
        {
            if(overlayObj.activeSelf != isActive)
            {
                overlayObj.SetActive(isActive);
            }
        }

        /// <summary>
        /// Shows one of the two permanent-room buttons at a time. Either call is skipped when its
        /// button is unassigned.
        /// </summary>
        public void SwitchToTurnOnPermanentBtn()
        {
            turnOnPermanentBtn?.gameObject.SetActive(true);
            turnOffPermanentBtn?.gameObject.SetActive(false);
        }

        public void SwitchToTurnOffPermanentBtn()
        {
            turnOnPermanentBtn?.gameObject.SetActive(false);
            turnOffPermanentBtn?.gameObject.SetActive(true);
        }

        public void EnablePermanentBtns(bool inEnable)
        {
            turnOnPermanentBtn?.SetBtnEnable(inEnable);
            turnOffPermanentBtn?.SetBtnEnable(inEnable);
        }
    }
}
