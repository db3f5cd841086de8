/*
 * Progress statuses a handler reports through its processing callback while it recognizes.
 */
namespace VRPrototype.VoiceRecognition.Definitions
{
    /// <summary>
    /// Progress of the recognition handler, told to the listeners while it runs.
    /// </summary>
    public enum SpeechToTextHandlerProcessingStatus
    {
        LastMessageNotSupport,
        VoiceDetected,
        Recognizing,
        RecognizingNoResult,
        RecognizingError,
    }
}
