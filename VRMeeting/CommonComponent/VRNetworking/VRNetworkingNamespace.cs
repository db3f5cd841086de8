// Namespace of the networking helpers the lobby landing controller imports without using any of its types.
namespace CommonComponent.VRNetworking
{
}
