/*
 * A plain serializable record that JsonUtility writes into a published window's extra data; other
 * clients read it back to restore playback and 360 state.
 */
using System;
using VRMeeting.Data;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// What a published movie window keeps beside its stream data (JsonUtility): the player index, "play" or "pause",
    /// the volume, the 360 mode and its play mode, and the HD stream of a 360 video.
    /// </summary>
    [Serializable]
    public class PDSContentWindowMovExtraData
    {
        public int idx;
        public string state;
        public int volume;
        public bool is360VideoMode;
        public int playModeOf360;
        public MovieHlsData hdData;
    }
}
