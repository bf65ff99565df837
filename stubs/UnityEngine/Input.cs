// Stand-in for Unity's Input System package, written from its callers in src/, not from Unity's source.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem.Controls
{
    /// <summary>The host sets isPressed; Engine.Frame derives the per-frame flags from it.</summary>
    public class ButtonControl
    {
        public bool isPressed;
        internal bool wasPressed;

        public bool wasPressedThisFrame { get; internal set; }
        public bool wasReleasedThisFrame { get; internal set; }

        internal void Update()
        {
            wasPressedThisFrame = isPressed && !wasPressed;
            wasReleasedThisFrame = !isPressed && wasPressed;
            wasPressed = isPressed;
        }

        internal void Reset() { isPressed = wasPressed = wasPressedThisFrame = wasReleasedThisFrame = false; }
    }

    public class Vector2Control
    {
        public Vector2 value;

        public Vector2 ReadValue() => value;
    }
}

namespace UnityEngine.InputSystem
{
    public enum TouchPhase { None, Began, Moved, Ended, Canceled, Stationary }

    public class Pointer
    {
        /// <summary>
        /// Always the mouse in this stub. Unity's Pointer.current is whichever pointer device was
        /// used last, which can be a touchscreen or a pen.
        /// </summary>
        public static Pointer current => Mouse.current;

        public Vector2Control position { get; } = new Vector2Control();
        /// <summary>Set by each frame: position now minus position at the previous frame.</summary>
        public Vector2Control delta { get; } = new Vector2Control();
        public ButtonControl press { get; } = new ButtonControl();
        internal Vector2 lastPosition;
    }

    public class Mouse : Pointer
    {
        public static new Mouse current { get; } = new Mouse();

        /// <summary>The same control as press.</summary>
        public ButtonControl leftButton => press;
        public ButtonControl rightButton { get; } = new ButtonControl();
        public Vector2Control scroll { get; } = new Vector2Control();
    }

    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();

        readonly Dictionary<string, ButtonControl> keys = new Dictionary<string, ButtonControl>();

        Keyboard()
        {
            // Only these nine keys exist, so the indexer throws KeyNotFoundException for any other
            // name. Unity's keyboard has a control for every key.
            foreach (string n in new[] { "w", "a", "s", "d", "q", "e", "escape", "delete", "leftShift" }) keys[n] = new ButtonControl();
        }

        /// <summary>By the names "w", "a", "s", "d", "q", "e", "escape", "delete", "leftShift".</summary>
        public ButtonControl this[string name] => keys[name];

        public ButtonControl wKey => keys["w"];
        public ButtonControl aKey => keys["a"];
        public ButtonControl sKey => keys["s"];
        public ButtonControl dKey => keys["d"];
        public ButtonControl qKey => keys["q"];
        public ButtonControl eKey => keys["e"];
        public ButtonControl escapeKey => keys["escape"];
        public ButtonControl deleteKey => keys["delete"];
        public ButtonControl leftShiftKey => keys["leftShift"];

        internal IEnumerable<ButtonControl> all => keys.Values;
    }

    /// <summary>Bound to one button: "&lt;Pointer&gt;/press", "&lt;Mouse&gt;/leftButton", "&lt;Mouse&gt;/rightButton" or "&lt;Keyboard&gt;/name".</summary>
    public class InputAction
    {
        readonly ButtonControl control;

        public string name { get; }
        public bool enabled { get; private set; }

        public InputAction(string name = null, string binding = null)
        {
            this.name = name;
            // Any binding not listed here throws ArgumentException at construction. Unity accepts
            // any control path here.
            control = binding switch
            {
                null => null,
                "<Pointer>/press" => Pointer.current.press,
                "<Mouse>/leftButton" => Mouse.current.leftButton,
                "<Mouse>/rightButton" => Mouse.current.rightButton,
                _ when binding.StartsWith("<Keyboard>/") => Keyboard.current[binding.Substring("<Keyboard>/".Length)],
                _ => throw new ArgumentException("Unsupported binding: " + binding),
            };
        }

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        public bool WasPressedThisFrame() => enabled && control != null && control.wasPressedThisFrame;
        public bool WasReleasedThisFrame() => enabled && control != null && control.wasReleasedThisFrame;
        public bool IsPressed() => enabled && control != null && control.isPressed;
    }

    /// <summary>Per-frame derivation of the controls' flags, called by Engine.</summary>
    internal static class InputState
    {
        internal static void Update()
        {
            Mouse m = Mouse.current;
            m.press.Update();
            m.rightButton.Update();
            m.delta.value = m.position.value - m.lastPosition;
            m.lastPosition = m.position.value;
            foreach (ButtonControl b in Keyboard.current.all) b.Update();
        }

        internal static void Reset()
        {
            Mouse m = Mouse.current;
            m.press.Reset();
            m.rightButton.Reset();
            m.position.value = m.delta.value = m.scroll.value = m.lastPosition = Vector2.zero;
            foreach (ButtonControl b in Keyboard.current.all) b.Reset();
            EnhancedTouch.Touch.touches.Clear();
        }
    }
}

namespace UnityEngine.InputSystem.EnhancedTouch
{
    public static class EnhancedTouchSupport
    {
        static int count;

        public static bool enabled => count > 0;
        public static void Enable() => count++;
        public static void Disable() { if (count > 0) count--; }
    }

    public class Finger
    {
        public int index { get; }

        internal Finger(int index) { this.index = index; }
    }

    public struct Touch
    {
        internal static readonly List<Touch> touches = new List<Touch>();

        public int touchId { get; private set; }
        public Vector2 screenPosition { get; private set; }
        public Finger finger { get; private set; }

        /// <summary>
        /// This list can be read whether or not EnhancedTouchSupport is enabled. Unity throws
        /// InvalidOperationException when the enhanced touch API is not enabled.
        /// </summary>
        public static IReadOnlyList<Touch> activeTouches => touches;

        /// <summary>Adds a touch, or moves it; a new one takes the lowest free finger index 0..9.</summary>
        public static void Set(int touchId, Vector2 screenPosition)
        {
            int i = touches.FindIndex(t => t.touchId == touchId);
            if (i >= 0)
            {
                Touch t = touches[i];
                t.screenPosition = screenPosition;
                touches[i] = t;
                return;
            }
            int index = 0;
            while (touches.Exists(t => t.finger.index == index)) index++;
            touches.Add(new Touch { touchId = touchId, screenPosition = screenPosition, finger = new Finger(index) });
        }

        public static void Lift(int touchId) => touches.RemoveAll(t => t.touchId == touchId);
    }
}
