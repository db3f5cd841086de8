/*
 * Reads the major and minor parts by splitting Application.version on dots at every access.
 */
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// The app's version (Application.version, "major.minor.build").
    /// </summary>
    public static class Version
    {
        public static uint majorVersion
        {
            get { return Part(0); }
        }

        public static uint minorVersion
        {
            get { return Part(1); }
        }

        public static string GetFullVersion()
        {
            return Application.version;
        }

        private static uint Part(int index)
        {
            string[] parts = Application.version.Split('.');
            uint value;
            // A missing or non-numeric part gives 0: "2.15.3" yields 2 and 15, while "3" yields a
            // minor of 0.
            return (parts.Length > index && uint.TryParse(parts[index], out value)) ? value : 0;
        }
    }
}
