// Stand-in for the engine's Input System devices and controls (Keyboard, Gamepad, their keys,
// buttons and sticks). There is no hardware: the host and tests press them with the stand-in-only
// ButtonControl.Press()/Release() and StickControl.Move(Vector2); the change is applied by the next
// input update, at the start of the next frame.
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Layouts;

namespace UnityEngine.InputSystem.Layouts
{
    public struct InputDeviceDescription
    {
        private string m_Manufacturer;
        public string manufacturer { get => m_Manufacturer ?? ""; set => m_Manufacturer = value; }
        public string product { get; set; }
    }
}

namespace UnityEngine.InputSystem
{
    public abstract class InputControl
    {
        public string name { get; internal set; }
        public string displayName { get; internal set; }
        public InputDevice device { get; internal set; }
        internal InputControl parent;
        internal bool synthetic;
        internal virtual float magnitude => 0f;

        /// <summary>The path a binding names this control by, like "&lt;Keyboard&gt;/space".</summary>
        internal string layoutPath => parent == null || parent == device ? "<" + device.layout + ">/" + name : parent.layoutPath + "/" + name;
        public string path => "/" + device.name + layoutPath.Substring(layoutPath.IndexOf('>') + 1);

        internal virtual void Set(Vector2 value, List<InputControl> changed) { }
        internal virtual void ChildChanged(List<InputControl> changed) { }

        internal T Add<T>(T child, string childName, string display, bool isSynthetic = false) where T : InputControl
        {
            child.name = childName;
            child.displayName = display;
            child.parent = this;
            child.device = device;
            child.synthetic = isSynthetic;
            device.m_Controls.Add(child);
            return child;
        }

        public override string ToString() => path;
    }

    public abstract class InputControl<TValue> : InputControl where TValue : struct
    {
        public abstract TValue ReadValue();
    }

    /// <summary>
    /// Only Added and Removed exist; the real enum also has values such as Disconnected,
    /// Reconnected, Enabled and Disabled.
    /// </summary>
    public enum InputDeviceChange { Added, Removed }

    public class InputDevice : InputControl
    {
        internal readonly List<InputControl> m_Controls = new List<InputControl>();
        internal virtual string layout => "InputDevice";
        public InputDeviceDescription description { get; set; }

        internal InputDevice(string deviceName)
        {
            name = deviceName;
            displayName = deviceName;
            device = this;
        }

        public virtual void MakeCurrent() { }

        internal InputControl FindControl(string controlPath)
        {
            foreach (var c in m_Controls)
            {
                if (string.Equals(c.layoutPath.Substring(c.layoutPath.IndexOf('>') + 2), controlPath, System.StringComparison.OrdinalIgnoreCase))
                    return c;
            }
            return null;
        }
    }

    /// <summary>
    /// Values match the real Key enum up to Delete, but the keys after it, such as CapsLock,
    /// function and numpad keys, are absent.
    /// </summary>
    public enum Key
    {
        None, Space, Enter, Tab, Backquote, Quote, Semicolon, Comma, Period, Slash, Backslash, LeftBracket, RightBracket, Minus, Equals,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
        LeftShift, RightShift, LeftAlt, RightAlt, LeftCtrl, RightCtrl, LeftMeta, RightMeta, ContextMenu,
        Escape, LeftArrow, RightArrow, UpArrow, DownArrow, Backspace, PageDown, PageUp, Home, End, Insert, Delete,
    }

    public class Keyboard : InputDevice
    {
        private static Keyboard s_Current;
        public static Keyboard current { get { InputSystem.Init(); return s_Current; } }
        private readonly KeyControl[] m_Keys;
        internal override string layout => "Keyboard";

        public Keyboard() : base("Keyboard")
        {
            var keys = (Key[])System.Enum.GetValues(typeof(Key));
            m_Keys = new KeyControl[keys.Length];
            for (int i = 1; i < keys.Length; i++)
            {
                string n = keys[i].ToString();
                n = n.StartsWith("Digit") ? n.Substring(5) : char.ToLowerInvariant(n[0]) + n.Substring(1);
                // Display names come from the Key name ("Digit1" gives "1", "PageDown" gives "Page
                // Down"), not from the system's keyboard layout as in the real Input System.
                m_Keys[i] = Add(new KeyControl { keyCode = keys[i] }, n, Words(keys[i].ToString().Replace("Digit", "")));
            }
            anyKey = Add(new ButtonControl(), "anyKey", "Any Key", true);
        }

