/*
 * Global switches for speech-to-text diagnostics, read and written as static fields with no
 * locking.
 */
namespace VRPrototype.VoiceRecognition.Diagnostic
{
    /// <summary>
    /// Diagnostic switches of the speech-to-text pipeline.
    /// </summary>
    public static class SpeechToTextDiagnosticSetting
    {
        public enum VadSolution
        {
            Google,
            HTCMultiMedia,
        }

        /// <summary>
        /// Mutable static. It starts as HTCMultiMedia.
        /// </summary>
        public static VadSolution CurrentVadSolution = VadSolution.HTCMultiMedia;

        /// <summary>
        /// Name of the recording the VAD diagnostic is run on (set from the multiplayer test message).
        /// </summary>
        public static string VadRecordingFileName = "";
    }
}
