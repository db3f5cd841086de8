/*
 * Network backends a voice chat session can use; Photon is the only member.
 */
namespace CommonComponent
{
    /// <summary>
    /// The network service a voice chat session runs on.
    /// </summary>
    public enum NetworkSolution
    {
        Photon,
    }
}
