// Stand-in for the itSeez3D Avatar SDK storage (ItSeez3D.AvatarSdk.Core): avatar folders under the persistent data path.
namespace ItSeez3D.AvatarSdk.Core
{
    public class AvatarStorage
    {
        public string GetAvatarsDirectory()
        {
            string path = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "avatars");
            System.IO.Directory.CreateDirectory(path);
            return path;
        }

        public string GetAvatarDirectory(string avatarCode, PathOriginOptions options)
        {
            // The options argument is ignored, so the path is always full.
            string path = System.IO.Path.Combine(GetAvatarsDirectory(), avatarCode);
            System.IO.Directory.CreateDirectory(path);
            return path;
        }
    }
}
