/*
 * Bundles a page index with a comment string so both travel as one display parameter object.
 */
using VRMeeting.Data;

namespace VRMeeting.PDS.UI.Panel
{
    #region PPTX
    public class PDSDisplayPptParam
    {
        public int pageIndex;
        public string comments;

        public PDSDisplayPptParam(int inPageIndex, string inStr)
        {
            pageIndex = inPageIndex;
            comments = inStr;
        }
    }
    #endregion
}
