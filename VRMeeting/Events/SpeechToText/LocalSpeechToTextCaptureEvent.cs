/*
 * Read-only payload carrying one captured speech-to-text string, which may be null or empty.
 */
using UnityEngine;

namespace VRMeeting.Events.SpeechToText
{
    public class LocalSpeechToTextCaptureEvent
    {
        public readonly string captureString;

        public LocalSpeechToTextCaptureEvent(string captureString)
        {
            this.captureString = captureString;
        }
    }
}
