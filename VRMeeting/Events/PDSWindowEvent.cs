namespace VRMeeting.Events
{
}
