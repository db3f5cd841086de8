/*
 * Recognition services a recognizer can be built on.
 */
namespace VRPrototype.VoiceRecognition.Definitions
{
    public enum SpeechToTextRecognitionMethod
    {
        IBMWatsonStreaming,
        UnityWindowsStreaming,
        GoogleNonStreaming,
        IBMWatsonNonStreaming,
    }
}
