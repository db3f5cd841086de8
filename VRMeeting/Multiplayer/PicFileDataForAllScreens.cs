/*
 * Wraps the per-screen array so JsonUtility, which cannot parse a top-level array, can read it.
 */
using System;

namespace VRMeeting.Multiplayer
{
    // The picture states of every big screen of the content room.
    [Serializable]
    public class PicFileDataForAllScreens
    {
        public ContentRoomScreenData[] screens;
    }
}
