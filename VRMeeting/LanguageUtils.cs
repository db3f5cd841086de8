/*
 * Picks the SmartLocalization culture code for the UI. GetDefaultLanguage first looks for a
 * Viveport language in the current user's Windows registry and falls back to Unity's system
 * language. Both converters map their input onto the same supported set and default to en-US, so
 * IsLanguageSupported accepts any code they return.
 */
using UnityEngine;
using SmartLocalization;

namespace VRMeeting
{
    public static class LanguageUtils
    {
        /// <summary>
        /// The ref value is overwritten on both paths, so the caller's incoming value is never
        /// returned unchanged.
        /// </summary>
        public static void GetDefaultLanguage(ref string languageCodeStr)
        {
            if(GetViveportLanguage(ref languageCodeStr))
            {
                return;
            }
            
            GetSystemLanguage(out languageCodeStr);
        }

        public static void GetSystemLanguage(out string languageCodeStr)
        {
            SystemLanguage sysLang = Application.systemLanguage;
            languageCodeStr = ConvertSystemLanguageToSmartLocalizationCode(sysLang);
        }

        public static bool GetViveportLanguage(ref string languageCodeStr)
        {
            // OpenSubKey returns null when the key is missing; that is the only case that reports
            // false and leads to the system-language fallback.
            Microsoft.Win32.RegistryKey viveportLanguageKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\HTC\Htc Vive\");
            string viveportLanguageCode = string.Empty;
            if (viveportLanguageKey != null)
            {
                // A missing or non-string Language value becomes null here, yet the method still
                // returns true with en-US, so the system language is not consulted.
                viveportLanguageCode = viveportLanguageKey.GetValue("Language") as string;
                viveportLanguageKey.Close();
                
                languageCodeStr = ConvertViveportLanguageCodeToSmartLocalizationCode(viveportLanguageCode);
                return true;
            }
            
            return false;
        }

        public static string ConvertSystemLanguageToSmartLocalizationCode(SystemLanguage sysLang)
        {
            Debug.Log("SystemLanguage: " + sysLang);
            // Any system language not listed here maps to en-US.
            switch (sysLang)
            {
                case SystemLanguage.English:
                    return "en-US";
                case SystemLanguage.ChineseTraditional:
                    return "zh-TW";
                case SystemLanguage.Japanese:
                    return "ja-JP";
                case SystemLanguage.ChineseSimplified:
                    return "zh-CN";
                case SystemLanguage.French:
                    return "fr-FR";
                case SystemLanguage.German:
                    return "de-DE";
                case SystemLanguage.Korean:
                    return "ko-KR";
                case SystemLanguage.Russian:
                    return "ru-RU";
                case SystemLanguage.Italian:
                    return "it-IT";
                case SystemLanguage.Polish:
                    return "pl-PL";
                case SystemLanguage.Spanish:
                    return "es-ES";
                default:
                    return "en-US";
            }
        }

        public static string ConvertViveportLanguageCodeToSmartLocalizationCode(string viveportLanguageCode)
        {
            Debug.Log("viveport Language Code: " + viveportLanguageCode);
            // Viveport codes use an underscore where SmartLocalization uses a hyphen.
            switch (viveportLanguageCode)
            {
                case "en_US":
                    return "en-US";
                case "zh_TW":
                    return "zh-TW";
                case "ja_JP":
                    return "ja-JP";
                case "zh_CN":
                    return "zh-CN";
                case "fr_FR":
                    return "fr-FR";
                case "de_DE":
                    return "de-DE";
                case "ko_KR":
                    return "ko-KR";
                case "ru_RU":
                    return "ru-RU";
                case "it_IT":
                    return "it-IT";
                case "pl_PL":
                    return "pl-PL";
                case "es_ES":
                    return "es-ES";
                case "es":
                    return "es";
                case "ar_SA":
                default:
                    // Regional Spanish other than Spain maps to the generic es, e.g. es_MX gives
                    // es; ar_SA, null and all other codes give en-US.
                    if(!string.IsNullOrEmpty(viveportLanguageCode) && viveportLanguageCode.StartsWith("es_") && viveportLanguageCode != "es_ES")
                    {
                        return "es";
                    }
                    else
                    {
                        return "en-US";
                    }
            }
        }
        
        public static bool IsLanguageSupported(string smartLocalizationFormatCode)
        {
            // Accepts exactly the codes the two converters can return, so their output always
            // passes; any other string logs a warning.
            switch (smartLocalizationFormatCode)
            {
                case "en-US":
                case "zh-TW":
                case "ja-JP":
                case "zh-CN":
                case "fr-FR":
                case "de-DE":
                case "ko-KR":
                case "ru-RU":
                case "it-IT":
                case "pl-PL":
                case "es-ES":
                case "es":
                    Debug.Log(smartLocalizationFormatCode + " is supported.");
                    return true;
            }
            Debug.LogWarning(smartLocalizationFormatCode + " is not supported.");
            return false;
        }
    }
}
