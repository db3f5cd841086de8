/*
 * A serializable pair of an optional screen index and a JSON string, collected in the per-screen
 * arrays.
 */
using System;

namespace VRMeeting.Multiplayer
{
    // One big screen's saved content state as the meeting web service answers it: the screen (absent for the old
    // single-screen rooms) and the state's JSON.
    [Serializable]
    public class ContentRoomScreenData
    {
        public int? screenIndex;
        public string data;
    }
}
