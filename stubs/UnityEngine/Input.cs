// Stand-in for Unity's Input: touches, the mouse and the object a touch aims at are what the host sets
// through the Set* methods here. What the host sets between frames takes effect at the start of the next
// frame, one change per frame, so that a press and its release are each seen for a frame, as on a device.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    // Escape is Android's back button.
    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly Queue<Touch[]> s_pendingTouches = new Queue<Touch[]>();
        static readonly Queue<KeyValuePair<int, bool>> s_pendingButtons = new Queue<KeyValuePair<int, bool>>();
        static readonly Queue<KeyValuePair<KeyCode, bool>> s_pendingKeys = new Queue<KeyValuePair<KeyCode, bool>>();
        static readonly HashSet<KeyCode> s_keysHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        static Touch[] s_touches = new Touch[0];
        static readonly bool[] s_held = new bool[3];
        static readonly bool[] s_down = new bool[3];
        static readonly bool[] s_up = new bool[3];

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && s_held[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && s_down[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && s_up[button]; }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }

        /// <summary>The object the current touch aims at: Physics.Raycast and Collider.Raycast hit it.</summary>
        public static GameObject touchTarget { get; private set; }

        /// <summary>Host: the mouse position, in screen pixels (at once).</summary>
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }

        /// <summary>Host: presses (true) or releases (false) a mouse button (0 left, 1 right, 2 middle).</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            s_pendingButtons.Enqueue(new KeyValuePair<int, bool>(button, pressed));
        }

        /// <summary>Host: presses (true) or releases (false) a key; KeyCode.Escape is the device's back button.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            s_pendingKeys.Enqueue(new KeyValuePair<KeyCode, bool>(key, pressed));
        }

        /// <summary>Host: the touches on the screen from the next frame on (none to lift every finger).
        /// A touch left Began or Moved becomes Stationary in the frames after; an Ended one goes.</summary>
        public static void SetTouches(params Touch[] current)
        {
            s_pendingTouches.Enqueue(current == null ? new Touch[0] : (Touch[])current.Clone());
        }

        /// <summary>Host: one finger at a screen position in a phase; the mouse position follows it.</summary>
        public static void SetTouch(Vector2 position, TouchPhase phase)
        {
            Touch[] last = s_pendingTouches.Count > 0 ? s_pendingTouches.Last() : s_touches;
            Vector2 delta = last.Length > 0 && phase != TouchPhase.Began ? position - last[0].position : Vector2.zero;
            SetTouches(new Touch { fingerId = 0, position = position, deltaPosition = delta, deltaTime = Time.Step, tapCount = 1, phase = phase });
            mousePosition = position;
        }

        /// <summary>Host: the object that the touch targets, or null for none (at once).</summary>
        public static void SetTouchTarget(GameObject target) { touchTarget = target; Physics.ForgetPointsAwayFromTheTouch(); }

        /// <summary>Host: forgets every touch, button and the target.</summary>
        public static void Clear()
        {
            s_pendingTouches.Clear();
            s_pendingButtons.Clear();
            s_pendingKeys.Clear();
            s_keysHeld.Clear();
            s_keysDown.Clear();
            s_touches = new Touch[0];
            for (int i = 0; i < 3; i++) s_held[i] = s_down[i] = s_up[i] = false;
            SetTouchTarget(null);
        }

        // Called by the frame loop at the start of each frame.
        internal static void NewFrame()
        {
            for (int i = 0; i < 3; i++) s_down[i] = s_up[i] = false;
            var changed = new HashSet<int>();
            while (s_pendingButtons.Count > 0 && !changed.Contains(s_pendingButtons.Peek().Key))
            {
                var change = s_pendingButtons.Dequeue();
                int b = change.Key;
                if (b < 0 || b >= 3) continue;
                changed.Add(b);
                if (change.Value && !s_held[b]) s_down[b] = true;
                if (!change.Value && s_held[b]) s_up[b] = true;
                s_held[b] = change.Value;
            }

            s_keysDown.Clear();
            var changedKeys = new HashSet<KeyCode>();
            while (s_pendingKeys.Count > 0 && !changedKeys.Contains(s_pendingKeys.Peek().Key))
            {
                var change = s_pendingKeys.Dequeue();
                changedKeys.Add(change.Key);
                if (change.Value && s_keysHeld.Add(change.Key)) s_keysDown.Add(change.Key);
                if (!change.Value) s_keysHeld.Remove(change.Key);
            }

            if (s_pendingTouches.Count > 0)
            {
                s_touches = s_pendingTouches.Dequeue();
                return;
            }
            s_touches = s_touches
                .Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; })
                .ToArray();
        }
    }
}
