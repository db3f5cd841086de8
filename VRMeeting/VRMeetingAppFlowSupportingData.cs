/*
 * Keeps visited states in one static set for the app's lifetime: marking a state twice changes
 * nothing, and no method removes one, so IsStateVisited stays true once set.
 */
using System.Collections.Generic;

namespace VRMeeting
{
    /// <summary>
    /// Which app states the flow has gone through since the app started (the lobby menus act differently once the
    /// user has been in a room).
    /// </summary>
    public static class VRMeetingAppFlowSupportingData
    {
        private static readonly HashSet<VRMeetingStateEnum> visitedStates = new HashSet<VRMeetingStateEnum>();

        public static void SetStateVisited(VRMeetingStateEnum state)
        {
            visitedStates.Add(state);
        }

        public static bool IsStateVisited(VRMeetingStateEnum state)
        {
            return visitedStates.Contains(state);
        }
    }
}
