/*
 * Adds a third, partial-lock state to the host control lock button, and each state has a plain and
 * a hover object. UpdateBtnState activates the one object that matches btnState and the hover
 * flag. Outside host mode it shows only a disabled look. SetPartialLocked changes the state and
 * redraws it without hover.
 */
using UnityEngine;
using VRMeeting.UI;

namespace VRMeeting.PDS.UI.Panel.HostControl
{
    public class PDSPanelHostControlLockAllBtn : PDSPanelHostControlLockBtn
    {

        [SerializeField]
        protected GameObject partialLockedStateObj;


        [SerializeField]
        protected GameObject partialLockedHoverStateObj;


        protected override void UpdateBtnState(bool isHover)
        {
            // The disabled look needs both non-host mode and an assigned disableStateObj. Without
            // that object, a non-host button falls through to the normal branch below.
            if (!isHostMode && disableStateObj != null)
            {
                normalStateObj.SetActive(false);
                hoverStateObj.SetActive(false);
                lockedStateObj.SetActive(false);
                lockedHoverStateObj.SetActive(false);
                partialLockedStateObj.SetActive(false);
                partialLockedHoverStateObj.SetActive(false);

                disableStateObj.SetActive(btnState == BtnState.Normal);
                // Partial lock shares the disabled locked look with a full lock.
                disableLockedStateObj.SetActive(btnState == BtnState.Locked|| btnState== BtnState.PartialLock);

            }
            else
            {
                // While hovered, only the hover object of the current state is active and both
                // disabled objects are hidden.
                if (isHover)
                {
                    normalStateObj.SetActive(false);
                    hoverStateObj.SetActive(btnState == BtnState.Normal);
                    lockedStateObj.SetActive(false);
                    lockedHoverStateObj.SetActive(btnState == BtnState.Locked);
                    partialLockedStateObj.SetActive(false);
                    partialLockedHoverStateObj.SetActive(btnState == BtnState.PartialLock);
                    if (disableStateObj != null)
                    {
                        disableStateObj.SetActive(false);
                    }
                    if (disableLockedStateObj != null)
                    {
                        disableLockedStateObj.SetActive(false);
                    }


                }
                else
                {
                    // For example, btnState PartialLock without hover leaves only
                    // partialLockedStateObj active.
                    normalStateObj.SetActive(btnState == BtnState.Normal);
                    hoverStateObj.SetActive(false);
                    lockedStateObj.SetActive(btnState == BtnState.Locked);
                    lockedHoverStateObj.SetActive(false);
                    partialLockedStateObj.SetActive(btnState == BtnState.PartialLock);
                    partialLockedHoverStateObj.SetActive(false);
                    if (disableStateObj != null)
                    {
                        disableStateObj.SetActive(false);
                    }
                    if (disableLockedStateObj != null)
                    {
                        disableLockedStateObj.SetActive(false);
                    }
                }
            }
        }


        public void SetPartialLocked(bool isPartialLock)
        {
            // Passing false sets Normal, not Locked, so a fully locked button becomes Normal
            // through this call.
            btnState = isPartialLock ? BtnState.PartialLock : BtnState.Normal;
            // Always redraws in the non-hover look, whatever the pointer is doing.
            UpdateBtnState(false);
        }
    }
}
