/*
 * Ties a HoverInteractable to one user id. Whole-object hover enter and exit become force-show and
 * unforce-show name card events. Per-hand hover enter and exit keep a list of the hands pointing
 * at the body, and Update polls that list every frame for a trigger press. Both SetUserId and
 * RegisterCallbacks must run before use; OnDestroy unhooks the same four listeners.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events;
using VRMeeting.Events.NameCard;

namespace VRMeeting.NameCard
{
    /// <summary>
    /// On another user's body collider: pointing at the body forces that user's name card to show, pointing away lets
    /// it follow its visibility mode again; a trigger press while pointing at it opens the interaction menu for that user.
    /// </summary>
    public class NameCardInteraction : MonoBehaviour
    {
        private string userId;
        private HoverInteractable interactable;
        /// <summary>
        /// List.Remove drops only the first match, so the list stays correct only while each hand
        /// enter is paired with exactly one exit.
        /// </summary>
        private readonly List<Hand> pointingHands = new List<Hand>();

        public void SetUserId(string userId)
        {
            this.userId = userId;
        }

        public void RegisterCallbacks(HoverInteractable interactable)
        {
            this.interactable = interactable;
            interactable.onHoverEnter.AddListener(OnHoverEnter);
            interactable.onHoverExit.AddListener(OnHoverExit);
            interactable.everySingleHandHoverEnterEvents.AddListener(OnHandHoverEnter);
            interactable.everySingleHandHoverExitEvents.AddListener(OnHandHoverExit);
        }

        private void Update()
        {
            foreach (Hand hand in pointingHands)
            {
                // Only the first hand found pressing opens a menu; the return stops a second menu
                // from opening in the same frame when both hands press together.
                if (VRSystem.instance.Input.GetPressDown(ButtonId.TRIGGER, hand))
                {
                    EventBus.TriggerEvent(new InteractionMenuEvent(userId, hand, true));
                    return;
                }
            }
        }

        private void OnDestroy()
        {
            // Null when RegisterCallbacks never ran, in which case there is nothing to remove.
            if (interactable != null) {
                interactable.onHoverEnter.RemoveListener(OnHoverEnter);
                interactable.onHoverExit.RemoveListener(OnHoverExit);
                interactable.everySingleHandHoverEnterEvents.RemoveListener(OnHandHoverEnter);
                interactable.everySingleHandHoverExitEvents.RemoveListener(OnHandHoverExit);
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

        private void OnHandHoverEnter(Hand hand, InputInfo info)
        {
            pointingHands.Add(hand);
        }

        private void OnHandHoverExit(Hand hand, InputInfo info)
        {
            pointingHands.Remove(hand);
        }
    }
}
