// Stand-in for UnityEngine.GUILayout (Unity engine): automatic-layout debug UI; see GUI (nothing is drawn, buttons
// click only when pressed with GUI.PressButton).
namespace UnityEngine
{
    public class GUILayout
    {
        /// <summary>
        /// Options are ignored here; nothing is laid out.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.TakeClick(text); }

        public static void Label(string text, params GUILayoutOption[] options) { }

        public static void BeginHorizontal(params GUILayoutOption[] options) { }

        public static void EndHorizontal() { }
    }
}
