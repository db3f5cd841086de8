/*
 * Carries the whole settings object as a single string field.
 */
using System;

namespace VRMeeting
{
    // The saved host control settings of a room: HostControlStatusData as JSON
    [Serializable]
    public class HostControlServerData
    {
        public string hostControlData;
    }
}
