// Stand-in for Photon.Realtime.RaiseEventOptions (receivers of a raised event).
namespace Photon.Realtime
{
    public class RaiseEventOptions
    {
        public ReceiverGroup Receivers;
        public int[] TargetActors;
        public byte InterestGroup;
    }
}
