/*
 * Tells the stop listeners why the handler stopped, with a short message.
 */
namespace VRPrototype.VoiceRecognition.Definitions
{
    public class SpeechToTextHandlerStopResponse
    {
        public readonly SpeechToTextHandlerStopReason reason;
        public readonly string message;

        public SpeechToTextHandlerStopResponse(SpeechToTextHandlerStopReason reason, string message)
        {
            this.reason = reason;
            this.message = message;
        }
    }
}
