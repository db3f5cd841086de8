/*
 * String helper that masks ids and tokens for log output.
 */
namespace VRMeeting
{
    /// <summary>
    /// Sync RTM helpers
    /// </summary>
    public static class SyncRTMUtils
    {
        /// <summary>
        /// Hide most of an id or token for logs: keeps the first and last 3 characters
        /// </summary>
        /// <param name="input">id or token</param>
        /// <returns>masked string</returns>
        public static string GetHideString(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            // Six characters or fewer are replaced entirely by stars, so no part of a short value
            // is shown.
            if (input.Length <= 6)
            {
                return new string('*', input.Length);
            }

            // Example: a ten-character value keeps 3, then 4 stars, then 3, so "abcdefghij"
            // becomes "abc****hij".
            return input.Substring(0, 3) + new string('*', input.Length - 6) + input.Substring(input.Length - 3);
        }
    }
}
