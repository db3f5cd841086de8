/*
 * Bundles one file's basic data with its image texture, so both can be passed around as a single
 * object.
 */
using UnityEngine;

namespace VRMeeting.PDS.UI.ContentWindow
{
    public class PDSPicDataPackage
    {
        /// <summary>
        /// 文件基本資料
        /// </summary>
        public Events.UI.FileOpUiEvents.SingleFileData fileData;
        /// <summary>
        /// 圖片內容
        /// </summary>
        public Texture2D texture2d;

        /// <summary>
        /// Assigns the arguments as given, without null checks, so either field may end up null.
        /// </summary>
        public PDSPicDataPackage(Events.UI.FileOpUiEvents.SingleFileData inFileData, Texture2D inTex)
        {
            this.fileData = inFileData;
            this.texture2d = inTex;
        }
    }
}
