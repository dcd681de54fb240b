// Stands in for the Photon client library's ExitGames.Client.Photon namespace, which DataManager only imports.
namespace ExitGames.Client.Photon
{
	internal class Placeholder { }
}
