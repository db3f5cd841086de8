// Part of the Photon Voice stand-in: a remote voice one voice client receives (the sending player of the voice room,
// the voice's info with its user data) and the speaker it is linked to, once found.
using Photon.Realtime;
using Photon.Voice.Unity;

namespace Photon.Voice
{
    internal class RemoteVoiceLink
    {
        public RemoteVoiceLink(Player player, VoiceInfo info)
        {
            Player = player;
            Info = info;
        }

        public Player Player { get; private set; }
        public VoiceInfo Info { get; private set; }
        public Speaker Speaker { get; set; }
    }
}
