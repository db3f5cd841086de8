/*
 * Why a recognition handler stopped.
 */
namespace VRPrototype.VoiceRecognition.Definitions
{
    public enum SpeechToTextHandlerStopReason
    {
        Stopped,
        MicrophoneUnavailable,
        ServiceError,
    }
}
