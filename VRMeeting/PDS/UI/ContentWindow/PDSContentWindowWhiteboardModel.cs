/*
 * Wraps a whiteboard package for a content window. The constructor swaps a null package for an
 * empty one, and the cast setters change the package in place. GenericData serializes it on each
 * read, so it always carries the latest cast screen.
 */
using UnityEngine;
using VRMeeting.Whiteboard;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// What a whiteboard window shows: the board's package (board, scale it opened with, big screen it is cast to),
    /// published as the window's generic data with the content type "whiteboard".
    /// </summary>
    public class PDSContentWindowWhiteboardModel
    {
        private readonly WhiteboardDataPackage data;

        public PDSContentWindowWhiteboardModel(WhiteboardDataPackage inData)
        {
            data = inData ?? new WhiteboardDataPackage();
        }

        public string ContentType
        {
            get { return "whiteboard"; }
        }

        public string GenericData
        {
            get { return JsonUtility.ToJson(data); }
        }

        public float InitialScale
        {
            get { return data.scale; }
        }

        public void SetCastToBigScreen(int screenIndex)
        {
            data.castScreenIndex = screenIndex;
        }

        public void SetUnCastToBigScreen()
        {
            // Uncast is kept as index -1, which GenericData then publishes.
            data.castScreenIndex = -1;
        }
    }
}
