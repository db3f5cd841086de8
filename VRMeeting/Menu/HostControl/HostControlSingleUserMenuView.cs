/*
 * Drives the visuals of one host-control row: the name label, the paired mute and lock buttons,
 * hover backgrounds, co-host buttons and a speak icon. Each pair shows one member at a time
 * through Switch methods that deactivate one object and activate the other. The Is…Active methods
 * read activeSelf back so callers can tell which side is showing. Most press-up handlers only log,
 * while the co-host ones call into the referenced HostControlSingleUserMenuController. Every
 * frame, Update enables only those button colliders whose bounds overlap the area set through
 * SetValidArea, so buttons outside that area have their colliders switched off.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;
using VRMeeting.HostControl;

namespace VRMeeting.Menu.HostControl
{
    public class HostControlSingleUserMenuView : MonoBehaviour
    {
        [SerializeField]
        private HostControlSingleUserMenuController menuController;

        [SerializeField]
        private TextMeshProUGUI userName;

        [SerializeField]
        private GameObject muteBtnGo;
        [SerializeField]
        private GameObject unMuteBtnGo;
        [SerializeField]
        private GameObject lockTeleportBtnGo;
        [SerializeField]
        private GameObject unLockTeleportBtnGo;
        [SerializeField]
        private GameObject lockShareBtnGo;
        [SerializeField]
        private GameObject unLockShareBtnGo;
        [SerializeField]
        private GameObject lockToSeatBtnGo;
        [SerializeField]
        private GameObject unLockToSeatBtnGo;

        [SerializeField]
        private GameObject muteBtnHoverBgGo;
        [SerializeField]
        private GameObject lockTeleportBtnHoverBgGo;
        [SerializeField]
        private GameObject lockSharingBtnHoverBgGo;
        [SerializeField]
        private GameObject lockToSeatBtnHoverBgGo;

        /// <summary>
        /// Checked every frame against validArea; each collider is enabled only while its bounds
        /// intersect that area.
        /// </summary>
        [SerializeField]
        private Collider[] buttonColliders;
        [SerializeField]
        private GameObject userSpeakIconGo;
        [SerializeField]
        private GameObject assignCoHostBtnGo;
        [SerializeField]
        private GameObject unAssignCoHostBtnGo;

        /// <summary>
        /// Null until SetValidArea is called; while it is null, Update logs an error and returns
        /// every frame.
        /// </summary>
        private Collider validArea;

        public void SetUserName(string inStr)
        {
            userName.text = inStr;
        }

        /// <summary>
        /// The hover backgrounds are null-checked, so they may be left unassigned. The mute and
        /// lock button objects used by the Switch, Hide and Is methods are not checked and must be
        /// assigned, or those calls throw.
        /// </summary>
        public void ShowMuteBtnHoverBgGo(bool inShow)
        {
            if (null != muteBtnHoverBgGo)
            {
                muteBtnHoverBgGo.SetActive(inShow);
            }
        }

        public void ShowLockTeleportBtnHoverBgGo(bool inShow)
        {
            if (null != lockTeleportBtnHoverBgGo)
            {
                lockTeleportBtnHoverBgGo.SetActive(inShow);
            }
        }

        public void ShowLockSharingBtnHoverBgGo(bool inShow)
        {
            if (null != lockSharingBtnHoverBgGo)
            {
                lockSharingBtnHoverBgGo.SetActive(inShow);
            }
        }

        public void ShowLockToSeatBtnHoverBgGo(bool inShow)
        {
            if (null != lockToSeatBtnHoverBgGo)
            {
                lockToSeatBtnHoverBgGo.SetActive(inShow);
            }
        }

        /// <summary>
        /// Deactivates the other member before activating this one, so only one button of the pair
        /// shows afterwards.
        /// </summary>
        public void SwitchToMuteBtn()
        {
            unMuteBtnGo.SetActive(false);
            muteBtnGo.SetActive(true);
        }

        public void SwitchToUnMuteBtn()
        {
            muteBtnGo.SetActive(false);
            unMuteBtnGo.SetActive(true);
        }

        public void SwitchToLockTeleportBtn()
        {
            unLockTeleportBtnGo.SetActive(false);
            lockTeleportBtnGo.SetActive(true);
        }

        public void SwitchToUnLockTeleportBtn()
        {
            lockTeleportBtnGo.SetActive(false);
            unLockTeleportBtnGo.SetActive(true);
        }

        public void SwitchToLockShareBtn()
        {
            unLockShareBtnGo.SetActive(false);
            lockShareBtnGo.SetActive(true);
        }

        public void SwitchToUnLockShareBtn()
        {
            lockShareBtnGo.SetActive(false);
            unLockShareBtnGo.SetActive(true);
        }

        public void SwitchToLockToSeatBtn()
        {
            unLockToSeatBtnGo.SetActive(false);
            lockToSeatBtnGo.SetActive(true);
        }

        public void SwitchToUnLockToSeatBtn()
        {
            lockToSeatBtnGo.SetActive(false);
            unLockToSeatBtnGo.SetActive(true);
        }

        /// <summary>
        /// Both co-host objects are null-checked, so a row with either or both unassigned still
        /// works.
        /// </summary>
        public void SwitchToAssignCoHostBtn()
        {
            if (null != assignCoHostBtnGo)
            {
                assignCoHostBtnGo.SetActive(true);
            }
            if (null != unAssignCoHostBtnGo)
            {
                unAssignCoHostBtnGo.SetActive(false);
            }
        }

        public void SwitchToUnAssignCoHostBtn()
        {
            if (null != assignCoHostBtnGo)
            {
                assignCoHostBtnGo.SetActive(false);
            }

            if (null != unAssignCoHostBtnGo)
            {
                unAssignCoHostBtnGo.SetActive(true);
            }
        }

        /// <summary>
        /// Hides all eight mute and lock buttons and leaves the co-host buttons and hover
        /// backgrounds unchanged. Afterwards both Is…Active methods of every pair return false.
        /// </summary>
        public void HideAllLockBtns()
        {
            muteBtnGo.SetActive(false);
            unMuteBtnGo.SetActive(false);
            lockTeleportBtnGo.SetActive(false);
            unLockTeleportBtnGo.SetActive(false);
            lockShareBtnGo.SetActive(false);
            unLockShareBtnGo.SetActive(false);
            lockToSeatBtnGo.SetActive(false);
            unLockToSeatBtnGo.SetActive(false);
        }

        public void OnMuteBtnPressUp()
        {
            Debug.Log("[HostControlSingleUserMenuView][OnMuteBtnPressUp]");
        }
        public void OnUnMuteBtnPressUp()
        {
            Debug.Log("[HostControlSingleUserMenuView][OnUnMuteBtnPressUp]");
        }

        public void OnLockTeleportBtnPressUp()
        {
            Debug.Log("[HostControlSingleUserMenuView][OnLockTeleportBtnPressUp]");
        }

        public void OnUnLockTeleportBtnPressUp()
        {
            Debug.Log("[HostControlSingleUserMenuView][OnUnLockTeleportBtnPressUp]");
            // Shows the lock-to-seat button and hides unlock-to-seat; the teleport pair itself is
            // not switched here.
            SwitchToLockToSeatBtn();
        }

        public void OnLockShareBtnPressUp()
        {
            Debug.Log("[HostControlSingleUserMenuView][OnLockShareBtnPressUp]");
        }

        public void OnUnLockShareBtnPressUp()
        {
            Debug.Log("[HostControlSingleUserMenuView][OnUnLockShareBtnPressUp]");
        }

        public void OnLockToSeatBtnPressUp()
        {
            Debug.Log("[HostControlSingleUserMenuView][OnLockToSeatBtnPressUp]");
            // Also runs the teleport-lock press handler, which only logs, and then shows
            // unlock-teleport in place of lock-teleport.
            OnLockTeleportBtnPressUp();
            SwitchToUnLockTeleportBtn();
        }

        public void OnUnLockToSeatBtnPressUp()
        {
            Debug.Log("[HostControlSingleUserMenuView][OnUnLockToSeatBtnPressUp]");
        }

        /// <summary>
        /// Forwards to the controller; the co-host buttons are not switched here.
        /// </summary>
        public void OnAssignCoHostBtnPressUp()
        {
            Debug.Log("[HostControlSingleUserMenuView][OnAssignCoHostBtnPressUp]");
            menuController.ShowAddOneOnHostTab();
        }

        public void OnUnAssignCoHostBtnPressUp()
        {
            Debug.Log("[HostControlSingleUserMenuView][OnUnAssignCoHostBtnPressUp]");
            menuController.ShowAddOneOnParticipantTab();
        }

        /// <summary>
        /// activeSelf reads the object's own flag, so this returns true even when a parent is
        /// inactive.
        /// </summary>
        public bool IsMuteBtnActive()
        {
            return muteBtnGo.activeSelf;
        }

        public bool IsUnMuteBtnActive()
        {
            return unMuteBtnGo.activeSelf;
        }

        public bool IsLockTeleportBtnActive()
        {
            return lockTeleportBtnGo.activeSelf;
        }

        public bool IsUnLockTeleportBtnActive()
        {
            return unLockTeleportBtnGo.activeSelf;
        }

        public bool IsLockShareBtnActive()
        {
            return lockShareBtnGo.activeSelf;
        }

        public bool IsUnLockShareBtnActive()
        {
            return unLockShareBtnGo.activeSelf;
        }

        public bool IsLockToSeatBtnActive()
        {
            return lockToSeatBtnGo.activeSelf;
        }

        public bool IsUnLockToSeatBtnActive()
        {
            return unLockToSeatBtnGo.activeSelf;
        }

        public void SetValidArea(Collider inCollider)
        {
            validArea = inCollider;
        }

        /// <summary>
        /// Runs once per frame for every collider, writing enabled only when it needs to change.
        /// </summary>
        void Update()
        {
            for (int i = 0; i < buttonColliders.Length; ++i)
            {
                // The null check sits inside the loop, so with an empty buttonColliders array
                // nothing is logged.
                if (null == validArea)
                {
                    Debug.LogError("[HostControlSingleUserMenuView][Update] Please assign validArea");
                    return;
                }

                // Compares axis-aligned world bounds, so a partial overlap is enough to enable the
                // collider. For example, a button half inside the area stays pressable.
                if (true == buttonColliders[i].bounds.Intersects(validArea.bounds))
                {
                    if (false == buttonColliders[i].enabled)
                    {
                        buttonColliders[i].enabled = true;
                    }
                }
                else
                {
                    if (true == buttonColliders[i].enabled)
                    {
                        buttonColliders[i].enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Null-checked, so a row without a speak icon ignores the call apart from the log.
        /// </summary>
        public void ShowUserSpeakIcon(bool inShow)
        {
            Debug.Log("[HostControlSingleUserMenuView][ShowUserSpeakIcon] inShow : " + inShow);
            if (null != userSpeakIconGo)
            {
                userSpeakIconGo.SetActive(inShow);
            }
        }
    }
}
