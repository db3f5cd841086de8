namespace VRMeeting.NoneVR
{
    // A personal office of the lobby's office list.
    public class PersonalOfficeRoomInfo
    {
    }
}
