/*
 * Two empty marker classes that signal the keyboard starting and stopping recording.
 */
namespace VRMeeting.Events.MultiLangKeyboard
{
    public class KeyboardStartRecordingEvent { }
    public class KeyboardStopRecordingEvent { }
}
