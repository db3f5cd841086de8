// Stand-in for HTC.UnityPlugin.Vive3DSP.Vive3DSPAudio (HTC Vive 3DSP global access): the main listener is the
// active Vive3DSPAudioListener of the scene, if any.
using UnityEngine;

namespace HTC.UnityPlugin.Vive3DSP
{
    public static class Vive3DSPAudio
    {
        public static Vive3DSPAudioListener GetMainListener()
        {
            return Object.FindObjectOfType<Vive3DSPAudioListener>();
        }
    }
}
