/*
 * Stored as JSON in the extraData of a published web page window; the owner fills it, and viewers
 * read it back to find the stream and to line up video playback.
 */
using System;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// What a published web page window keeps beside its url (JsonUtility): the stream window and token of its image
    /// share, and the state of the video the page plays.
    /// </summary>
    [Serializable]
    public class PDSContentWindowWebPageExtraData
    {
        public string window;
        public string token;
        public bool useAgora;
        public bool isPlay;
        /// <summary>
        /// Filled with the owner's current play position in seconds, which viewers take back as
        /// their play time.
        /// </summary>
        public float duration;
        public long videoStartTime;
        public bool isMute;
        public int volume;
    }
}
