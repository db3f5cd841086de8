/*
 * An empty class whose type alone asks for the microphone clip to be retrieved.
 */
namespace VRMeeting.Events.LocalMic
{
    public class InformToRetrieveMicClipEvent { }
}
