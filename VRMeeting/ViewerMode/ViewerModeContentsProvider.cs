/*
 * Holds only the content-kind enum. Its members take 0 to 6 in declaration order, Picture to
 * Whiteboard, so inserting or reordering one shifts the icon each later kind shows.
 */
namespace VRMeeting.ViewerMode
{
    /// <summary>
    /// What the 2D viewer lists of the room's contents.
    /// </summary>
    public static class ViewerModeContentsProvider
    {
        /// <summary>
        /// The kinds of content window; the value is the index of the kind's icon in the content window item.
        /// </summary>
        public enum ContentItemType
        {
            Picture,
            Pdf,
            Ppt,
            Movie,
            WebPage,
            VirtualDesktop,
            Whiteboard,
        }
    }
}
