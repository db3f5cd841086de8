// Stand-in for Photon Voice's Photon.Voice.VoiceInfo (description of a remote voice stream).
namespace Photon.Voice
{
    public class VoiceInfo
    {
        public object UserData { get; set; }
    }
}
