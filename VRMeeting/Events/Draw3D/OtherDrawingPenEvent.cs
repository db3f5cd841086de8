/*
 * Event carrying another player's pen state, all read-only: the player id, whether the pen and the
 * eraser are open, the pen colour, and the hand.
 */
namespace VRMeeting.Events.Draw3D
{
    /// <summary>Another player's 3D drawing pen state.</summary>
    public class OtherDrawingPenEvent
    {
        public readonly string playerId;
        public readonly bool isPenOpened;
        public readonly UnityEngine.Color penColor;
        public readonly bool isEraserOpened;
        /// <summary>
        /// The hand is an int here, rather than the Hand enum that DrawingPenEnableEvent uses.
        /// </summary>
        public readonly int activedHand;

        public OtherDrawingPenEvent(string playerId, bool isPenOpened, UnityEngine.Color penColor, bool isEraserOpened, int activedHand)
        {
            this.playerId = playerId;
            this.isPenOpened = isPenOpened;
            this.penColor = penColor;
            this.isEraserOpened = isEraserOpened;
            this.activedHand = activedHand;
        }
    }
}
