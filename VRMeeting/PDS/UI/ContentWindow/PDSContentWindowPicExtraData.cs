/*
 * Marked Serializable so JsonUtility can write its position and scale into the extra data JSON and
 * read them back.
 */
using System;
using VRMeeting.PDS.UI.Panel;

namespace VRMeeting.PDS.UI.ContentWindow
{
    // The picture's pan and zoom inside a picture window, kept in the published window's extra data: the picture
    // displayer's PDSDisplayPicParam (which the window reads that extra data back as), new ones unmoved and unzoomed
    [Serializable]
    public class PDSContentWindowPicExtraData : PDSDisplayPicParam
    {
        public PDSContentWindowPicExtraData() : base(0f, 0f, 1f, 1f)
        {
        }
    }
}
