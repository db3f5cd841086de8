/*
 * Base for components that build one SpeechToTextRecognition in Awake around the handler the
 * subclass adds, then stop it in OnDestroy if it is still enabled; subclasses that override either
 * hook must call the base version.
 */
using UnityEngine;

namespace VRPrototype.VoiceRecognition.SpeechToTextService
{
    /// <summary>
    /// A recognizer of one recognition method put on an object: its recognition runs on the handler of that method.
    /// </summary>
    public abstract class SpeechToTextRecognitionProxyComponent : MonoBehaviour
    {
        /// <summary>
        /// Null until Awake has run.
        /// </summary>
        public SpeechToTextRecognition SpeechToTextRecognition { get; private set; }

        protected abstract SpeechToTextHandler AddRecognitionHandler();

        protected virtual void Awake()
        {
            SpeechToTextRecognition = new SpeechToTextRecognition(AddRecognitionHandler());
        }

        protected virtual void OnDestroy()
        {
            if (SpeechToTextRecognition.IsEnable())
            {
                SpeechToTextRecognition.StopRecognizing();
            }
        }
    }
}
