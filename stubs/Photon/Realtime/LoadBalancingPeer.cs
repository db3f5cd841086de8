// Stand-in for Photon.Realtime.LoadBalancingPeer (the client's connection to the Photon server): the in-process
// server stand-in answers at once, so the measured round trip time is 0 ms.
namespace Photon.Realtime
{
    public class LoadBalancingPeer
    {
        /// <summary>
        /// Always 0 here; Photon measures the real round trip.
        /// </summary>
        public int RoundTripTime { get; }
    }
}
