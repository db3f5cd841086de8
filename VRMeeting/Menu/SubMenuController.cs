/*
 * Base for menus opened from another menu for one hand; Init, OnHandAssigned and OnDestroy do
 * nothing here, and hand stays RIGHT unless a subclass changes it.
 */
using CommonComponent;

namespace VRMeeting.Menu
{
    /// <summary>
    /// A menu opened from another menu for one hand: initialised by its parent and told which hand it belongs to.
    /// </summary>
    public abstract class SubMenuController : MenuController
    {
        /// <summary>The hand the sub menu belongs to.</summary>
        protected Hand hand = Hand.RIGHT;

        public virtual void Init()
        {
        }

        protected virtual void OnHandAssigned(Hand assignedHand)
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
