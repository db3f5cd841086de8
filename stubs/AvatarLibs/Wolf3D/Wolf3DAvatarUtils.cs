// Stand-in for Wolf3D.ViveSync.Wolf3DAvatarUtils (the Wolf3D / Ready Player Me avatar SDK): the level of detail every
// avatar is forced to (-1: each avatar picks its own by distance); there are no Wolf3D avatars here to apply it to.
namespace Wolf3D.ViveSync
{
    public static class Wolf3DAvatarUtils
    {
        public static int ForceLODLevel = -1;
    }
}
