/*
 * Recipient choice read by PhotonNetworkUtility.FindTargetActorIdList to build the list of actor
 * numbers.
 */
namespace CommonComponent
{
    /// <summary>
    /// Who receives a multiplayer message.
    /// </summary>
    public enum NetworkTargets
    {
        ALL,
        OTHERS,
        SPECIFIC_PLAYER
    }
}
