// Stand-in for UnityEngine.Input, KeyCode, DeviceOrientation: input state the host sets, read per frame;
// mouse presses also run the OnMouseDown/OnMouseUpAsButton hit test on 2D colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's KeyCode (the keys the game reads, Unity's numeric values).</summary>
    public enum KeyCode
    {
        Escape = 27,
        B = 98,
        K = 107,
        L = 108,
        N = 110
    }

    /// <summary>Stand-in for Unity's DeviceOrientation (Unity's numeric values).</summary>
    public enum DeviceOrientation
    {
        Unknown = 0,
        Portrait = 1,
        FaceUp = 5,
        FaceDown = 6
    }

    /// <summary>Stand-in for Unity's Input: reads the state EngineHost set for the current frame.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static bool s_MouseHeld;
        private static bool s_MouseDown;
        private static bool s_MouseUp;
        private static GameObject s_MouseTarget;

        public static Vector3 mousePosition => EngineHost.MousePosition;

        public static bool multiTouchEnabled { get; set; } = true;

        public static DeviceOrientation deviceOrientation => DeviceOrientation.Portrait;

        /// <summary>True in the frame the key went down (a host key press lasts one frame).</summary>
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);

        /// <summary>True in the frame after the key went down, when it is released.</summary>
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);

        /// <summary>By Unity's key name ("k", "escape", ...).</summary>
        public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));

        public static bool GetMouseButton(int button) => button == 0 && s_MouseHeld;

        public static bool GetMouseButtonDown(int button) => button == 0 && s_MouseDown;

        public static bool GetMouseButtonUp(int button) => button == 0 && s_MouseUp;

        /// <summary>Unity's key names of the KeyCodes here: a letter ("k") or the key's name ("escape").</summary>
        private static KeyCode Parse(string name)
        {
            if (Enum.TryParse(name.Trim(), true, out KeyCode key))
            {
                return key;
            }
            throw new ArgumentException($"Input Key named: {name} is unknown");
        }

        internal static void Press(KeyCode key) => s_Pending.Add(key);

        /// <summary>Takes the host's input for the new frame and sends the mouse messages.</summary>
        internal static void BeginFrame()
        {
            s_Up = s_Down;
            s_Down = new HashSet<KeyCode>(s_Pending);
            s_Pending.Clear();
            bool held = EngineHost.MouseButton;
            s_MouseDown = held && !s_MouseHeld;
            s_MouseUp = !held && s_MouseHeld;
            s_MouseHeld = held;
            if (s_MouseDown)
            {
                s_MouseTarget = CircleCollider2D.HitAtScreenPoint(mousePosition)?.gameObject;
                SendMouse(s_MouseTarget, "OnMouseDown");
            }
            if (s_MouseUp && s_MouseTarget != null)
            {
                GameObject target = s_MouseTarget;
                s_MouseTarget = null;
                if (CircleCollider2D.HitAtScreenPoint(mousePosition)?.gameObject == target)
                {
                    SendMouse(target, "OnMouseUpAsButton");
                }
            }
        }

        private static void SendMouse(GameObject target, string message)
        {
            if (target == null)
            {
                return;
            }
            foreach (Component c in target.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_Running)
                {
                    Messages.Send(mb, message);
                }
            }
        }

        internal static void Reset()
        {
            s_Pending.Clear();
            s_Down = new HashSet<KeyCode>();
            s_Up = new HashSet<KeyCode>();
            s_MouseHeld = false;
            s_MouseDown = false;
            s_MouseUp = false;
            s_MouseTarget = null;
            multiTouchEnabled = true;
        }
    }
}
