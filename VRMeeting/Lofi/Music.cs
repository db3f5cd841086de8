/*
 * Serializable so that JsonUtility can store it in the playlist file, where its URL identifies it.
 */
using System;

namespace VRMeeting.Lofi
{
    /// <summary>
    /// One song of the lofi music player's playlist: a YouTube video page.
    /// </summary>
    [Serializable]
    public class Music
    {
        public string title;
        public string url;
    }
}
