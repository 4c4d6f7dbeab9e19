// Stand-in for Unity's immediate-mode GUILayout, used by an admin tool's OnGUI: draws nothing,
// buttons are never pressed and text fields keep their text.
namespace UnityEngine
{
    /// <summary>Stand-in for Unity's GUILayoutOption.</summary>
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
        }
    }

    /// <summary>Stand-in for Unity's GUILayout.</summary>
    public static class GUILayout
    {
        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static string TextField(string text, params GUILayoutOption[] options) => text;

        public static bool Button(string text, params GUILayoutOption[] options) => false;

        public static GUILayoutOption MinWidth(float minWidth) => new GUILayoutOption();
    }
}
