/*
 * Serializable pair of a meeting area name and its server address, both kept as strings.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// One meeting area and the address of its server.
    /// </summary>
    [Serializable]
    public class AreaVsAddressData
    {
        public string area;
        public string address;
    }
}
