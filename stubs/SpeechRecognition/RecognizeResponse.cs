// Stand-in for Google.Cloud.Speech.V1.RecognizeResponse (the results of one recognize call).
using System.Collections.Generic;

namespace Google.Cloud.Speech.V1
{
    public class RecognizeResponse
    {
        public List<SpeechRecognitionResult> Results { get; } = new List<SpeechRecognitionResult>();
    }
}
