// Stand-in for Photon.Realtime.ErrorCode (operation error codes of the Photon server).
namespace Photon.Realtime
{
    public static class ErrorCode
    {
        public const short Ok = 0;
        public const short GameFull = 32765;
        public const short GameClosed = 32764;
        public const short GameIdAlreadyExists = 32766;
        public const short GameDoesNotExist = 32758;
        public const short JoinFailedFoundActiveJoiner = 32746;
        public const short JoinFailedFoundInactiveJoiner = 32749;
    }
}
