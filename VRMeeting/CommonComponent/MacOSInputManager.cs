/*
 * Feeds mouse buttons into IInputManager's controller queries for the macOS build. A query first
 * checks IsDisableInput and then the InputEnabled flag of the requested hand's
 * MacOSControllerManager. Both managers arrive through SetPlatformControllerManagers, which has to
 * run before any query. The right hand, and any Hand value except LEFT, reads the mouse: trigger
 * as primary, application menu as secondary, touch pad and grip as middle. Touch queries, the
 * trigger value and the axis give neutral results. GetTouchPadDirection depends on GetPressDown
 * and GetTouchPadAxis rather than on Input directly.
 */
using UnityEngine;

namespace CommonComponent
{
    public class MacOSInputManager : IInputManager
    {
        /// <summary>
        /// Remain null until SetPlatformControllerManagers fills them. Every query reads
        /// InputEnabled from the one for its hand.
        /// </summary>
        private MacOSControllerManager macOSLeftControllerManager = null;
        private MacOSControllerManager macOSRightControllerManager = null;

        #region override function
        /// <summary>
        /// Both hands are reported ready unconditionally, regardless of the managers.
        /// </summary>
        protected override bool IsLeftControllerReady()
        {
            return true;
        }

        protected override bool IsRightControllerReady()
        {
            return true;
        }

        protected override void SetPlatformControllerManagers(IControllerManager leftControllerManager, IControllerManager rightControllerManager)
        {
            // The 'as' casts leave null for a manager of another type. A query for that hand would
            // then throw at InputEnabled, so both must be MacOSControllerManager instances.
            macOSLeftControllerManager = leftControllerManager as MacOSControllerManager;
            macOSRightControllerManager = rightControllerManager as MacOSControllerManager;
        }

