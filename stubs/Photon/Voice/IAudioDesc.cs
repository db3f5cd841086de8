// Stand-in for Photon Voice's Photon.Voice.IAudioDesc (an audio input: sampling rate, channels, error).
using System;

namespace Photon.Voice
{
    public interface IAudioDesc : IDisposable
    {
        int SamplingRate { get; }
        int Channels { get; }
        string Error { get; }
    }
}
