/*
 * Deletes locally cached avatar folders that have not been read for over a month. The public entry
 * point turns "now minus one month" into Unix seconds and passes it to the private overload. That
 * overload walks every folder under the avatars directory and reads each folder's last-read time
 * through GetLastReadTime. Both helpers initialize AvatarSdkMgr in LocalCompute mode if needed
 * before touching storage.
 */
namespace VRMeeting
{
    using System;
    using System.IO;
    using ItSeez3D.AvatarSdk.Core;
    using UnityEngine;

    public static class VRMeetingAvatarDataUtils
    {
        public static readonly string UPDATE_TIME_FILE_NAME = "updateTime.txt";
        public static readonly string LAST_READ_TIME_FILE_NAME = "lastReadTime.txt";

        /// <summary>
        /// Reads the Unix-seconds text stored in the avatar folder's last-read file, returning -1
        /// when the folder or the file is missing.
        /// </summary>
        static long GetLastReadTime(string avatarCode)
        {
            if (!AvatarSdkMgr.IsInitialized)
            {
                AvatarSdkMgr.Init(null, null, SdkType.LocalCompute);
            }

            var avatarDirectory = AvatarSdkMgr.Storage().GetAvatarDirectory(avatarCode, PathOriginOptions.FullPath);
            if (!Directory.Exists(avatarDirectory))
            {
                return -1;
            }

            var lastReadPath = Path.Combine(avatarDirectory, LAST_READ_TIME_FILE_NAME);
            if (!File.Exists(lastReadPath))
            {
                return -1;
            }

            var content = File.ReadAllText(lastReadPath);
            var lastRead = -1L;
            // On a parse failure TryParse sets lastRead to 0, not -1, so unreadable content
            // returns 0; both values fall below any real cutoff.
            long.TryParse(content, out lastRead);

            return lastRead;
        }

        /// <summary>
        /// 清除一个月以上未读取的头像資料
        /// </summary>
        public static void CleanUpOutdatedBinaryData()
        {
            // Local time shifted back one calendar month; converted to Unix seconds below so it
            // compares with the stored values.
            var oneMonthAgo = DateTimeOffset.Now;
            oneMonthAgo = oneMonthAgo.AddMonths(-1);

            CleanUpOutdatedBinaryData(oneMonthAgo.ToUnixTimeSeconds());
        }

        static void CleanUpOutdatedBinaryData(long outdateTimestamp)
        {
            if (!AvatarSdkMgr.IsInitialized)
            {
                AvatarSdkMgr.Init(null, null, SdkType.LocalCompute);
            }

            var avatarsDirectory = AvatarSdkMgr.Storage().GetAvatarsDirectory();
            if (!Directory.Exists(avatarsDirectory))
            {
                return;
            }

            var avatarDirectories = Directory.GetDirectories(avatarsDirectory);
            foreach (var avatarDirectory in avatarDirectories)
            {
                // The folder name is used as the avatar code, so GetLastReadTime resolves back to
                // this same folder through storage.
                var avatarCode = new DirectoryInfo(avatarDirectory).Name;
                var lastRead = GetLastReadTime(avatarCode);
                // Strict less-than keeps a folder read exactly at the cutoff. Folders with a
                // missing or unparsable file (-1 or 0) are always deleted, recursively with all
                // contents.
                if (lastRead < outdateTimestamp)
                {
                    Directory.Delete(avatarDirectory, true);
                    Debug.Log("[RealisticAvatarGenerator] outdate binary data deleted: " + avatarCode);
                }
            }
        }
    }
}
