/*
 * A pointable lock toggle bound to one HostControlCommand. Hover enter, hover exit and the state
 * setters all go through UpdateBtnState, which picks the state visual from btnState, hover and
 * host mode. A press is forwarded as the button's command to the one listener set by
 * AddEventListener, but only while the button is enabled. SetEnable also switches the collider, so
 * a disabled button stops receiving pointer input. Pressing does not change the lock state here;
 * the listener decides and calls SetLocked.
 */
using UnityEngine;
using CommonComponent;
using System;
using VRMeeting.UI;

namespace VRMeeting.NORVATEC.UI.Panel.HostControl
{
    public class NORVATECPanelHostControlLockBtn : PointableWidget
    {
        [SerializeField]
        protected GameObject normalStateObj;


        [SerializeField]
        protected GameObject hoverStateObj;


        [SerializeField]
        protected GameObject lockedStateObj;


        [SerializeField]
        protected GameObject lockedHoverStateObj;

        [SerializeField]
        protected GameObject disableStateObj;

        [SerializeField]
        protected GameObject disableLockedStateObj;

        [SerializeField]
        protected Collider btnCollider;

        [SerializeField]
        protected bool isEnable = true;

        [SerializeField]
        protected HostControlCommand triggerCommand;

        /// <summary>
        /// A single callback: AddEventListener replaces any earlier one.
        /// </summary>
        [SerializeField]
        protected Action<HostControlCommand> onClickEvent;


        [SerializeField]
        protected BtnState btnState;

        /// <summary>
        /// Set only through IsHostMode; while false, the disabled visuals are used if they are
        /// assigned.
        /// </summary>
        protected bool isHostMode;

        public override void OnEverySingleHandHoverEnter(Hand inHand, InputInfo inInputInfo)
        {
            base.OnEverySingleHandHoverEnter(inHand, inInputInfo);
            UpdateBtnState(true);
        }

        public override void OnEverySingleHandHoverExit(Hand inHand, InputInfo inInputInfo)
        {
            base.OnEverySingleHandHoverExit(inHand, inInputInfo);
            UpdateBtnState(false);
        }

        protected virtual void UpdateBtnState(bool isHover)
        {
            // The disabled branch runs only when a disabled visual exists; without one, non-host
            // mode falls through to the normal hover and idle visuals.
            if (!isHostMode && disableStateObj != null)
            {
                normalStateObj.SetActive(false);
                hoverStateObj.SetActive(false);
                lockedStateObj.SetActive(false);
                lockedHoverStateObj.SetActive(false);

                disableStateObj.SetActive(btnState == BtnState.Normal);
                disableLockedStateObj.SetActive(btnState == BtnState.Locked);
                
            }
            else
            {
                // Hover shows the hover variant of the current state and idle shows the plain
                // variant; the disabled visuals are hidden in both cases.
                if (isHover)
                {
                    normalStateObj.SetActive(false);
                    hoverStateObj.SetActive(btnState == BtnState.Normal);
                    lockedStateObj.SetActive(false);
                    lockedHoverStateObj.SetActive(btnState == BtnState.Locked);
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
                    normalStateObj.SetActive(btnState == BtnState.Normal);
                    hoverStateObj.SetActive(false);
                    lockedStateObj.SetActive(btnState == BtnState.Locked);
                    lockedHoverStateObj.SetActive(false);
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

        public void OnPressDown(Hand hand, InputInfo info)
        {
            // isEnable starts from its serialized default and is then kept in step with the
            // collider by SetEnable.
            if (isEnable)
            {
                onClickEvent.Invoke(triggerCommand);
            }
        }

        public void SetEnable(bool isEnable)
        {
            this.isEnable = isEnable;
            if (btnCollider != null)
            {
                btnCollider.enabled = isEnable;
            }

        }

        public void SetLocked(bool isLock)
        {
            // Any false resets to Normal. The redraw uses the idle look even if a hand is still
            // hovering, and stays so until the next hover event.
            btnState = isLock ? BtnState.Locked : BtnState.Normal;
            UpdateBtnState(false);
        }

        public void AddEventListener(Action<HostControlCommand> clickEvent)
        {
            onClickEvent = clickEvent;
        }

        public HostControlCommand TriggerCommand
        {
            get
            {
                return triggerCommand;
            }
        }

        public bool IsLocked
        {
            get
            {
                // True only for Locked, so a subclass's PartialLock state reads as unlocked.
                return btnState == BtnState.Locked;
            }
        }

        public bool IsHostMode
        {
            set
            {
                isHostMode = value;
                // Redraws at once, so changing mode swaps between the disabled and the active
                // visuals.
                UpdateBtnState(false);
            }
        }
    }
}
