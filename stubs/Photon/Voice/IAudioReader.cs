// Stand-in for Photon Voice's Photon.Voice.IAudioReader<T> (an audio input the recorder pulls frames from).
namespace Photon.Voice
{
    public interface IAudioReader<T> : IAudioDesc
    {
        bool Read(T[] buffer);
    }
}
