// Stand-in for Photon.Realtime.ReceiverGroup (who receives a raised event).
namespace Photon.Realtime
{
    public enum ReceiverGroup
    {
        Others = 0,
        All = 1,
        MasterClient = 2
    }
}
