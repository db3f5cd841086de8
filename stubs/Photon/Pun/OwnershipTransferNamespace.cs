// Stand-in for PUN's namespace Photon.Pun.OwnershipTransfer: the project only imports it. A namespace of a
// referenced assembly is seen only through a type in it, hence this internal marker.
namespace Photon.Pun.OwnershipTransfer
{
    internal static class OwnershipTransferNamespace
    {
    }
}
