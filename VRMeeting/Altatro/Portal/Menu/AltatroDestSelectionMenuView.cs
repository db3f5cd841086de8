/*
 * Switches the destination ring's pointer targets on or off. One call enables or disables the
 * ring's collider, and the other sets every destination button's interactable flag. Both calls do
 * nothing when the serialized reference is unassigned, and null entries in the button array are
 * skipped, so a partly filled inspector list still works.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VRMeeting.Altatro.Portal.Menu
{
    /// <summary>
    /// The ring of destinations round the Altatro portal: its buttons and the ring's collider, which stop taking the
    /// pointer while the user pulls the portal's ring to close it.
    /// </summary>
    public class AltatroDestSelectionMenuView : VRMeeting.Menu.MenuView
    {
        [SerializeField]
        private Collider destMenuRingCollider;
        [SerializeField]
        private Button[] destButtons;

        public void SetDestMenuRingColliderActive(bool isActive)
        {
            if (destMenuRingCollider != null)
            {
                destMenuRingCollider.enabled = isActive;
            }
        }

        public void SetAllDestBtnsEnable(bool isEnable)
        {
            if (destButtons == null)
            {
                return;
            }
            foreach (Button button in destButtons)
            {
                if (button != null)
                {
                    button.interactable = isEnable;
                }
            }
        }
    }
}
