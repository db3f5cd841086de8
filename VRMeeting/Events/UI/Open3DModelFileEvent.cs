/*
 * Bundles what is needed to fetch and place one model file: its name and folder, its blob
 * locations and a world position.
 */
using UnityEngine;

namespace VRMeeting.Events.UI
{
    // A model file of the file browser is opened (placed at modelPosition); ModelViewingDevice shares and loads it.
    public class Open3DModelFileEvent
    {
        public readonly string filename;
        public readonly string underFolder;
        /// <summary>
        /// Gives the blob url for each region through GetBlobUrl.
        /// </summary>
        public readonly FileOpUiEvents.FileBlobInfoData blobData;
        public readonly Vector3 modelPosition;
        /// <summary>
        /// Optional and writable, unlike the other fields; null when no loading board is passed.
        /// </summary>
        public GameObject loadingBoardMenu;

        public Open3DModelFileEvent(string filename, string underFolder, FileOpUiEvents.FileBlobInfoData blobData, Vector3 modelPosition, GameObject loadingBoardMenu = null)
        {
            this.filename = filename;
            this.underFolder = underFolder;
            this.blobData = blobData;
            this.modelPosition = modelPosition;
            this.loadingBoardMenu = loadingBoardMenu;
        }
    }
}
