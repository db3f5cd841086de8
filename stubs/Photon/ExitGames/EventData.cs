// Stand-in for Photon's ExitGames.Client.Photon.EventData (an event received in a room).
namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Unlike Photon's class, Sender and CustomData are plain fields here, not values read from a
    /// Parameters table.
    /// </summary>
    public class EventData
    {
        public byte Code;
        public object CustomData;
        public int Sender;
    }
}
