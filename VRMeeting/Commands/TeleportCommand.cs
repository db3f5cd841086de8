/*
 * Tracks one teleport aim at a time. PressDown records the hand and shows the pointer, Press casts
 * the ray each frame while aiming, and PressUp teleports only if the releasing hand is the one
 * that pressed last. A press by the other hand takes the aim over.
 */
using CommonComponent;
using UnityEngine.Events;

namespace VRMeeting.Commands
{
    /// <summary>
    /// The touchpad (or joystick) of a controller teleports: pressing it shows the teleport pointer, holding it aims
    /// (a ray cast each frame), letting it go teleports to the point aimed at.
    /// </summary>
    public class TeleportCommand : Command
    {
        /// <summary>(hand, is hand tracking)</summary>
        public UnityAction<Hand, bool> ShowTeleportVisualizationCallback;
        public UnityAction RayCastCallback;
        public UnityAction DoTeleportCallback;

        private readonly VRControllerRenderModelType controllerRenderType;
        private bool isPressing;
        private Hand pressingHand;

        public TeleportCommand(VRControllerRenderModelType controllerRenderType)
        {
            this.controllerRenderType = controllerRenderType;
        }

        public override void PressDown(Hand handId)
        {
            isPressing = true;
            pressingHand = handId;
            if (ShowTeleportVisualizationCallback != null)
            {
                // Always false here, because this command serves controllers rather than tracked
                // hands.
                ShowTeleportVisualizationCallback(handId, false);
            }
        }

        public override void Press(Hand handId)
        {
            // Press does not check the hand, so holding the non-aiming hand still casts the ray
            // while an aim is active.
            if (isPressing && RayCastCallback != null)
            {
                RayCastCallback();
            }
        }

        public override void PressUp(Hand handId)
        {
            // Only the hand aiming now (the last to press) teleports on letting go
            if (!isPressing || handId != pressingHand)
            {
                return;
            }
            // Cleared before the callback, so a repeated PressUp cannot teleport twice.
            isPressing = false;
            if (DoTeleportCallback != null)
            {
                DoTeleportCallback();
            }
        }
    }
}
