namespace VRMeeting.SavedData
{
    /// <summary>
    /// The device families whose personal data are kept apart.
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
