using System;

namespace VRMeeting.PDS.UI.ContentWindow
{
    // The picture's pan (x, y) and zoom (scaleX, scaleY) inside a picture window, kept in the published window's extra data
    [Serializable]
    public class PDSContentWindowPicExtraData
    {
        public float x;
        public float y;
        public float scaleX = 1f;
        public float scaleY = 1f;
    }
}
