namespace VRMeeting.Events.UI
{
    /// <summary>The debug panel asks to play the sound effects once (to hear that they work).</summary>
    public class DebugAudioSfxEvent
    {
    }
}
