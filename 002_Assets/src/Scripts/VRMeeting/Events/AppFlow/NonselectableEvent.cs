namespace VRMeeting.Events.AppFlow
{
    // What the user chose can't be taken (a failed login): the refusal sound is played.
    public class NonselectableEvent
    {
    }
}
