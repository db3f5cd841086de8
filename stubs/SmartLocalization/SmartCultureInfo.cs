// Stand-in for SmartLocalization's SmartCultureInfo (Smart Localization, Unity Asset Store): the culture a language file is for.
namespace SmartLocalization
{
    /// <summary>
    /// Holds only the language code, while Smart Localization's SmartCultureInfo also carries
    /// English and native names.
    /// </summary>
    public class SmartCultureInfo
    {
        public string languageCode;

        public SmartCultureInfo(string languageCode)
        {
            this.languageCode = languageCode;
        }
    }
}
