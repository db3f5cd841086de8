// Stand-in for PUN's demo namespace Photon.Pun.Demo.Cockpit: the project only imports it. A namespace of a
// referenced assembly is seen only through a type in it, hence this internal marker.
namespace Photon.Pun.Demo.Cockpit
{
    internal static class CockpitNamespace
    {
    }
}
