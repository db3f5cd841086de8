/*
 * Lists headset and screen-only devices; invalid is -1, NotDefined is 0, and the rest count upward
 * from 1 in order.
 */
namespace CommonComponent
{
    public enum VRHeadSetDevice
    {
        invalid = -1,
        NotDefined = 0,
        Vive,
        VivePro,
        VivePro2,
        Focus,
        Sunrise,
        Hubble,
        Horus,
        Index,
        Oculus,
        OculusQuest,
        PurePc,
        PureMacOS,
        PureIos,
        PureAndroid,
        Other,
    }
}
