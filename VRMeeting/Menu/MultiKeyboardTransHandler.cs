/*
 * Offset is private and only Reset or its initializer ever writes it, and both give LowestOffset,
 * so every read of Offset returns 0.45.
 */
namespace VRMeeting.Menu
{
    /// <summary>
    /// Where an in-room keyboard opens below the menu that asks for it: a menu moves it back to the lowest spot
    /// (Reset) before opening it.
    /// </summary>
    public static class MultiKeyboardTransHandler
    {
        // Metres below the menu's centre: the lowest spot.
        public const float LowestOffset = 0.45f;

        /// <summary>
        /// Shared by every keyboard, since the class is static.
        /// </summary>
        private static float offset = LowestOffset;

        public static float Offset
        {
            get { return offset; }
        }

        public static void Reset()
        {
            offset = LowestOffset;
        }
    }
}
