// Stand-in for the Google Cloud Speech-to-Text client (Google.Cloud.Speech.V1.SpeechClient, non-streaming
// "recognize"): it can not hear. For an utterance with audio it answers the transcript the run names in the
// UNITY_STT_TRANSCRIPT environment variable (no result when unset or when the audio is empty), so that the
// project's own handling of the answer runs.
using System;

namespace Google.Cloud.Speech.V1
{
    public class SpeechClient
    {
        public static SpeechClient Create()
        {
            return new SpeechClient();
        }

        public RecognizeResponse Recognize(RecognitionConfig config, RecognitionAudio audio)
        {
            if (config == null || audio == null)
            {
                throw new ArgumentNullException(config == null ? "config" : "audio");
            }

            RecognizeResponse response = new RecognizeResponse();
            string transcript = Environment.GetEnvironmentVariable("UNITY_STT_TRANSCRIPT");
            if (string.IsNullOrEmpty(transcript) || audio.Content == null || audio.Content.Length == 0)
            {
                return response;
            }

            SpeechRecognitionResult result = new SpeechRecognitionResult();
            // Confidence is always 0.9 here, while the real service reports its own estimate for
            // each alternative.
            result.Alternatives.Add(new SpeechRecognitionAlternative { Transcript = transcript, Confidence = 0.9f });
            response.Results.Add(result);
            return response;
        }
    }
}
