/*
 * Asks for a model window to be closed, naming the hand that pressed close, the window's
 * GameObject and an untyped extra value.
 */
using UnityEngine;

namespace VRMeeting.Events.NORVATEC.UI.ContentWindow
{
    /// <summary>
    /// The NORVATEC room's model window asks to be closed (by the hand that pressed close).
    /// </summary>
    public class NORVATECCloseModelWindowEvent
    {
        public readonly CommonComponent.Hand CloseHand;
        /// <summary>
        /// The GameObject of the window to close, so the listener need not search for it.
        /// </summary>
        public readonly GameObject TargetGameObject;
        /// <summary>
        /// Typed as object, so a receiver must cast it to whatever the sender put in.
        /// </summary>
        public readonly object OtherInfo;

        public NORVATECCloseModelWindowEvent(CommonComponent.Hand inCloseHand, GameObject inTargetGo, object inOtherInfo)
        {
            CloseHand = inCloseHand;
            TargetGameObject = inTargetGo;
            OtherInfo = inOtherInfo;
        }
    }
}
