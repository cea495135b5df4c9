// Stand-in for UnityEngine's immediate-mode GUILayout: nothing is drawn; Button(caption) returns
// true in the OnGUI pass after Engine.PressGui(caption) asked for it.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        internal static readonly HashSet<string> pressed = new HashSet<string>();
        internal static void Reset() { pressed.Clear(); }

        public static bool Button(string text, params GUILayoutOption[] options) { return pressed.Remove(text); }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }
}
