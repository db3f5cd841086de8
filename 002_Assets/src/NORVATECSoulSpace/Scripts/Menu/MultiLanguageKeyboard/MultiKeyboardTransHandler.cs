namespace VRMeeting.Menu
{
    /// <summary>
    /// Where an in-room keyboard opens below the menu that asks for it: a menu moves it back to the lowest spot
    /// (Reset) before opening it; a menu stacking another keyboard raises it.
    /// </summary>
    public static class MultiKeyboardTransHandler
    {
        // Metres below the menu's centre: the lowest spot.
        public const float LowestOffset = 0.45f;

        private static float offset = LowestOffset;

        public static float Offset
        {
            get { return offset; }
        }

        public static void Reset()
        {
            offset = LowestOffset;
        }

        public static void Raise(float height)
        {
            offset = UnityEngine.Mathf.Max(0f, offset - height);
        }
    }
}
