/*
 * Read-only payload naming, by display string, which option menu to open, with static name strings
 * for five known menus.
 */
using UnityEngine;

namespace VRMeeting.Events.SyncMenu
{
    public class PDSOpenOptionMenuEvent
    {
        /// <summary>
        /// Same values as the close event's names, but with no whiteboard pen entry.
        /// </summary>
        public static string CameraOptionMenuName = "Camera Option Menu";
        public static string CommentOptionMenuName = "Comment Option Menu";
        public static string EmojiOptionMenuName = "Emoji Option Menu";
        public static string DrawingPenOptionMenuName = "Drawing Pen Option Menu";
        public static string LaserPenOptionMenuName = "Laser Pen Option Menu";

        public readonly string targetOptionMenuName;
        public PDSOpenOptionMenuEvent(string targetOptionMenuName)
        {
            this.targetOptionMenuName = targetOptionMenuName;
        }
    }
}
