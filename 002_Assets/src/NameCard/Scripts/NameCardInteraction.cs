using CommonComponent;
using UnityEngine;
using VRMeeting.Events.NameCard;

namespace VRMeeting.NameCard
{
    /// <summary>
    /// On another user's body collider: pointing at the body forces that user's name card to show, pointing away lets
    /// it follow its visibility mode again.
    /// </summary>
    public class NameCardInteraction : MonoBehaviour
    {
        private string userId;
        private HoverInteractable interactable;

        public void SetUserId(string userId)
        {
            this.userId = userId;
        }

        public void RegisterCallbacks(HoverInteractable interactable)
        {
            this.interactable = interactable;
            interactable.onHoverEnter.AddListener(OnHoverEnter);
            interactable.onHoverExit.AddListener(OnHoverExit);
        }

        private void OnDestroy()
        {
            if (interactable != null) {
                interactable.onHoverEnter.RemoveListener(OnHoverEnter);
                interactable.onHoverExit.RemoveListener(OnHoverExit);
            }
        }

        private void OnHoverEnter()
        {
            EventBus.TriggerEvent(new ForceShowNameCardEvent(userId));
        }

        private void OnHoverExit()
        {
            EventBus.TriggerEvent(new UnforceShowNameCardEvent(userId));
        }
    }
}
