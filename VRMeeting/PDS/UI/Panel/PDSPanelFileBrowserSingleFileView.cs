/*
 * Each setter writes one serialized widget of a list row and skips widgets left unassigned, so a
 * row prefab may lack some of them. The type icon is chosen from the file extension alone, with
 * the 360 flag only splitting the video icons, and exactly one icon ends up shown.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;

namespace VRMeeting.PDS.UI.Panel
{
    // The look of one file of the file browser's list: its name, last write time, the icon of its type and the
    // selected frame. The valid area is the list's scroll viewport: the file can be pressed only inside it.
    public class PDSPanelFileBrowserSingleFileView : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI fileNameText;
        [SerializeField] private TextMeshProUGUI lastWriteTimeText;
        [SerializeField] private GameObject selectedFrame;

        [SerializeField] private GameObject picIcon;
        [SerializeField] private GameObject pdfIcon;
        [SerializeField] private GameObject pptIcon;
        [SerializeField] private GameObject movIcon;
        [SerializeField] private GameObject mov360Icon;
        [SerializeField] private GameObject modelIcon;
        [SerializeField] private GameObject otherIcon;

        private Collider validArea;

        public void SetFileName(string inName)
        {
            if (null != fileNameText)
                fileNameText.text = inName;
        }

        // inTimestamp: UTC seconds since 1970, shown in local time like the file displayers do.
        public void SetLastWriteTime(long inTimestamp)
        {
            if (null != lastWriteTimeText)
            {
                var localTimeSpan = TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow);
                // The current UTC offset is added as seconds to the Unix epoch. With timestamp 0
                // and an offset of +8 hours, 0 + 28800 s gives 1970-01-01 08:00:00, shown as
                // 1970-Jan-01 08:00:00 under an English culture, since MMM follows the current
                // culture.
                var time = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(inTimestamp + localTimeSpan.TotalSeconds);
                lastWriteTimeText.text = time.ToString("yyyy-MMM-dd HH:mm:ss");
            }
        }

        public void SetTypeIcon(string inFileName, bool inIs360Video)
        {
            // The extension is lower-cased, so Report.PDF gives .pdf. A null name becomes empty
            // and, like a name without an extension, yields an empty string that falls through to
            // otherIcon.
            string ext = Path.GetExtension(inFileName ?? string.Empty).ToLowerInvariant();
            GameObject icon = otherIcon;

            switch (ext)
            {
                case ".jpg": case ".jpeg": case ".png": case ".bmp": case ".tif": case ".tiff":
                    icon = picIcon; break;
                case ".pdf":
                    icon = pdfIcon; break;
                case ".ppt": case ".pptx":
                    icon = pptIcon; break;
                case ".ts": case ".264": case ".avi": case ".mp4": case ".mpg": case ".mov": case ".wmv": case ".m3u8":
                    // Only the video extensions look at inIs360Video; for a .png it is ignored.
                    icon = inIs360Video ? mov360Icon : movIcon; break;
                case ".zip": case ".ab": case ".fbx": case ".obj": case ".glb": case ".gltf":
                    icon = modelIcon; break;
            }

            // Every icon is switched, not just the new one, so a reused row drops its old icon; if
            // the chosen icon is unassigned, all icons end up hidden.
            foreach (GameObject go in new[] { picIcon, pdfIcon, pptIcon, movIcon, mov360Icon, modelIcon, otherIcon })
            {
                if (null != go)
                    go.SetActive(go == icon);
            }
        }

        public void SetValidArea(Collider inCollider)
        {
            validArea = inCollider;
        }

        public void SetSelected()
        {
            if (null != selectedFrame)
                selectedFrame.SetActive(true);
        }

        public void SetUnSelected()
        {
            if (null != selectedFrame)
                selectedFrame.SetActive(false);
        }
    }
}
