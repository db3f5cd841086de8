using System;

namespace VRMeeting
{
    // The content windows published in a room, as the meeting web service answers them
    [Serializable]
    public class ContentWindowsInRoom
    {
        public PublishedContentWindowData[] contentWindows;
    }
}
