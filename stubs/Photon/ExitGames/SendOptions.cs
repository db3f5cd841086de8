// Stand-in for Photon's ExitGames.Client.Photon.SendOptions (reliable or unreliable sending).
namespace ExitGames.Client.Photon
{
    public struct SendOptions
    {
        public static readonly SendOptions SendReliable = new SendOptions { Reliability = true };
        public static readonly SendOptions SendUnreliable = new SendOptions { Reliability = false };

        /// <summary>
        /// Photon's struct also has DeliveryMode, Encrypt and Channel; this stub keeps only
        /// Reliability.
        /// </summary>
        public bool Reliability;
    }
}