        /// <summary>
        /// Key.None gives null here, where the real keyboard throws ArgumentOutOfRangeException.
        /// </summary>
        public KeyControl this[Key key] => m_Keys[(int)key];
        public KeyControl spaceKey => this[Key.Space];
        public KeyControl enterKey => this[Key.Enter];
        public KeyControl escapeKey => this[Key.Escape];
        public ButtonControl anyKey { get; }

        public override void MakeCurrent() => s_Current = this;
        internal static void ClearCurrent(InputDevice d) { if (s_Current == d) s_Current = null; }

        internal override void ChildChanged(List<InputControl> changed)
        {
            bool any = false;
            for (int i = 1; i < m_Keys.Length; i++) any |= m_Keys[i].isPressed;
            anyKey.Set(new Vector2(any ? 1f : 0f, 0f), changed);
        }

        /// <summary>"LeftArrow" gives "Left Arrow".</summary>
        internal static string Words(string s)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (i > 0 && char.IsUpper(s[i]) && !char.IsUpper(s[i - 1])) sb.Append(' ');
                sb.Append(s[i]);
            }
            return sb.ToString();
        }
    }

    public class Gamepad : InputDevice
    {
        public static Gamepad current { get; private set; }
        internal override string layout => "Gamepad";

        public ButtonControl buttonSouth { get; }
        public ButtonControl buttonEast { get; }
        public ButtonControl buttonWest { get; }
        public ButtonControl buttonNorth { get; }
        public ButtonControl leftShoulder { get; }
        public ButtonControl rightShoulder { get; }
        public ButtonControl leftTrigger { get; }
        public ButtonControl rightTrigger { get; }
        public ButtonControl startButton { get; }
        public ButtonControl selectButton { get; }
        public ButtonControl leftStickButton { get; }
        public ButtonControl rightStickButton { get; }
        public StickControl leftStick { get; }
        public StickControl rightStick { get; }
        public DpadControl dpad { get; }

        /// <summary>Stand-in only: the motor speeds last set, and whether haptics are paused.</summary>
        public float lowFrequencyMotorSpeed { get; private set; }
        public float highFrequencyMotorSpeed { get; private set; }
        public bool hapticsPaused { get; private set; }

        public Gamepad() : base("Gamepad")
        {
            buttonSouth = Add(new ButtonControl(), "buttonSouth", "Button South");
            buttonEast = Add(new ButtonControl(), "buttonEast", "Button East");
            buttonWest = Add(new ButtonControl(), "buttonWest", "Button West");
            buttonNorth = Add(new ButtonControl(), "buttonNorth", "Button North");
            leftShoulder = Add(new ButtonControl(), "leftShoulder", "Left Shoulder");
            rightShoulder = Add(new ButtonControl(), "rightShoulder", "Right Shoulder");
            leftTrigger = Add(new ButtonControl(), "leftTrigger", "Left Trigger");
            rightTrigger = Add(new ButtonControl(), "rightTrigger", "Right Trigger");
            startButton = Add(new ButtonControl(), "start", "Start");
            selectButton = Add(new ButtonControl(), "select", "Select");
            leftStickButton = Add(new ButtonControl(), "leftStickPress", "Left Stick Press");
            rightStickButton = Add(new ButtonControl(), "rightStickPress", "Right Stick Press");
            leftStick = Add(new StickControl(), "leftStick", "Left Stick");
            rightStick = Add(new StickControl(), "rightStick", "Right Stick");
            dpad = Add(new DpadControl(), "dpad", "D-Pad");
            leftStick.AddDirections(true);
            rightStick.AddDirections(true);
            dpad.AddDirections(false);
        }

        public override void MakeCurrent() => current = this;
        internal static void ClearCurrent(InputDevice d) { if (current == d) current = null; }

        public void SetMotorSpeeds(float lowFrequency, float highFrequency)
        {
            lowFrequencyMotorSpeed = lowFrequency;
            highFrequencyMotorSpeed = highFrequency;
        }

        public void PauseHaptics() => hapticsPaused = true;
        public void ResumeHaptics() => hapticsPaused = false;

        public void ResetHaptics()
        {
            SetMotorSpeeds(0f, 0f);
            hapticsPaused = false;
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class AxisControl : InputControl<float>
    {
        internal float value;
        public override float ReadValue() => value;
        internal override float magnitude => Mathf.Abs(value);

        internal override void Set(Vector2 v, List<InputControl> changed)
        {
            if (value == v.x) return;
            bool was = value >= ButtonControl.PressPoint;
            value = v.x;
            if (this is ButtonControl b && was != b.isPressed)
            {
                if (was) b.releasedUpdate = InputSystem.s_UpdateCount;
                else b.pressedUpdate = InputSystem.s_UpdateCount;
            }
            changed.Add(this);
            parent?.ChildChanged(changed);
        }
    }

    public class ButtonControl : AxisControl
    {
        internal const float PressPoint = 0.5f;
        internal int pressedUpdate = -1, releasedUpdate = -1;

        public bool isPressed => value >= PressPoint;
        public bool wasPressedThisFrame => pressedUpdate == InputSystem.s_UpdateCount;
        public bool wasReleasedThisFrame => releasedUpdate == InputSystem.s_UpdateCount;

        /// <summary>Stand-in only: press (or release) the button from the next input update on.</summary>
        public void Press() => InputSystem.Queue(this, Vector2.right);
        public void Release() => InputSystem.Queue(this, Vector2.zero);
    }

    public class KeyControl : ButtonControl
    {
        public Key keyCode { get; internal set; }
    }

    /// <summary>
    /// Unlike the real Vector2Control, there are no x and y axis children, and the up, down, left
    /// and right buttons sit here instead of on the stick and D-pad types.
    /// </summary>
    public class Vector2Control : InputControl<Vector2>
    {
        internal Vector2 value;
        public override Vector2 ReadValue() => value;
        internal override float magnitude => value.magnitude;
        public ButtonControl up { get; private set; }
        public ButtonControl down { get; private set; }
        public ButtonControl left { get; private set; }
        public ButtonControl right { get; private set; }

        internal void AddDirections(bool isSynthetic)
        {
            up = Add(new ButtonControl(), "up", displayName + " Up", isSynthetic);
            down = Add(new ButtonControl(), "down", displayName + " Down", isSynthetic);
            left = Add(new ButtonControl(), "left", displayName + " Left", isSynthetic);
            right = Add(new ButtonControl(), "right", displayName + " Right", isSynthetic);
        }

        internal void SetValue(Vector2 v, List<InputControl> changed)
        {
            if (value == v) return;
            value = v;
            changed.Add(this);
        }
    }

    public class StickControl : Vector2Control
    {
        /// <summary>Stand-in only: hold the stick at this position from the next input update on.</summary>
        public void Move(Vector2 position) => InputSystem.Queue(this, position);

        /// <summary>
        /// The position is stored as given, with none of the stick deadzone the real gamepad sticks
        /// apply by default.
        /// </summary>
        internal override void Set(Vector2 v, List<InputControl> changed)
        {
            SetValue(v, changed);
            up.Set(new Vector2(Mathf.Max(0f, v.y), 0f), changed);
            down.Set(new Vector2(Mathf.Max(0f, -v.y), 0f), changed);
            left.Set(new Vector2(Mathf.Max(0f, -v.x), 0f), changed);
            right.Set(new Vector2(Mathf.Max(0f, v.x), 0f), changed);
        }
    }

    public class DpadControl : Vector2Control
    {
        internal override void ChildChanged(List<InputControl> changed)
        {
            // A diagonal gives (1, 1) here; the real D-pad normalizes it to about (0.707, 0.707).
            SetValue(new Vector2(right.value - left.value, up.value - down.value), changed);
        }
    }
}
