/*
 * Lists lip-sync backends by integer value; the last four members are aliases of earlier values,
 * so ToString may return either name.
 */
namespace LanneVo
{
    public enum LipSyncType
    {
        SalsaLipSync = 0,
        SalsaLipSyncV2 = 1,
        SRanipal = 2,
        SalsaLipSyncForVRM = 3,
        SRanipalForVRM = 4,
        None = 5,
        // Names the VR meeting app uses.
        SALSA = SalsaLipSync,
        LipSyncPlugin = SRanipal,
        Apex = SRanipal,
        Viseme = SRanipalForVRM,
    }
}
