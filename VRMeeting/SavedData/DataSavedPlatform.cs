/*
 * Names the device families with separate saved data; each name's text becomes a storage key.
 */
namespace VRMeeting.SavedData
{
    /// <summary>
    /// The device families a user's saved data is kept apart for.
    /// </summary>
    public enum DataSavedPlatform
    {
        Pc,
        Cosmos,
        Mobile,
        Hubble,
        AndroidViewer,
        OculusQuest,
        Sunrise,
        IosViewer,
    }
}
