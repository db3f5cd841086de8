// Stand-in for Photon's namespace ExitGames.UtilityScripts: the project only imports it. A namespace of a
// referenced assembly is seen only through a type in it, hence this internal marker.
namespace ExitGames.UtilityScripts
{
    internal static class UtilityScriptsNamespace
    {
    }
}
