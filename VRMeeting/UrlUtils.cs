/*
 * Builds every page address as a compile-time constant from one shared prefix, with one constant
 * for each page and locale.
 */
namespace VRMeeting
{
    /// <summary>
    /// Addresses of the web pages the app opens: legal pages, contact pages and version downloads.
    /// </summary>
    public static class UrlUtils
    {
        /// <summary>
        /// Every constant below is joined with this prefix at compile time, so changing it moves
        /// all the pages. Assemblies that read these constants keep the old text until they are
        /// rebuilt, because C# inlines constants.
        /// </summary>
        private const string Site = "https://sync.vive.example/";

        /// <summary>
        /// The suffixes EN, CHT and CHS select the en, zh-tw and zh-cn path segments; the contact
        /// group also adds JP for ja-jp.
        /// </summary>
        public const string PrivacyEN = Site + "en/privacy";
        public const string PrivacyCHT = Site + "zh-tw/privacy";
        public const string PrivacyCHS = Site + "zh-cn/privacy";

        public const string VRTermsOfUseEN = Site + "en/terms-of-use";
        public const string VRTermsOfUseCHT = Site + "zh-tw/terms-of-use";
        public const string VRTermsOfUseCHS = Site + "zh-cn/terms-of-use";

        public const string ViewerTermsOfUseEN = Site + "en/viewer-terms-of-use";
        public const string ViewerTermsOfUseCHT = Site + "zh-tw/viewer-terms-of-use";
        public const string ViewerTermsOfUseCHS = Site + "zh-cn/viewer-terms-of-use";

        public const string HtcAccountTermsEN = Site + "en/account-terms";
        public const string HtcAccountTermsCHT = Site + "zh-tw/account-terms";
        public const string HtcAccountTermsCHS = Site + "zh-cn/account-terms";

        /// <summary>
        /// Unlike the legal pages, this one has no locale segment, so every language shares it.
        /// </summary>
        public const string ThirdPartyInfoUrl = Site + "third-party-notices";

        public const string AltatroContactUsUrlEN = Site + "en/contact";
        public const string AltatroContactUsUrlCHT = Site + "zh-tw/contact";
        public const string AltatroContactUsUrlCHS = Site + "zh-cn/contact";
        public const string AltatroContactUsUrlJP = Site + "ja-jp/contact";

        /// <summary>
        /// The download targets also have no locale: the general link is the base download path,
        /// and each of the others adds one segment for a platform or package.
        /// </summary>
        public const string VersionCheckDownloadGeneralLink = Site + "download";
        public const string VersionCheckDownloadApkLink = Site + "download/android.apk";
        public const string VersionCheckDownloadGoogleStoreLink = Site + "download/google-play";
        public const string VersionCheckDownloadIOSLink = Site + "download/app-store";
    }
}
