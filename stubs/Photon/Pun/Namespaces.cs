// Stand-in for PUN's demo and ownership-transfer namespaces (Photon.Pun.Demo.Cockpit, Photon.Pun.OwnershipTransfer): the project only imports them.
namespace Photon.Pun.Demo.Cockpit
{
}

namespace Photon.Pun.OwnershipTransfer
{
}
