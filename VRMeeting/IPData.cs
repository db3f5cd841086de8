/*
 * A plain property bag with no logic: two location strings and a flag, all settable by any caller.
 */
namespace VRMeeting
{
    /// <summary>Where the user is, as the IP data service answered (VRMeetingDataManager.RequestIPData).</summary>
    public class IPData
    {
        public string CountryCode { get; set; }

        public string CityName { get; set; }

        public bool IsInited { get; set; }
    }
}
