/*
 * Keeps the scene's named speech-to-text recognitions in one dictionary on a scene singleton. The
 * "Default" entry is built on the first read of DefaultRecognition, with a non-streaming handler
 * added to this object, and every later read returns that same entry.
 */
using System.Collections.Generic;
using VRPrototype.VoiceRecognition.Utilities;

namespace VRPrototype.VoiceRecognition.SpeechToTextService
{
    /// <summary>
    /// The recognizers of the scene; the default one recognizes the microphone with the non-streaming service.
    /// </summary>
    public class SpeechToTextRecognitionManager : SceneMonoSingleton<SpeechToTextRecognitionManager>
    {
        private const string defaultMachineName = "Default";

        private readonly Dictionary<string, SpeechToTextRecognition> registeredMachines = new Dictionary<string, SpeechToTextRecognition>();

        public Dictionary<string, SpeechToTextRecognition> RegisteredMachines
        {
            get { return registeredMachines; }
        }

        public SpeechToTextRecognition DefaultRecognition
        {
            get
            {
                SpeechToTextRecognition recognition;
                // The lookup uses the dictionary's ordinal comparer, so an entry that callers add
                // under "Default" through RegisteredMachines is returned here and no handler is
                // added.
                if (!registeredMachines.TryGetValue(defaultMachineName, out recognition))
                {
                    recognition = new SpeechToTextRecognition(gameObject.AddComponent<NonStreamingSpeechToTextHandler>());
                    registeredMachines.Add(defaultMachineName, recognition);
                }
                return recognition;
            }
        }
    }
}
