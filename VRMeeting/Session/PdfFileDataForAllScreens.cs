/*
 * Only a wrapper around an array; each PdfFileData in screens names its own screen through
 * screenIndex.
 */
using System;

namespace VRMeeting.Session
{
    // The PDFs shared on every big screen of the content room, as the meeting web service answers them.
    [Serializable]
    public class PdfFileDataForAllScreens
    {
        public PdfFileData[] screens;
    }
}
