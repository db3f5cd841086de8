/*
 * Adds an UnavailableSpeechToTextHandler during the base Awake, so starting this recognizer fails
 * after logging an error that names the service set here.
 */
namespace VRPrototype.VoiceRecognition.SpeechToTextService
{
    /// <summary>
    /// Recognizer over IBM Watson non-streaming recognition, a service this build has no client for.
    /// </summary>
    public class WatsonNonStreamingSpeechToTextProxy : SpeechToTextRecognitionProxyComponent
    {
        protected override SpeechToTextHandler AddRecognitionHandler()
        {
            UnavailableSpeechToTextHandler handler = gameObject.AddComponent<UnavailableSpeechToTextHandler>();
            handler.ServiceName = "IBM Watson non-streaming";
            return handler;
        }
    }
}
