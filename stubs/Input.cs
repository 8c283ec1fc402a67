// Stand-in of the Unity engine's Input: the host sets keys, mouse and touch one frame at a
// time, and the frame loop clears them. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, Space, LeftArrow, RightArrow, UpArrow, DownArrow }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();
        static bool buttonDown, buttonUp;
        internal static bool buttonHeld;
        internal static Vector2 pressPosition;

        // Pixels from the bottom left, as in Unity.
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return touches.Count; } }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && buttonDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && buttonUp; }
        public static Touch GetTouch(int index) { return touches[index]; }

        // For the host: this frame's input.
        public static void SimulateKey(KeyCode key) { keysDown.Add(key); }

        public static void SimulateMouse(Vector2 position, bool down, bool up)
        {
            mousePosition = position;
            buttonDown = down;
            buttonUp = up;
            if (down) pressPosition = position;
            buttonHeld = down || (buttonHeld && !up);
        }

        public static void SimulateTouch(Vector2 position, TouchPhase phase)
        {
            touches.Add(new Touch { position = position, phase = phase });
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            touches.Clear();
            buttonDown = false;
            buttonUp = false;
        }
    }
}
