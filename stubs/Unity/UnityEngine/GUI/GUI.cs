// Stand-in for UnityEngine.GUI (Unity engine): immediate-mode debug UI. Nothing is drawn; a button reports a click
// only when a start or a test has pressed it by its label with PressButton (the click is used up by the first
// Button drawn with that label); a text field returns its text unchanged.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUI
    {
        private static readonly HashSet<string> s_Pressed = new HashSet<string>();

        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;

        /// <summary>Makes the next GUI/GUILayout button with this label report a click.</summary>
        public static void PressButton(string text)
        {
            lock (s_Pressed) s_Pressed.Add(text ?? "");
        }

        internal static bool TakeClick(string text)
        {
            // With enabled false the && skips Remove, so the press stays pending until a Button
            // with that label runs while enabled.
            lock (s_Pressed) return enabled && s_Pressed.Remove(text ?? "");
        }

        public static bool Button(Rect position, string text) { return TakeClick(text); }

        public static void Label(Rect position, string text) { }

        public static string TextField(Rect position, string text, int maxLength)
        {
            return text != null && text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }
    }
}
