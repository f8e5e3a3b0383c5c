// Stand-in for UnityEngine.Input. The phone's touch screen and keys are a device; here the host's
// typed input holds a key down for one frame (Escape is the phone's back key) and moves one finger:
// put down at a screen point, moved while held, lifted. As on a phone, the finger is also mouse
// button 0 and mousePosition is where it is (or was last).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static bool held;
        static TouchPhase phase;
        static Vector2 finger;
        static Vector2 delta;

        /// <summary>Holds a key down for the next frame (the host's "key NAME").</summary>
        public static void PressKey(KeyCode key)
        {
            down.Add(key);
        }

        /// <summary>Puts the finger down at a screen point for the next frame (the host's "touch X Y").</summary>
        public static void FingerDown(Vector2 screenPoint)
        {
            held = true;
            phase = TouchPhase.Began;
            delta = Vector2.zero;
            finger = screenPoint;
        }

        /// <summary>Moves the held finger to a screen point in the next frame (the host's "drag X Y").</summary>
        public static void FingerMove(Vector2 screenPoint)
        {
            if (held)
            {
                if (phase != TouchPhase.Began)
                {
                    phase = TouchPhase.Moved;
                    delta += screenPoint - finger;
                }
                finger = screenPoint;
            }
        }

        /// <summary>Lifts the finger in the next frame (the host's "release").</summary>
        public static void FingerUp()
        {
            if (held)
            {
                phase = TouchPhase.Ended;
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            held = held && phase != TouchPhase.Ended;
            phase = TouchPhase.Stationary;
            delta = Vector2.zero;
        }

        /// <summary>No key or finger down (a fresh start).</summary>
        internal static void Reset()
        {
            EndFrame();
            held = false;
            finger = Vector2.zero;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && held && phase == TouchPhase.Began;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && held && phase != TouchPhase.Ended;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && held && phase == TouchPhase.Ended;
        }

        public static Vector3 mousePosition
        {
            get { return finger; }
        }

        public static int touchCount
        {
            get { return held ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            if (index >= touchCount)
            {
                throw new UnityException("Index out of bounds.");
            }
            return new Touch { fingerId = 0, position = finger, deltaPosition = delta, phase = phase };
        }
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97,
        D = 100,
        S = 115,
        W = 119,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Mouse0 = 323
    }
}
