/*
 * A keyword found in a transcript, with that transcript's confidence copied in.
 */
namespace VRPrototype.VoiceRecognition.Definitions
{
    /// <summary>
    /// A registered keyword found in a recognized utterance.
    /// </summary>
    public class SpeechToTextKeyword
    {
        public string text;
        public float confidence;

        public SpeechToTextKeyword(string text, float confidence)
        {
            this.text = text;
            this.confidence = confidence;
        }
    }
}
