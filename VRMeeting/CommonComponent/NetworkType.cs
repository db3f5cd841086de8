/*
 * Tells reaching the multiplayer server over the internet apart from a local network.
 */
namespace CommonComponent
{
    /// <summary>
    /// Kind of network the multiplayer server is reached through.
    /// </summary>
    public enum NetworkType
    {
        Internet,
        Lan
    }
}
