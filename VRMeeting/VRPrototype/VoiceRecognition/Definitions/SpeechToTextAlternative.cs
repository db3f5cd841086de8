/*
 * One candidate transcript with the confidence the recognizer reported. Results hold several, with
 * the recognizer's first candidate first.
 */
namespace VRPrototype.VoiceRecognition.Definitions
{
    /// <summary>
    /// One candidate text of a recognized utterance.
    /// </summary>
    public class SpeechToTextAlternative
    {
        public string text;
        public float confidence;

        public SpeechToTextAlternative(string text, float confidence)
        {
            this.text = text;
            this.confidence = confidence;
        }
    }
}
