/*
 * Deserialized list of a room's published content windows, with a lookup by guid.
 */
using System;

namespace VRMeeting
{
    // The content windows published in a room, as the meeting web service answers them
    [Serializable]
    public class ContentWindowsInRoom
    {
        public PublishedContentWindowData[] contentWindows;

        /// <summary>
        /// False for a missing array or an empty guid; null entries are skipped, and guids compare
        /// by exact, case-sensitive string equality.
        /// </summary>
        public bool HasContentWindowWithGuid(string inGuid)
        {
            if (null == contentWindows || string.IsNullOrEmpty(inGuid))
            {
                return false;
            }

            for (int i = 0; i < contentWindows.Length; i++)
            {
                if (null != contentWindows[i] && contentWindows[i].guid == inGuid)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
