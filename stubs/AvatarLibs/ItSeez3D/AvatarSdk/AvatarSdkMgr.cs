// Stand-in for the itSeez3D Avatar SDK manager (ItSeez3D.AvatarSdk.Core.AvatarSdkMgr): local storage only.
namespace ItSeez3D.AvatarSdk.Core
{
    public static class AvatarSdkMgr
    {
        private static AvatarStorage s_Storage;

        public static bool IsInitialized { get { return s_Storage != null; } }

        public static void Init(object stringMgr = null, object iocContainer = null, SdkType sdkType = SdkType.Cloud)
        {
            // Ignores every argument and always makes a fresh local storage.
            s_Storage = new AvatarStorage();
        }

        public static AvatarStorage Storage()
        {
            return s_Storage;
        }
    }
}
