// Stand-in for Photon Voice's Photon.Voice.RemoteVoiceOptions (decoder options of a remote voice stream).
namespace Photon.Voice
{
    public struct RemoteVoiceOptions
    {
    }
}
