/*
 * One recognition outcome. When nothing is recognized, final is false and alternatives holds a
 * single empty candidate.
 */
namespace VRPrototype.VoiceRecognition.Definitions
{
    /// <summary>
    /// What the recognizer made of an utterance: final or partial, its candidate texts and the keywords found.
    /// </summary>
    public class SpeechToTextRecognizeResult
    {
        public bool final;
        public bool keywordExist;
        public SpeechToTextAlternative[] alternatives;
        public SpeechToTextKeyword[] keywords;
    }
}
