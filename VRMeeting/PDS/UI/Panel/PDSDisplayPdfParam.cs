/*
 * Holds the page number plus the horizontal and vertical offset and scale for displaying one PDF
 * page. The constructor sets all five values, and they stay public for later changes.
 */
using UnityEngine;

using VRMeeting.Data;

namespace VRMeeting.PDS.UI.Panel
{
    public class PDSDisplayPdfParam
    {
        public int pageIndex;
        public float moveX;
        public float moveY;
        public float scaleX;
        public float scaleY;

        public PDSDisplayPdfParam(int inPageIndex, float inMoveX, float inMoveY, float inScaleX, float inScaleY)
        {
            pageIndex = inPageIndex;
            moveX = inMoveX;
            moveY = inMoveY;
            scaleX = inScaleX;
            scaleY = inScaleY;
        }
    }
}
