/*
 * Builds the JSON bodies for email and phone sign-in, which differ only in the key that names the
 * account. GetTimestamp returns the current UTC time in Unix milliseconds.
 */
using System;

namespace CommonComponent
{
    /// <summary>
    /// Helpers of the account sign-in calls: request bodies and time stamps in milliseconds.
    /// </summary>
    public static class AccountAuthUtility
    {
        // Seconds taken off a token's lifetime so it is refreshed before the server drops it.
        public const int ExpriedTimeBuffer = 300;

        public static long GetTimestamp()
        {
            // Returns milliseconds, while ExpriedTimeBuffer is in seconds, so the buffer must be
            // multiplied by 1000 before the two are combined.
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        public static JSONObject CreateEmailObject(string clientId, string mail, string password)
        {
            JSONObject body = new JSONObject();
            // The key names are sent to the server exactly as written, so they must match what it
            // expects.
            body.AddField("clientId", clientId);
            body.AddField("emailAddress", mail);
            body.AddField("password", password);
            return body;
        }

        public static JSONObject CreatePhoneObject(string clientId, string phone, string password)
        {
            JSONObject body = new JSONObject();
            body.AddField("clientId", clientId);
            body.AddField("phoneNumber", phone);
            body.AddField("password", password);
            return body;
        }
    }
}
