/*
 * Unity serializes the public index field; -1 stays until a slot is written.
 */
namespace VRMeeting.Whiteboard
{
    // The client's own data kept with a whiteboard: its slot among the user's whiteboards.
    [System.Serializable]
    public class WhiteboardCustomData
    {
        public int index = -1; // WhiteboardDevice.InvalidId: no slot yet
    }
}
