// Stand-in for Google.Cloud.Speech.V1.RecognitionAudio (the audio of one utterance, 16-bit PCM).
namespace Google.Cloud.Speech.V1
{
    public class RecognitionAudio
    {
        /// <summary>
        /// Content is a byte array here, where the Google library holds it as a protobuf
        /// ByteString.
        /// </summary>
        public byte[] Content { get; private set; }

        public static RecognitionAudio FromBytes(byte[] content)
        {
            return new RecognitionAudio { Content = content };
        }
    }
}
