// Stand-in for Photon's ExitGames.UtilityScripts namespace: the project only imports it.
namespace ExitGames.UtilityScripts
{
}
