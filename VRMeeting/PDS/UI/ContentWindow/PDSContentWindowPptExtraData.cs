/*
 * Written with JsonUtility as the extra data string of a published slides window and read back
 * from it when the window is set up.
 */
using System;
using VRMeeting.Data;

namespace VRMeeting.PDS.UI.ContentWindow
{
    // The slide shown (of the total), the slides' HLS stream and the volume of a slides window, kept in the published
    // window's extra data
    [Serializable]
    public class PDSContentWindowPptExtraData
    {
        public int currentPage;
        public int totalPage;
        public PptHlsData pptHlsData;
        public int volume;
    }
}
