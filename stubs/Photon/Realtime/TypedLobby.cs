// Stand-in for Photon.Realtime.TypedLobby (the lobby whose room list a client receives).
namespace Photon.Realtime
{
    public class TypedLobby
    {
        public static readonly TypedLobby Default = new TypedLobby();
    }
}
