/*
 * AddRecognitionHandler runs from the base Awake and puts an UnavailableSpeechToTextHandler on
 * this object; the name set here only appears in the error logged when recognition is started.
 */
namespace VRPrototype.VoiceRecognition.SpeechToTextService
{
    /// <summary>
    /// Recognizer over Windows dictation (streaming) recognition, a service this build has no client for.
    /// </summary>
    public class UnityWindowsStreamingSpeechToTextRecognitionProxy : SpeechToTextRecognitionProxyComponent
    {
        protected override SpeechToTextHandler AddRecognitionHandler()
        {
            UnavailableSpeechToTextHandler handler = gameObject.AddComponent<UnavailableSpeechToTextHandler>();
            handler.ServiceName = "Windows dictation (streaming)";
            return handler;
        }
    }
}
