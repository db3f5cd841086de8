/*
 * Pairs PackData with UnPack, which takes back an array shaped as PackData returns.
 */
namespace CommonComponent.Multiplayer
{
    /// <summary>
    /// Custom data that packs itself into the sync data.
    /// </summary>
    public interface IPackObject
    {
        byte[] PackData();

        void UnPack(byte[] btArray);
    }
}
