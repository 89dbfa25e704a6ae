// Stand-in for Unity's immediate-mode GUI (IMGUI): nothing is drawn; the labels of the buttons drawn in the
// last frame are kept, and the button drawn at a pending press's place with its label returns true, in the next
// frame only, if GUI.enabled was true when it was drawn.
// Written for this project; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class GUIStyleState { }

    [Serializable]
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            normal = other.normal;
            hover = other.hover;
            active = other.active;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
        }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle button = new GUIStyle();
    }

    public static class GUI
    {
        private static int s_PendingPress = -1;
        private static string s_PendingLabel;
        private static List<string> s_Drawing = new List<string>();
        private static List<string> s_LastFrame = new List<string>();
        private static List<bool> s_DrawingEnabled = new List<bool>();
        private static List<bool> s_LastFrameEnabled = new List<bool>();
        private static readonly Dictionary<int, string> s_Typed = new Dictionary<int, string>();
        private static List<string> s_DrawingFields = new List<string>();
        private static List<string> s_LastFrameFields = new List<string>();
        private static GUISkin s_Skin;

        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static GUISkin skin => s_Skin ??= ScriptableObject.CreateInstance<GUISkin>();

        /// <summary>The labels of the IMGUI buttons drawn in the last frame.</summary>
        public static IReadOnlyList<string> LastFrameButtons => s_LastFrame;

        /// <summary>Whether each button of the last frame took clicks (GUI.enabled when it was drawn).</summary>
        public static IReadOnlyList<bool> LastFrameButtonsEnabled => s_LastFrameEnabled;

        /// <summary>Whether the last queued press reached its button.</summary>
        public static bool LastPressDone { get; private set; }

        /// <summary>Presses the last frame's button number <paramref name="button"/> (0 = first) in the next frame, if it is drawn there again.</summary>
        public static void QueuePress(int button)
        {
            s_PendingPress = button;
            s_PendingLabel = s_LastFrame[button];
            LastPressDone = false;
        }

        /// <summary>The texts of the IMGUI text fields drawn in the last frame, in drawing order.</summary>
        public static IReadOnlyList<string> LastFrameTextFields => s_LastFrameFields;

        /// <summary>Types a text into the text field drawn at this place (1 = first) the next time it is drawn.</summary>
        public static void QueueText(int field, string text) => s_Typed[field] = text;

        internal static string TextFieldDrawn(string text)
        {
            int field = s_DrawingFields.Count + 1;
            if (enabled && s_Typed.TryGetValue(field, out string typed)) { s_Typed.Remove(field); text = typed; }
            s_DrawingFields.Add(text ?? "");
            return text;
        }

        internal static void ResetState()
        {
            s_PendingPress = -1;
            s_Drawing = new List<string>();
            s_LastFrame = new List<string>();
            s_DrawingEnabled = new List<bool>();
            s_LastFrameEnabled = new List<bool>();
            s_Typed.Clear();
            s_DrawingFields = new List<string>();
            s_LastFrameFields = new List<string>();
            s_Skin = null;
        }

        internal static void BeginFrame()
        {
            s_Drawing = new List<string>();
            s_DrawingEnabled = new List<bool>();
            s_DrawingFields = new List<string>();
        }

        internal static void EndFrame()
        {
            s_LastFrame = s_Drawing;
            s_LastFrameEnabled = s_DrawingEnabled;
            s_LastFrameFields = s_DrawingFields;
            // A press lasts one frame: if its button was not drawn there, it is lost, not kept for another button.
            s_PendingPress = -1;
        }

        internal static bool ButtonPressed(string label)
        {
            string text = label ?? "";
            s_Drawing.Add(text);
            s_DrawingEnabled.Add(enabled);
            if (s_Drawing.Count - 1 != s_PendingPress || text != s_PendingLabel || !enabled) return false;
            s_PendingPress = -1;
            LastPressDone = true;
            return true;
        }

        public static bool Button(Rect position, string text) => ButtonPressed(text);
        public static bool Button(Rect position, string text, GUIStyle style) => ButtonPressed(text);
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static string TextField(Rect position, string text, GUIStyle style) => TextFieldDrawn(text);
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
        public static void EndScrollView() { }
        public static void EndScrollView(bool handleScrollWheel) { }
    }
}
