/*
 * Names the multiplayer server to connect to; SERVER_ID_None is the zero value, so an unset field
 * holds it.
 */
namespace CommonComponent
{
    /// <summary>
    /// Multiplayer server: a cloud region, or the local (self-hosted) server.
    /// </summary>
    public enum ServerId
    {
        SERVER_ID_None,
        SERVER_ID_Local,
        SERVER_ID_Asia,
        SERVER_ID_Australia,
        SERVER_ID_Canada,
        SERVER_ID_Europe,
        SERVER_ID_Japan,
        SERVER_ID_South_America,
        SERVER_ID_USA_East,
        SERVER_ID_USA_West
    }
}
