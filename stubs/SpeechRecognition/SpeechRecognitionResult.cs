// Stand-in for Google.Cloud.Speech.V1.SpeechRecognitionResult (the candidate transcripts of one part of the audio).
using System.Collections.Generic;

namespace Google.Cloud.Speech.V1
{
    public class SpeechRecognitionResult
    {
        public List<SpeechRecognitionAlternative> Alternatives { get; } = new List<SpeechRecognitionAlternative>();
    }
}
