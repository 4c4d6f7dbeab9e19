// Stand-in for UnityEngine.Input, KeyCode, DeviceOrientation: input state the host sets, read per frame;
// mouse presses also run the OnMouseDown/OnMouseUpAsButton hit test on 2D colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's KeyCode (Unity's numeric values).</summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    /// <summary>Stand-in for Unity's DeviceOrientation.</summary>
    public enum DeviceOrientation
    {
        Unknown,
        Portrait,
        PortraitUpsideDown,
        LandscapeLeft,
        LandscapeRight,
        FaceUp,
        FaceDown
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

        public static bool GetKey(KeyCode key) => key >= KeyCode.Mouse0 ? GetMouseButton(key - KeyCode.Mouse0) : s_Down.Contains(key);

        public static bool GetKeyDown(KeyCode key) => key >= KeyCode.Mouse0 ? GetMouseButtonDown(key - KeyCode.Mouse0) : s_Down.Contains(key);

        public static bool GetKeyUp(KeyCode key) => key >= KeyCode.Mouse0 ? GetMouseButtonUp(key - KeyCode.Mouse0) : s_Up.Contains(key);

        public static bool GetKey(string name) => GetKey(Parse(name));

        public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));

        public static bool GetKeyUp(string name) => GetKeyUp(Parse(name));

        public static bool GetMouseButton(int button) => button == 0 && s_MouseHeld;

        public static bool GetMouseButtonDown(int button) => button == 0 && s_MouseDown;

        public static bool GetMouseButtonUp(int button) => button == 0 && s_MouseUp;

        /// <summary>Unity's key names: "a", "escape", "space", "return", "up", "mouse 0", ...</summary>
        private static KeyCode Parse(string name)
        {
            name = name.Trim().ToLowerInvariant();
            switch (name)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "enter": return KeyCode.Return;
                case "mouse 0": return KeyCode.Mouse0;
            }
            if (name.Length == 1 && char.IsDigit(name[0]))
            {
                return KeyCode.Alpha0 + (name[0] - '0');
            }
            if (Enum.TryParse(name, true, out KeyCode key))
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
                s_MouseTarget = Collider2D.HitAtScreenPoint(mousePosition)?.gameObject;
                SendMouse(s_MouseTarget, "OnMouseDown");
            }
            if (s_MouseUp && s_MouseTarget != null)
            {
                GameObject target = s_MouseTarget;
                s_MouseTarget = null;
                SendMouse(target, "OnMouseUp");
                if (Collider2D.HitAtScreenPoint(mousePosition)?.gameObject == target)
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
