/*
 * Proxy that attaches the non-streaming handler as its recognition handler.
 */
namespace VRPrototype.VoiceRecognition.SpeechToTextService
{
    /// <summary>
    /// Recognizer over Google's non-streaming recognition (utterances cut by voice activity detection).
    /// </summary>
    public class GoogleNonStreamingSpeechToTextProxy : SpeechToTextRecognitionProxyComponent
    {
        protected override SpeechToTextHandler AddRecognitionHandler()
        {
            // A new handler component is added to this object on each call.
            return gameObject.AddComponent<NonStreamingSpeechToTextHandler>();
        }
    }
}
