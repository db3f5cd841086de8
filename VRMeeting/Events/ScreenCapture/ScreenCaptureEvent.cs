/*
 * Read-only payload pairing a captured RenderTexture with the mode it was taken in.
 */
using UnityEngine;
using VRMeeting.ScreenCapture;

namespace VRMeeting.Events.ScreenCapture
{
    public class ScreenCaptureEvent
    {
        /// <summary>
        /// The texture is a class object shared by reference, not copied, so changes to it are
        /// visible to every holder.
        /// </summary>
        public readonly RenderTexture renderTexture;
        public readonly ScreenCaptureMode screenCaptureMode;
        public ScreenCaptureEvent(RenderTexture renderTexture, ScreenCaptureMode screenCaptureMode)
        {
            this.renderTexture = renderTexture;
            this.screenCaptureMode = screenCaptureMode;
        }
    }
}
