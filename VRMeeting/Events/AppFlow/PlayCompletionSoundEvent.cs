namespace VRMeeting.Events.AppFlow
{
    // Something the user waited for is done (a model is loaded): the completion sound is played.
    public class PlayCompletionSoundEvent
    {
    }
}
