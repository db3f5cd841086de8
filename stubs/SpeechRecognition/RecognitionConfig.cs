// Stand-in for Google.Cloud.Speech.V1.RecognitionConfig (how the audio is encoded, in which language).
namespace Google.Cloud.Speech.V1
{
    public class RecognitionConfig
    {
        public int SampleRateHertz { get; set; }
        public string LanguageCode { get; set; }
    }
}
