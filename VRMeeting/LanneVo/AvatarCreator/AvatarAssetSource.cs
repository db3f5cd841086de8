/*
 * Names the three places an avatar asset can be loaded from: local, asset bundle or NFT.
 */
namespace LanneVo.AvatarCreator
{
    /// <summary>
    /// The source of the avatar asset
    /// </summary>
    public enum AssetSource
    {
        Local, //local asset such as head

        AssetBundle, //asset bundle asset such as body

        Nft //nft asset
    }
}
