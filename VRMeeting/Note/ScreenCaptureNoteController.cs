/*
 * Turns a snapshot into a note. SetTexture must run first: it copies the render texture into a
 * Texture2D that this controller holds, and shows it. OnSaveBtnClick later sends that same texture
 * and the note's pose in the save event, then closes and destroys the note.
 */
using CommonComponent;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Events.Note;
using VRMeeting.Menu;

namespace VRMeeting.Note
{
    /// <summary>
    /// The image note a snapshot pops up in front of the user: it shows the photo (a selfie mirrored) and, when the
    /// user saves it, keeps it as a note (ScreenCaptureNoteSaveEvent with the photo and where the note stood).
    /// </summary>
    public class ScreenCaptureNoteController : MenuController
    {
        [SerializeField] private RawImage photoImage;

        /// <summary>
        /// Null until SetTexture runs, so a save before then sends a null photo.
        /// </summary>
        private Texture2D photo;

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        /// <summary>
        /// Copies the snapshot out of the camera's render texture (which the next snapshot overwrites).
        /// </summary>
        public void SetTexture(RenderTexture renderTexture, ScreenCapture.ScreenCaptureMode mode)
        {
            // ReadPixels reads from whichever render texture is active, so the snapshot's texture
            // is made active for the copy and the previous one is restored afterwards.
            RenderTexture previous = RenderTexture.active;
            RenderTexture.active = renderTexture;
            photo = new Texture2D(renderTexture.width, renderTexture.height);
            photo.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            // Apply uploads the read pixels; without it the RawImage would not show them.
            photo.Apply();
            RenderTexture.active = previous;

            if (null != photoImage)
            {
                // The uvRect set below flips only the display: x starts at 1 with width -1, so u
                // runs from 1 down to 0, and the saved photo keeps its unflipped pixels.
                photoImage.texture = photo;
                // A selfie is seen as in a mirror.
                photoImage.uvRect = mode == ScreenCapture.ScreenCaptureMode.SelfieMode ? new Rect(1, 0, -1, 1) : new Rect(0, 0, 1, 1);
            }
        }

        public void OnSaveBtnClick()
        {
            // The pose is read before Close, so the saved note records where it stood when the
            // button was pressed.
            EventBus.TriggerEvent(new ScreenCaptureNoteSaveEvent(photo, true, transform.position, transform.rotation));
            // The object is destroyed only in Close's callback, after the close has run.
            Close(() => Destroy(gameObject));
        }
    }
}
