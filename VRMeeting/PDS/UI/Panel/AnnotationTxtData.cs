/*
 * A serializable payload whose single string carries the contents.
 */
using System;

namespace VRMeeting.PDS.UI.Panel
{
    // The answer: the annotation's text.
    [Serializable]
    public class AnnotationTxtData
    {
        public string contents;
    }
}
