/*
 * Outcome codes shared by connection and room-join results; PhotonNetworkUtility maps Photon
 * disconnect causes and join-failure codes onto them, with Exception as the catch-all and Success
 * also standing for a disconnect the client asked for.
 */
namespace CommonComponent
{
    /// <summary>
    /// Result of connecting to the multiplayer server or joining a room.
    /// </summary>
    public enum NetworkConnectionErrorCode
    {
        Success,
        Exception,
        ExceptionOnConnect,
        SecurityExceptionOnConnect,
        InternalReceiveException,
        DisconnectByClientTimeout,
        DisconnectByServerTimeout,
        DisconnectByServerLogic,
        DisconnectByServerReasonUnknown,
        DisconnectByServerUserLimit,
        CustomAuthenticationFailed,
        InvalidAuthentication,
        AuthenticationTicketExpired,
        OperationNotAllowedInCurrentState,
        MaxCcuReached,
        InvalidRegion,
        GameFull,
        GameNotExist
    }
}
