// Stand-in for the itSeez3D Avatar SDK's PathOriginOptions (ItSeez3D.AvatarSdk.Core).
namespace ItSeez3D.AvatarSdk.Core
{
    public enum PathOriginOptions
    {
        RelativeToAvatarsDirectory,
        FullPath
    }
}
