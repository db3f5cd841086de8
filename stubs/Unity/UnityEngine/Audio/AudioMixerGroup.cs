// Stand-in for UnityEngine.Audio.AudioMixerGroup (Unity engine): a mixer group an AudioSource can route to.
namespace UnityEngine.Audio
{
    /// <summary>
    /// Unlike Unity's AudioMixerGroup, this has no audioMixer property.
    /// </summary>
    public class AudioMixerGroup : Object
    {
    }
}
