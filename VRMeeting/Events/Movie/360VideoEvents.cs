/*
 * Two empty marker classes whose types alone signal entering and leaving 360 video.
 */
namespace VRMeeting.Events.Movie
{
    public class Enter360VideoEvent
    {
    }

    public class Exit360VideoEvent
    {
    }
}
