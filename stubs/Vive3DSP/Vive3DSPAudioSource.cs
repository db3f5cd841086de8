// Stand-in for HTC.UnityPlugin.Vive3DSP.Vive3DSPAudioSource (HTC Vive 3DSP spatial audio source component):
// the component is added to voice objects; no spatial processing is done.
using UnityEngine;

namespace HTC.UnityPlugin.Vive3DSP
{
    public class Vive3DSPAudioSource : MonoBehaviour
    {
    }
}
