/*
 * Carries another player's pen state: the sender id, pen and eraser flags, the pen color and which
 * hand is active.
 */
using UnityEngine;

namespace VRMeeting.Events.Whiteboard
{
    public class OtherWhiteboardPenEvent
    {
        public readonly string playerId;
        public readonly bool isPenOpened;
        public readonly Color penColor;
        public readonly bool isEraserOpened;
        public readonly CommonComponent.Hand activedHand;

        public OtherWhiteboardPenEvent(string senderPlayerId,
            bool isPenOpened, Color penColor, bool isEraserOpened, int activedHand)
        {
            this.playerId = senderPlayerId;
            this.isPenOpened = isPenOpened;
            this.penColor = penColor;
            this.isEraserOpened = isEraserOpened;
            // The hand arrives from the caller as an int and is converted here with a plain enum
            // cast.
            this.activedHand = (CommonComponent.Hand)activedHand;
        }
    }
}
