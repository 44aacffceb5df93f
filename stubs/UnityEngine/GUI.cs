// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout): each OnGUI pass is drawn as text lines,
// printed when the screen changes; the host driver queues button clicks and typed text.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
    }

    public static class GUI
    {
        public static void Box(Rect position, string text)
        {
            GUILayout.Draw("[box] " + text);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            GUILayout.Draw("[image " + image.width + "x" + image.height + "]");
        }
    }

    public static class GUILayout
    {
        static readonly object sync = new object();
        static readonly Queue<string> clicks = new Queue<string>();
        static readonly Queue<string> texts = new Queue<string>();
        static StringBuilder pass = new StringBuilder();
        internal static string screen = "";

        internal static void QueueClick(string label)
        {
            lock (sync)
                clicks.Enqueue(label);
        }

        internal static void QueueText(string text)
        {
            lock (sync)
                texts.Enqueue(text);
        }

        internal static bool pending
        {
            get { lock (sync) return clicks.Count > 0 || texts.Count > 0; }
        }

        internal static void Draw(string line)
        {
            pass.AppendLine(line);
        }

        internal static void BeginPass()
        {
            pass = new StringBuilder();
        }

        internal static void EndPass()
        {
            var drawn = pass.ToString();
            if (drawn != screen && drawn.Length > 0)
                Console.Write("--- screen ---" + Environment.NewLine + drawn);
            screen = drawn;
        }

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static void FlexibleSpace()
        {
        }

        public static void Space(float pixels)
        {
        }

        public static GUILayoutOption MaxHeight(float maxHeight)
        {
            return new GUILayoutOption();
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            Draw(text);
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            Draw("[" + text + "]");
            lock (sync)
            {
                // Unity returns true in the frame when the user clicks the button, but here it
                // returns true only when the click at the front of the queue carries this exact
                // label. A queued label that no button matches stays at the front and blocks every
                // click behind it.
                if (clicks.Count == 0 || clicks.Peek() != text)
                    return false;
                clicks.Dequeue();
                return true;
            }
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            lock (sync)
                if (texts.Count > 0)
                    text = texts.Dequeue();
            Draw("[" + text + "_]");
            return text;
        }
    }
}
