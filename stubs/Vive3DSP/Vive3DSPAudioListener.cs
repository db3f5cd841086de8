// Stand-in for HTC.UnityPlugin.Vive3DSP.Vive3DSPAudioListener (HTC Vive 3DSP listener): keeps the record-to-file
// switch and file name; nothing is recorded.
using UnityEngine;

namespace HTC.UnityPlugin.Vive3DSP
{
    public class Vive3DSPAudioListener : MonoBehaviour
    {
        public string RecordFileName { get; set; }
        public bool IsRecordToFile { get; set; }
    }
}
