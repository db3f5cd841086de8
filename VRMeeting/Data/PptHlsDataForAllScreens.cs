/*
 * Serializable wrapper so the screens array can be parsed as one JSON object.
 */
using System;

namespace VRMeeting.Data
{
    // The HLS presentations of every big screen of the content room, as the meeting web service answers them.
    [Serializable]
    public class PptHlsDataForAllScreens
    {
        public PptHlsData[] screens;
    }
}
