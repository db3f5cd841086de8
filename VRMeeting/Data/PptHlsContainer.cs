/*
 * Wrapper whose data string must be parsed again to get the PptHlsData.
 */
using System;

namespace VRMeeting.Data
{
    // The web service's answer about a presentation's HLS stream: data is the PptHlsData as JSON.
    [Serializable]
    public class PptHlsContainer
    {
        public string data;
    }
}
