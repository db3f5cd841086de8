/*
 * Enumerates causes counting up from None at 0. TimeoutDisconnect is not a new cause but an alias
 * holding ClientTimeout's value, so the two compare equal and a switch cannot list both.
 */
namespace CommonComponent
{
    /// <summary>
    /// Why the voice session was left; the first values follow the voice network's own disconnect causes.
    /// </summary>
    public enum VoiceChatDisconnectedCause
    {
        None,
        ExceptionOnConnect,
        Exception,
        ServerTimeout,
        ClientTimeout,
        DisconnectByServerLogic,
        DisconnectByServerReasonUnknown,
        InvalidAuthentication,
        CustomAuthenticationFailed,
        AuthenticationTicketExpired,
        MaxCcuReached,
        InvalidRegion,
        OperationNotAllowedInCurrentState,
        DisconnectByClientLogic,
        DisconnectByServerUserLimit,
        DisconnectByServer,
        TimeoutDisconnect = ClientTimeout,
    }
}
