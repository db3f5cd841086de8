// Stand-in for Photon.Realtime.RaiseEventOptions (receivers of a raised event, and whether the room keeps it for the
// players who join later).
namespace Photon.Realtime
{
    public class RaiseEventOptions
    {
        public ReceiverGroup Receivers;
        public int[] TargetActors;
        public byte InterestGroup;
        /// <summary>
        /// Photon selects caching through CachingOption instead.
        /// </summary>
        internal bool AddToRoomCache;
    }
}
