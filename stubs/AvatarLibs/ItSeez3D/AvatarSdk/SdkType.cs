// Stand-in for the itSeez3D Avatar SDK's SdkType (ItSeez3D.AvatarSdk.Core).
namespace ItSeez3D.AvatarSdk.Core
{
    public enum SdkType
    {
        Cloud,
        LocalCompute
    }
}
