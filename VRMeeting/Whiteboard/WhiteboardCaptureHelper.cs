/*
 * Renders a whiteboard through its snapshot camera into an offscreen texture and encodes the
 * result as a PNG, either for the web service or for a local file. Initialize must run first so
 * that the board id and title are set. Both public calls go through Capture, which sizes the
 * render from the serialized width and height times a scale, reads the pixels back into a new
 * Texture2D and restores the previously active render texture. The upload destroys that texture
 * once it is encoded, while the export hands it on in a save event and reports either the file
 * path or the exception message.
 */
using System;
using System.IO;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.Note;

namespace VRMeeting.Whiteboard
{
    /// <summary>
    /// Takes pictures of a whiteboard with its snapshot camera: the snapshot kept with the board at the web service
    /// when the board is closed, and the image the user exports (saved as a PNG and kept as a note).
    /// </summary>
    public class WhiteboardCaptureHelper : MonoBehaviour
    {
        [SerializeField] private Camera snapshotCamera;
        [SerializeField] private int imageWidth = 1024;
        [SerializeField] private int imageHeight = 600;

        private long boardId;
        private string title = "whiteboard";

        public void Initialize(long inBoardId, string inTitle)
        {
            boardId = inBoardId;
            // A null or empty title falls back to the default, so the exported file name always
            // has a stem.
            title = string.IsNullOrEmpty(inTitle) ? "whiteboard" : inTitle;
        }

        // The board at the given scale of the window, kept with the board by the web service
        public void UploadingSnapshot(float scale, Action<bool, string> onDone)
        {
            Texture2D image = Capture(scale);
            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
            // The PNG bytes are produced before the request starts, so destroying the texture on
            // the next line does not touch them; a failure reports false with null.
            helper.UploadWhiteboardSnapshotRequest(boardId, image.EncodeToPNG(), inData => onDone(true, inData), inError => onDone(false, null));
            Destroy(image);
        }

        // The board saved as a PNG among the user's pictures and kept as a note
        public void ExportingImage(Action<bool, string> onDone)
        {
            Texture2D image = Capture(1f);
            // Spaces become underscores and the UTC time is appended as fourteen digits, so the
            // title "Team plan" gives Team_plan_, then those digits, then .png.
            string fileName = title.Replace(' ', '_') + "_" + DateTime.UtcNow.ToString("yyyyMMddHHmmss") + ".png";
            try
            {
                string folder = Path.Combine(Application.persistentDataPath, "Whiteboard");
                Directory.CreateDirectory(folder);
                string path = Path.Combine(folder, fileName);
                File.WriteAllBytes(path, image.EncodeToPNG());
                EventBus.TriggerEvent(new WhiteboardSnapshotSaveEvent(boardId, image, fileName));
                onDone(true, path);
            }
            catch (Exception e)
            {
                Debug.LogError("[WhiteboardCaptureHelper][ExportingImage] " + e.Message);
                onDone(false, e.Message);
            }
        }

        private Texture2D Capture(float scale)
        {
            // The size is truncated and then clamped to at least one pixel. Scale 0.5 gives 512 x
            // 300, and scale 0 still gives 1 x 1, so the textures can always be created.
            int width = Mathf.Max(1, (int)(imageWidth * scale));
            int height = Mathf.Max(1, (int)(imageHeight * scale));
            RenderTexture target = new RenderTexture(width, height, 24);
            // ReadPixels reads from whatever render texture is active, so the current one is saved
            // here and put back after the read.
            RenderTexture previous = RenderTexture.active;
            if (snapshotCamera != null)
            {
                snapshotCamera.targetTexture = target;
                snapshotCamera.Render();
                // The camera's target is cleared after its single render so that it no longer
                // points at the texture released below.
                snapshotCamera.targetTexture = null;
            }
            RenderTexture.active = target;
            Texture2D image = new Texture2D(width, height);
            image.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            image.Apply();
            RenderTexture.active = previous;
            target.Release();
            Destroy(target);
            return image;
        }
    }
}
