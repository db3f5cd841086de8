/*
 * Declares no members, so only the implicit parameterless constructor exists.
 */
namespace VRMeeting.Events.Whiteboard
{
    public class GetWhiteboardListEvent
    {
    }
}
