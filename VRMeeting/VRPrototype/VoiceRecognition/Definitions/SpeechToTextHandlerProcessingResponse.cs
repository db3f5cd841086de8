/*
 * Carries one processing status to the listeners each time the handler reports progress.
 */
namespace VRPrototype.VoiceRecognition.Definitions
{
    public class SpeechToTextHandlerProcessingResponse
    {
        public readonly SpeechToTextHandlerProcessingStatus reason;

        public SpeechToTextHandlerProcessingResponse(SpeechToTextHandlerProcessingStatus reason)
        {
            this.reason = reason;
        }
    }
}
