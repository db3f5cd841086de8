using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// Name card shown above an avatar.
    /// </summary>
    public class NameCardController : MonoBehaviour
    {
        /// <summary>
        /// When name cards are shown; the first three are the choices of the general settings menu, in its order.
        /// </summary>
        public enum VisibilityMode
        {
            AlwaysShow,
            Automatic,
            AlwaysHide,
            RealIdentity_And_ShowDefaultNameCard,
            RealIdentity_And_IgnoreDefaultNameCard,
            RealIdentity_And_OnlyShowBFbuttonPressCard,
            AllTheTime = AlwaysShow,
        }
    }
}
