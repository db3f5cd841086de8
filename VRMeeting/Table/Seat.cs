/*
 * Serializable seat record; an empty id means the seat is free.
 */
using System;

namespace VRMeeting.Table
{
    /// <summary>
    /// One seat of a meeting table: the user sitting there (empty when free).
    /// </summary>
    [Serializable]
    public class Seat
    {
        public string occupiedUserId = string.Empty;
    }
}
