/*
 * A serializable payload of two public strings that the caller fills before use.
 */
using System;

namespace VRMeeting.PDS.UI.Panel
{
    // The request for the text of a private annotation file: the room the user is in and the file's name.
    [Serializable]
    public class GetAnnotationTxtInputData
    {
        public string belongRoomToken;
        public string filename;
    }
}
