// Stand-in for Photon.Realtime.AppSettings (app id, region and server address a client connects with).
namespace Photon.Realtime
{
    public class AppSettings
    {
        public string AppIdRealtime;
        public string AppIdVoice;
        public string FixedRegion;
        public string Server;
        public int Port;
        public bool UseNameServer = true;
    }
}
