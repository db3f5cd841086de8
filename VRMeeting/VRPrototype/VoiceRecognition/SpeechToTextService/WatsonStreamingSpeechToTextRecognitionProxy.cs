/*
 * During the base Awake, attaches an UnavailableSpeechToTextHandler labelled with this service
 * name; starting recognition then fails after logging that label.
 */
namespace VRPrototype.VoiceRecognition.SpeechToTextService
{
    /// <summary>
    /// Recognizer over IBM Watson streaming recognition, a service this build has no client for.
    /// </summary>
    public class WatsonStreamingSpeechToTextRecognitionProxy : SpeechToTextRecognitionProxyComponent
    {
        protected override SpeechToTextHandler AddRecognitionHandler()
        {
            UnavailableSpeechToTextHandler handler = gameObject.AddComponent<UnavailableSpeechToTextHandler>();
            handler.ServiceName = "IBM Watson streaming";
            return handler;
        }
    }
}
