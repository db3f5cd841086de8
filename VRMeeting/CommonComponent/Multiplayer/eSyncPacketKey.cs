/*
 * Byte-sized keys for the packed sync data. Only PacketBegin (0) and Version (1) are pinned; the
 * rest count on in order, from nTimestamp as 2 up to v3Vec as 20, so inserting or reordering
 * members shifts every later value.
 */
namespace CommonComponent.Multiplayer
{
    /// <summary>
    /// Keys of the packed sync data. Version is 1: the packer writes the pack version (1) right after PacketBegin,
    /// and reading it as the Version key skips the byte that follows it.
    /// </summary>
    public enum eSyncPacketKey : byte
    {
        PacketBegin = 0,
        Version = 1,
        nTimestamp,
        ObjBegin,
        ObjKV,
        ObjKVEnd,
        ValueEnd,
        PacketEnd,
        szPlayerId,
        szObjId,
        tdCameraRig,
        tdHead,
        tdRightHand,
        tdLeftHand,
        tdGeneric,
        v3Pos,
        v3Scale,
        qtRotate,
        v3Left,
        v3Right,
        v3Vec
    }
}
