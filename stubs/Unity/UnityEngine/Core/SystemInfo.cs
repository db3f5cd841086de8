// Stand-in for UnityEngine.SystemInfo (Unity engine): facts about this machine, from .NET where it knows them.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel => "PC";

        public static string deviceName => Environment.MachineName;

        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;

        /// <summary>
        /// Always 0 here; Unity reports the graphics card's memory in megabytes.
        /// </summary>
        public static int graphicsMemorySize => 0;

        /// <summary>A stable id of this machine and user (a hash of their names).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }
}
