// Stand-in for Google.Cloud.Speech.V1.SpeechRecognitionAlternative (one candidate transcript and its confidence).
namespace Google.Cloud.Speech.V1
{
    public class SpeechRecognitionAlternative
    {
        public string Transcript { get; set; }
        public float Confidence { get; set; }
    }
}
