/*
 * Picks a release note file by language code and falls back to the default code's file. The text
 * is returned through the out parameter, and the return value tells whether any file was found.
 */
using System.IO;
using SmartLocalization;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Reads the release note shipped with the app: StreamingAssets/ReleaseNote/ReleaseNote_&lt;language code&gt;.txt,
    /// the English one when the language has none.
    /// </summary>
    public static class ReleaseNoteUtils
    {
        private const string DefaultLanguageCode = "en-US";

        public static bool LoadNoteFile(out string note, bool useCurrentLanguage)
        {
            note = string.Empty;
            string languageCode = DefaultLanguageCode;
            // The current culture is used only when the caller asks for it and both the language
            // manager and a loaded culture exist; otherwise the default code stays.
            if (useCurrentLanguage && LanguageManager.Instance != null && LanguageManager.Instance.CurrentlyLoadedCulture != null)
            {
                languageCode = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
            }
            string path = NotePath(languageCode);
            if (!File.Exists(path))
            {
                path = NotePath(DefaultLanguageCode);
            }
            // Reached after the fallback too, so false means neither the chosen file nor the
            // default one exists; note is then left empty.
            if (!File.Exists(path))
            {
                Debug.LogWarning("[ReleaseNoteUtils::LoadNoteFile] no release note file: " + path);
                return false;
            }
            note = File.ReadAllText(path);
            return true;
        }

        private static string NotePath(string languageCode)
        {
            return Path.Combine(Application.streamingAssetsPath, "ReleaseNote", "ReleaseNote_" + languageCode + ".txt");
        }
    }
}
