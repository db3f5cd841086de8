/*
 * Lazily creates one shared instance and uses the GC's memory info to answer whether loading a
 * given byte count would leave less than 256 MB free.
 */
using System;

namespace VRMeeting
{
    /// <summary>
    /// Tells whether the app is about to run out of memory: loading something of the given size would leave less than
    /// the reserve free of the memory the process may use.
    /// </summary>
    public class MemoryStatusManager
    {
        // Kept free for the engine and the rest of the app.
        private const long ReserveBytes = 256L * 1024 * 1024;

        private static MemoryStatusManager instance;

        public static MemoryStatusManager Instance
        {
            get
            {
                if (null == instance)
                {
                    instance = new MemoryStatusManager();
                }
                return instance;
            }
        }

        public bool IsAlmostOutOfMemory(long bytesToLoad)
        {
            GCMemoryInfo info = GC.GetGCMemoryInfo();
            // Free memory is the limit the GC reports minus the managed heap in use, read without
            // forcing a collection. For example, 2 GB available and 1.5 GB used leave 512 MB.
            // Loading 300 MB then leaves 212 MB, which is under the reserve, so the method returns
            // true.
            long available = info.TotalAvailableMemoryBytes - GC.GetTotalMemory(false);
            return available - bytesToLoad < ReserveBytes;
        }
    }
}