        /// <summary>
        /// Input.GetMouseButtonDown is true only in the frame of the press, so a held button counts
        /// once.
        /// </summary>
        public override bool GetPressDown(ButtonId buttonId, Hand handId)
        {
            // Checked before the per-hand gates; while it is set, every button reads false.
            if (IsDisableInput == true)
            {
                return false;
            }

            //for disable to control when focus lost
            if (handId == Hand.LEFT && false == macOSLeftControllerManager.InputEnabled)
            {
                return false;
            }

            // Each hand has its own gate, so disabling the left manager does not affect right-hand
            // input. Only the requested hand's manager is dereferenced.
            if (handId == Hand.RIGHT && false == macOSRightControllerManager.InputEnabled)
            {
                return false;
            }

            switch (handId)
            {
                // LEFT maps to no mouse button, so left-hand queries return false after the gates.
                case Hand.LEFT:
                    {
                        break;
                    }
                case Hand.RIGHT:
                // default falls into the RIGHT branch, so every Hand value but LEFT reads the
                // mouse. Example: GetPressDown(GRIP, Hand.RIGHT) is true in the frame the middle
                // button is clicked and false on later frames while it is held.
                default:
                    {
                        if (buttonId == ButtonId.APPLICATION_MENU)
                        {
                            return Input.GetMouseButtonDown(1);
                        }
                        else if (buttonId == ButtonId.TRIGGER)
                        {
                            return Input.GetMouseButtonDown(0);
                        }
                        else if (buttonId == ButtonId.TOUCH_PAD || buttonId == ButtonId.GRIP)
                        {
                            // Grip and touch pad both map to the middle button, so they are
                            // indistinguishable here.
                            return Input.GetMouseButtonDown(2);
                        }
                        // Any other ButtonId leaves the switch and returns false.
                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Uses the same gates and mapping, but Input.GetMouseButton stays true every frame the
        /// button is down. GetTouchPadAxis uses this as its press check.
        /// </summary>
        public override bool GetPress(ButtonId buttonId, Hand handId)
        {
            if (IsDisableInput == true)
            {
                return false;
            }

            //for disable to control when focus lost
            if (handId == Hand.LEFT && false == macOSLeftControllerManager.InputEnabled)
            {
                return false;
            }

            if (handId == Hand.RIGHT && false == macOSRightControllerManager.InputEnabled)
            {
                return false;
            }

            switch (handId)
            {
                case Hand.LEFT:
                    {
                        break;
                    }
                case Hand.RIGHT:
                default:
                    {
                        if (buttonId == ButtonId.APPLICATION_MENU)
                        {
                            return Input.GetMouseButton(1);
                        }
                        else if (buttonId == ButtonId.TRIGGER)
                        {
                            return Input.GetMouseButton(0);
                        }
                        else if (buttonId == ButtonId.TOUCH_PAD || buttonId == ButtonId.GRIP)
                        {
                            return Input.GetMouseButton(2);
                        }
                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Release counterpart: Input.GetMouseButtonUp is true only in the frame the button comes
        /// up.
        /// </summary>
        public override bool GetPressUp(ButtonId buttonId, Hand handId)
        {
            if (IsDisableInput == true)
            {
                return false;
            }

            //for disable to control when focus lost
            if (handId == Hand.LEFT && false == macOSLeftControllerManager.InputEnabled)
            {
                return false;
            }

            if (handId == Hand.RIGHT && false == macOSRightControllerManager.InputEnabled)
            {
                return false;
            }

            switch (handId)
            {
                case Hand.LEFT:
                    {
                        break;
                    }
                case Hand.RIGHT:
                default:
                    {
                        if (buttonId == ButtonId.APPLICATION_MENU)
                        {
                            return Input.GetMouseButtonUp(1);
                        }
                        else if (buttonId == ButtonId.TRIGGER)
                        {
                            return Input.GetMouseButtonUp(0);
                        }
                        else if (buttonId == ButtonId.TOUCH_PAD || buttonId == ButtonId.GRIP)
                        {
                            return Input.GetMouseButtonUp(2);
                        }
                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Neither hand branch maps a touch, so once the gates pass the result is always false.
        /// </summary>
        public override bool GetTouchUp(ButtonId buttonId, Hand handId)
        {
            if (IsDisableInput == true)
            {
                return false;
            }

            //for disable to control when focus lost
            if (handId == Hand.LEFT && false == macOSLeftControllerManager.InputEnabled)
            {
                return false;
            }

            if (handId == Hand.RIGHT && false == macOSRightControllerManager.InputEnabled)
            {
                return false;
            }

            switch (handId)
            {
                case Hand.LEFT:
                    {
                        break;
                    }
                case Hand.RIGHT:
                default:
                    {
                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Follows GetTouchUp: false for every hand and button.
        /// </summary>
        public override bool GetTouch(ButtonId buttonId, Hand handId)
        {
            if (IsDisableInput == true)
            {
                return false;
            }

            //for disable to control when focus lost
            if (handId == Hand.LEFT && false == macOSLeftControllerManager.InputEnabled)
            {
                return false;
            }

            if (handId == Hand.RIGHT && false == macOSRightControllerManager.InputEnabled)
            {
                return false;
            }

            switch (handId)
            {
                case Hand.LEFT:
                    {
                        break;
                    }
                case Hand.RIGHT:
                default:
                    {
                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Returns false for all inputs, the same as the other touch queries.
        /// </summary>
        public override bool GetTouchDown(ButtonId buttonId, Hand handId)
        {
            if (IsDisableInput == true)
            {
                return false;
            }

            //for disable to control when focus lost
            if (handId == Hand.LEFT && false == macOSLeftControllerManager.InputEnabled)
            {
                return false;
            }

            if (handId == Hand.RIGHT && false == macOSRightControllerManager.InputEnabled)
            {
                return false;
            }

            switch (handId)
            {
                case Hand.LEFT:
                    {
                        break;
                    }
                case Hand.RIGHT:
                default:
                    {
                        break;
                    }
            }

            return false;
        }

        /// <summary>
        /// Returns a direction only in the frame the middle button goes down. The axis signs pick
        /// the quadrant and the larger absolute component picks between its two directions.
        /// Example: axis (-0.7, -0.4) takes the x&lt;0, y&lt;0 branch, and 0.7 &gt; 0.4 gives LEFT.
        /// Equal magnitudes fall to the vertical direction, since the comparison is strict.
        /// </summary>
        public override TouchPadDirection GetTouchPadDirection(Hand handId)
        {
            // GetPressDown already enforces the disable flag and the per-hand gates, so a blocked
            // hand returns NONE at this point.
            if (false == GetPressDown(ButtonId.TOUCH_PAD, handId))
            {
                return TouchPadDirection.NONE;
            }

            //for disable to control when focus lost
            if (handId == Hand.LEFT && false == macOSLeftControllerManager.InputEnabled)
            {
                return TouchPadDirection.NONE;
            }

            if (handId == Hand.RIGHT && false == macOSRightControllerManager.InputEnabled)
            {
                return TouchPadDirection.NONE;
            }

            // GetTouchPadAxis checks GetPress, which also holds in the press-down frame, so past
            // the gates the axis is read.
            Vector2 axis = GetTouchPadAxis(handId);

            if (axis.x > 0 && axis.y > 0)
            {
                if (Mathf.Abs(axis.x) > Mathf.Abs(axis.y))
                {
                    return TouchPadDirection.RIGHT;
                }
                else
                {
                    return TouchPadDirection.UP;
                }
            }
            else if (axis.x > 0 && axis.y < 0)
            {
                if (Mathf.Abs(axis.x) > Mathf.Abs(axis.y))
                {
                    return TouchPadDirection.RIGHT;
                }
                else
                {
                    return TouchPadDirection.DOWN;
                }
            }
            else if (axis.x < 0 && axis.y > 0)
            {
                if (Mathf.Abs(axis.x) > Mathf.Abs(axis.y))
                {
                    return TouchPadDirection.LEFT;
                }
                else
                {
                    return TouchPadDirection.UP;
                }
            }
            else if (axis.x < 0 && axis.y < 0)
            {
                if (Mathf.Abs(axis.x) > Mathf.Abs(axis.y))
                {
                    return TouchPadDirection.LEFT;
                }
                else
                {
                    return TouchPadDirection.DOWN;
                }
            }

            // An axis with a zero component, Vector2.zero among them, matches no strict-sign
            // branch and returns NONE.
            return TouchPadDirection.NONE;
        }

        /// <summary>
        /// Returns zero for every hand, with no press check or gating.
        /// </summary>
        public override Vector2 GetTouchPadAxisWithoutPressCheck(Hand handId)
        {
            return Vector2.zero;
        }

        /// <summary>
        /// Returns zero unless GetPress reports the touch pad held. The axis is passed on only
        /// while the middle button is down and the hand's gates allow it.
        /// </summary>
        public override Vector2 GetTouchPadAxis(Hand handId)
        {
            if (false == GetPress(ButtonId.TOUCH_PAD, handId))
            {
                return Vector2.zero;
            }

            return GetTouchPadAxisWithoutPressCheck(handId);
        }

        /// <summary>
        /// Every path returns 0: the gates return early with it and the hand switch falls through
        /// to it, so no analog trigger level is given.
        /// </summary>
        public override float GetTriggerValue(Hand handId)
        {
            if (IsDisableInput == true)
            {
                return 0f;
            }

            //for disable to control when focus lost
            if (handId == Hand.LEFT && false == macOSLeftControllerManager.InputEnabled)
            {
                return 0f;
            }

            if (handId == Hand.RIGHT && false == macOSRightControllerManager.InputEnabled)
            {
                return 0f;
            }

            switch (handId)
            {
                case Hand.LEFT:
                    {
                        break;
                    }
                case Hand.RIGHT:
                default:
                    {
                        break;
                    }
            }

            return 0f;
        }

        /// <summary>
        /// There is nothing to poll each frame; the queries read Unity's Input directly when
        /// called.
        /// </summary>
        protected override void UpdateVRDevices()
        {
        }

        private ButtonId MapButton(ulong buttonMask)
        {
            return ButtonId.TRIGGER; // Only use trigger now
        }

        private ulong MapButtonInverse(ButtonId buttonId)
        {
            ulong buttonInverse = 0;

            return buttonInverse;
        }
        #endregion
    }
}
