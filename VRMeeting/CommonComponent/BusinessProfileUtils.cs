/*
 * Reads the device id and name from Unity's SystemInfo, and the type from ViveRegisterApp, on
 * every access. Nothing is cached.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// This device as the business profile service knows it (id, name, type sent with web requests and device
    /// registration) and the pricing page the upsell menu opens.
    /// </summary>
    public static class BusinessProfileUtils
    {
        public const string PricingPageUrl = "https://business.vendor.example/pricing";

        public static string devId
        {
            get { return SystemInfo.deviceUniqueIdentifier; }
        }

        public static string devName
        {
            get { return SystemInfo.deviceName; }
        }

        public static string devType
        {
            get { return ViveRegisterApp.Type; }
        }
    }
}
