using System;

namespace VRMeeting.Session
{
    // Big screen data of the meeting room as the meeting web service keeps it (carried by SetBigScreenDataEvent).
    [Serializable]
    public class BigScreenData
    {
    }
}
