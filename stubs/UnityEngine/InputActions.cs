// Stand-in for the engine's Input System actions: InputActionAsset (read from the engine's
// .inputactions JSON), InputActionMap, InputAction, InputBinding, InputActionReference and
// InputActionRebindingExtensions. An enabled action reads the controls its bindings name (plain
// paths, "2DVector" and "1DAxis" composites) and fires started/performed/canceled when they change.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }

    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public struct InputBinding
    {
        [Flags]
        public enum DisplayStringOptions
        {
            DontUseShortDisplayNames = 1 << 0,
            DontOmitDevice = 1 << 1,
            DontIncludeInteractions = 1 << 2,
            IgnoreBindingOverrides = 1 << 3,
        }

        public string name { get; set; }
        public string path { get; set; }
        public string overridePath { get; set; }
        public string groups { get; set; }
        public string action { get; set; }
        public bool isComposite { get; set; }
        public bool isPartOfComposite { get; set; }
        public string effectivePath => overridePath ?? path;

        /// <summary>The control's display name, e.g. "Space" or "Button South"; "Space [Keyboard]" with DontOmitDevice.</summary>
        public string ToDisplayString(DisplayStringOptions options = default)
        {
            string p = (options & DisplayStringOptions.IgnoreBindingOverrides) != 0 ? path : effectivePath;
            if (isComposite || string.IsNullOrEmpty(p)) return "";
            string s = InputSystem.DisplayName(p);
            if ((options & DisplayStringOptions.DontOmitDevice) != 0 && InputSystem.SplitPath(p, out string layout, out _))
                s += " [" + layout + "]";
            return s;
        }

        internal bool InGroup(string group) => group == null || (groups ?? "").Split(';').Contains(group);
    }

    public sealed class InputActionAsset : ScriptableObject
    {
        internal InputActionMap[] m_Maps = new InputActionMap[0];
        internal readonly List<(string name, string group, string[] layouts)> m_Schemes = new List<(string, string, string[])>();
        /// <summary>The binding group of PlayerInput's current control scheme (the real asset's bindingMask).</summary>
        internal string m_BindingGroup;

        public ReadOnlyArray<InputActionMap> actionMaps => new ReadOnlyArray<InputActionMap>(m_Maps);

        public InputAction this[string actionNameOrId] => FindAction(actionNameOrId) ?? throw new KeyNotFoundException(actionNameOrId);

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            var map = m_Maps.FirstOrDefault(m => string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase) || m.m_Id == nameOrId);
            if (map == null && throwIfNotFound) throw new ArgumentException("No action map '" + nameOrId + "' in " + name);
            return map;
        }

        /// <summary>"Map/Action", or the first action of that name in any map.</summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            int slash = actionNameOrId.IndexOf('/');
            var action = slash >= 0
                ? FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1))
                : m_Maps.Select(m => m.FindAction(actionNameOrId)).FirstOrDefault(a => a != null);
            if (action == null && throwIfNotFound) throw new ArgumentException("No action '" + actionNameOrId + "' in " + name);
            return action;
        }

        public static InputActionAsset FromJson(string json)
        {
            var asset = CreateInstance<InputActionAsset>();
            using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                var root = doc.RootElement;
                asset.name = Str(root, "name");
                // Only names, ids, types, paths, groups and composite flags are read;
                // interactions, processors and expected control types in the JSON are dropped, so
                // a hold interaction or an invert processor that the Input System would apply has
                // no effect here.
                asset.m_Maps = Items(root, "maps").Select(m => new InputActionMap(asset, Str(m, "name"), Str(m, "id"),
                    Items(m, "actions").Select(a => new InputAction(Str(a, "name"), Str(a, "id"),
                        Enum.TryParse(Str(a, "type"), out InputActionType t) ? t : InputActionType.Value)).ToArray(),
                    Items(m, "bindings").Select(b => new InputBinding
                    {
                        name = Str(b, "name"), path = Str(b, "path"), groups = Str(b, "groups"), action = Str(b, "action"),
                        isComposite = Bool(b, "isComposite"), isPartOfComposite = Bool(b, "isPartOfComposite"),
                    }).ToArray())).ToArray();
                foreach (var s in Items(root, "controlSchemes"))
                {
                    asset.m_Schemes.Add((Str(s, "name"), Str(s, "bindingGroup"), Items(s, "devices").Select(d => Str(d, "devicePath").Trim('<', '>')).ToArray()));
                }
            }
            return asset;
        }

        private static string Str(JsonElement e, string key) => e.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : "";
        private static bool Bool(JsonElement e, string key) => e.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.True;
        private static IEnumerable<JsonElement> Items(JsonElement e, string key) =>
            e.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.Array ? v.EnumerateArray().ToArray() : new JsonElement[0];
    }

    public sealed class InputActionMap
    {
        internal readonly InputAction[] m_Actions;
        internal readonly InputBinding[] m_Bindings;
        internal readonly string m_Id;

        internal InputActionMap(InputActionAsset asset, string name, string id, InputAction[] actions, InputBinding[] bindings)
        {
            this.asset = asset;
            this.name = name;
            m_Id = id;
            m_Actions = actions;
            m_Bindings = bindings;
            foreach (var a in actions)
            {
                a.actionMap = this;
                a.m_BindingIndices = Enumerable.Range(0, bindings.Length)
                    .Where(i => string.Equals(bindings[i].action, a.name, StringComparison.OrdinalIgnoreCase) || bindings[i].action == a.m_Id).ToArray();
            }
        }

        public string name { get; }
        public InputActionAsset asset { get; }
        public ReadOnlyArray<InputAction> actions => new ReadOnlyArray<InputAction>(m_Actions);
        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(m_Bindings);
        public InputAction FindAction(string nameOrId, bool throwIfNotFound = false)
        {
            var action = m_Actions.FirstOrDefault(a => string.Equals(a.name, nameOrId, StringComparison.OrdinalIgnoreCase) || a.m_Id == nameOrId);
            if (action == null && throwIfNotFound) throw new ArgumentException("No action '" + nameOrId + "' in map " + name);
            return action;
        }

        public void Enable() { foreach (var a in m_Actions) a.Enable(); }
        public void Disable() { foreach (var a in m_Actions) a.Disable(); }
    }

    public sealed class InputAction
    {
        internal readonly string m_Id;
        internal int[] m_BindingIndices = new int[0];
        private float m_Float, m_Magnitude;
        private Vector2 m_Vector;
        private bool m_Pressed;
        private int m_PressedUpdate = -1, m_ReleasedUpdate = -1, m_PerformedUpdate = -1;

        internal InputAction(string name, string id, InputActionType type)
        {
            this.name = name;
            m_Id = id;
            this.type = type;
        }

        public string name { get; }
        public InputActionType type { get; }
        public InputActionMap actionMap { get; internal set; }
        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(m_BindingIndices.Select(i => actionMap.m_Bindings[i]).ToArray());
        public bool enabled { get; private set; }
        public InputActionPhase phase { get; private set; }
        public InputControl activeControl { get; private set; }
        public bool triggered => WasPerformedThisFrame();

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            phase = InputActionPhase.Waiting;
            InputSystem.s_EnabledActions.Add(this);
            Evaluate(false);
        }

        public void Disable()
        {
            if (!enabled) return;
            InputSystem.s_EnabledActions.Remove(this);
            enabled = false;
            m_Float = m_Magnitude = 0f;
            m_Vector = Vector2.zero;
            m_Pressed = false;
            if (phase == InputActionPhase.Started || phase == InputActionPhase.Performed) Fire(canceled, InputActionPhase.Canceled);
            phase = InputActionPhase.Disabled;
            activeControl = null;
        }

        /// <summary>float (the strongest bound control, or the vector's length) or Vector2.</summary>
        public TValue ReadValue<TValue>() where TValue : struct
        {
            // Any type other than Vector2 or float yields its default here, while the Input System
            // throws InvalidOperationException when the requested type does not match the value
            // type of the bound control.
            object value = typeof(TValue) == typeof(Vector2) ? m_Vector : typeof(TValue) == typeof(float) ? m_Float : (object)default(TValue);
            return (TValue)value;
        }

        public bool IsPressed() => m_Pressed;
        public bool WasPressedThisFrame() => m_PressedUpdate == InputSystem.s_UpdateCount;
        public bool WasReleasedThisFrame() => m_ReleasedUpdate == InputSystem.s_UpdateCount;
        public bool WasPerformedThisFrame() => m_PerformedUpdate == InputSystem.s_UpdateCount;

        internal bool IsBoundTo(List<InputControl> controls)
        {
            foreach (int i in m_BindingIndices)
            {
                string p = actionMap.m_Bindings[i].effectivePath;
                foreach (var c in controls)
                {
                    if (string.Equals(p, c.layoutPath, StringComparison.OrdinalIgnoreCase)) return true;
                }
            }
            return false;
        }

        /// <summary>Reads the bound controls; with fire, raises the phase changes their change causes.</summary>
        internal void Evaluate(bool fire)
        {
            float magnitude = Compute(out float f, out Vector2 v, out InputControl control);
            bool changed = f != m_Float || v != m_Vector, wasPressed = m_Pressed;
            m_Float = f;
            m_Vector = v;
            m_Magnitude = magnitude;
            // One threshold serves both press and release here, while the Input System counts a
            // release only below the press point times the button release threshold (0.75 by
            // default), so a value hovering at the press point toggles more often here.
            m_Pressed = magnitude >= ButtonControl.PressPoint;
            if (control != null) activeControl = control;
            if (!fire) return;
            if (m_Pressed && !wasPressed) m_PressedUpdate = InputSystem.s_UpdateCount;
            if (!m_Pressed && wasPressed) m_ReleasedUpdate = InputSystem.s_UpdateCount;
            if (type == InputActionType.Button)
            {
                // Started and performed fire together once the press point is reached here, while
                // in the Input System a Button action starts as soon as its control is actuated
                // and performs only at the press point, so a half-pulled trigger fires nothing
                // here.
                if (m_Pressed && !wasPressed) StartAndPerform();
                else if (!m_Pressed && phase != InputActionPhase.Waiting) Cancel();
            }
            else if (type == InputActionType.PassThrough)
            {
                if (changed) Perform();
            }
            else if (magnitude > 0f)
            {
                if (phase == InputActionPhase.Waiting) StartAndPerform();
                else if (changed) Perform();
            }
            else if (phase != InputActionPhase.Waiting) Cancel();
        }

        private void StartAndPerform()
        {
            Fire(started, InputActionPhase.Started);
            Perform();
        }

        private void Perform()
        {
            m_PerformedUpdate = InputSystem.s_UpdateCount;
            Fire(performed, InputActionPhase.Performed);
        }

        private void Cancel()
        {
            Fire(canceled, InputActionPhase.Canceled);
            phase = InputActionPhase.Waiting;
        }

        private void Fire(Action<CallbackContext> callbacks, InputActionPhase newPhase)
        {
            phase = newPhase;
            if (callbacks == null) return;
            foreach (Action<CallbackContext> callback in callbacks.GetInvocationList())
            {
                try { callback(new CallbackContext(this, newPhase)); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        private float Compute(out float f, out Vector2 v, out InputControl control)
        {
            float best = 0f;
            f = 0f;
            v = Vector2.zero;
            control = null;
            var all = actionMap.m_Bindings;
            // Every binding is read whatever the current control scheme, while in the Input System
            // the binding mask that PlayerInput sets for a scheme leaves bindings of other groups
            // unresolved; m_BindingGroup only filters display strings here.
            for (int k = 0; k < m_BindingIndices.Length; k++)
            {
                var binding = all[m_BindingIndices[k]];
                if (binding.isPartOfComposite) continue;
                float bf;
                Vector2 bv;
                InputControl bc = null;
                if (binding.isComposite)
                {
                    var parts = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
                    float strongest = 0f;
                    for (int j = k + 1; j < m_BindingIndices.Length && all[m_BindingIndices[j]].isPartOfComposite; j++)
                    {
                        var part = all[m_BindingIndices[j]];
                        var c = InputSystem.Read(part.effectivePath);
                        float m = c?.magnitude ?? 0f;
                        parts.TryGetValue(part.name ?? "", out float old);
                        parts[part.name ?? ""] = Mathf.Max(old, m);
                        if (m > strongest) { strongest = m; bc = c; }
                    }
                    float P(string part) => parts.TryGetValue(part, out float x) ? x : 0f;
                    if ((binding.path ?? "").StartsWith("1DAxis", StringComparison.OrdinalIgnoreCase))
                    {
                        // Parameters written after the composite name in its path, such as
                        // whichSideWins, minValue or maxValue, are not applied here, while the
                        // Input System uses them.
                        bf = P("positive") - P("negative");
                        bv = new Vector2(bf, 0f);
                    }
                    else
                    {
                        // Parts count by their analog magnitude and the vector is shortened only
                        // past length 1, while the Input System's default 2DVector mode
                        // (DigitalNormalized) treats each part as pressed or not and always
                        // normalizes the result.
                        bv = new Vector2(P("right") - P("left"), P("up") - P("down"));
                        if (bv.magnitude > 1f) bv = bv.normalized;
                        bf = bv.magnitude;
                    }
                }
                else
                {
                    bc = InputSystem.Read(binding.effectivePath);
                    bv = bc is Vector2Control vc ? vc.value : new Vector2((bc as AxisControl)?.value ?? 0f, 0f);
                    bf = bc is Vector2Control ? bv.magnitude : bv.x;
                }
                float magnitude = Mathf.Max(Mathf.Abs(bf), bv.magnitude);
                if (magnitude > best)
                {
                    best = magnitude;
                    f = bf;
                    v = bv;
                    control = bc;
                }
            }
            return best;
        }

        public struct CallbackContext
        {
            private readonly InputAction m_Action;
            private readonly InputActionPhase m_Phase;

            internal CallbackContext(InputAction action, InputActionPhase phase)
            {
                m_Action = action;
                m_Phase = phase;
            }

            public InputAction action => m_Action;
            public InputActionPhase phase => m_Phase;
            public bool started => m_Phase == InputActionPhase.Started;
            public bool performed => m_Phase == InputActionPhase.Performed;
            public bool canceled => m_Phase == InputActionPhase.Canceled;
            public InputControl control => m_Action.activeControl;
            public TValue ReadValue<TValue>() where TValue : struct => m_Action.ReadValue<TValue>();
            public bool ReadValueAsButton() => m_Action.m_Magnitude >= ButtonControl.PressPoint;
        }
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }

        public static implicit operator InputAction(InputActionReference reference) => reference?.action;

        public static InputActionReference Create(InputAction action)
        {
            var reference = CreateInstance<InputActionReference>();
            reference.action = action;
            return reference;
        }
    }

    public static class InputActionRebindingExtensions
    {
        public static void ApplyBindingOverride(this InputAction action, int bindingIndex, string path)
        {
            action.actionMap.m_Bindings[action.m_BindingIndices[bindingIndex]].overridePath = path;
            if (action.enabled) action.Evaluate(false);
        }

        public static void RemoveAllBindingOverrides(this InputActionMap actionMap)
        {
            for (int i = 0; i < actionMap.m_Bindings.Length; i++) actionMap.m_Bindings[i].overridePath = null;
            foreach (var a in actionMap.m_Actions.Where(a => a.enabled)) a.Evaluate(false);
        }

        public static string GetBindingDisplayString(this InputAction action, int bindingIndex, InputBinding.DisplayStringOptions options = default)
        {
            var bindings = action.bindings;
            if (!bindings[bindingIndex].isComposite) return bindings[bindingIndex].ToDisplayString(options);
            var parts = new List<string>();
            for (int i = bindingIndex + 1; i < bindings.Count && bindings[i].isPartOfComposite; i++) parts.Add(bindings[i].ToDisplayString(options));
            return string.Join("/", parts);
        }

        /// <summary>All bindings in the current control scheme's group (or the given one), joined by " | ".</summary>
        public static string GetBindingDisplayString(this InputAction action, InputBinding.DisplayStringOptions options = default, string group = null)
        {
            group = group ?? action.actionMap.asset?.m_BindingGroup;
            var bindings = action.bindings;
            var strings = new List<string>();
            for (int i = 0; i < bindings.Count; i++)
            {
                if (bindings[i].isPartOfComposite) continue;
                bool inGroup = bindings[i].InGroup(group);
                for (int j = i + 1; bindings[i].isComposite && j < bindings.Count && bindings[j].isPartOfComposite; j++) inGroup |= bindings[j].InGroup(group);
                string s = inGroup ? action.GetBindingDisplayString(i, options) : "";
                if (s != "") strings.Add(s);
            }
            return string.Join(" | ", strings);
        }

        public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1)
        {
            return new RebindingOperation(action, Mathf.Max(0, bindingIndex));
        }

        /// <summary>Once started, the next button pressed on any device that is not excluded becomes the
        /// target binding's override path; then OnComplete runs. A timeout or Cancel() runs OnCancel.</summary>
        public sealed class RebindingOperation : IDisposable
        {
            internal static readonly List<RebindingOperation> s_Active = new List<RebindingOperation>();
            private readonly int m_BindingIndex;
            private readonly List<string> m_Excluded = new List<string>();
            private float m_Timeout, m_StartTime;
            private bool m_Suppress;
            private Action<RebindingOperation> m_OnComplete, m_OnCancel;

            internal RebindingOperation(InputAction action, int bindingIndex)
            {
                this.action = action;
                m_BindingIndex = bindingIndex;
            }

            public InputAction action { get; }

            public RebindingOperation WithTimeout(float timeInSeconds) { m_Timeout = timeInSeconds; return this; }
            public RebindingOperation WithMatchingEventsBeingSuppressed(bool value = true) { m_Suppress = value; return this; }
            /// <summary>Only buttons are offered to a rebind here, so "Button" is all this stand-in takes.</summary>
            public RebindingOperation WithExpectedControlType(string layoutName) => this;
            public RebindingOperation WithControlsExcluding(string path) { m_Excluded.Add(path); return this; }
            public RebindingOperation OnComplete(Action<RebindingOperation> callback) { m_OnComplete = callback; return this; }
            public RebindingOperation OnCancel(Action<RebindingOperation> callback) { m_OnCancel = callback; return this; }

            public RebindingOperation Start()
            {
                // The action may be enabled when this starts, while the Input System throws
                // InvalidOperationException for a rebind of an enabled action.
                m_StartTime = Time.unscaledTime;
                if (!s_Active.Contains(this)) s_Active.Add(this);
                return this;
            }

            public void Cancel()
            {
                if (s_Active.Remove(this)) Call(m_OnCancel);
            }

            public void Dispose() => s_Active.Remove(this);

            private void Call(Action<RebindingOperation> callback)
            {
                try { callback?.Invoke(this); }
                catch (Exception e) { Debug.LogException(e); }
            }

            /// <summary>A button went down; true when a rebind took it and it is not passed on.</summary>
            internal static bool OnPress(ButtonControl control)
            {
                foreach (var op in s_Active.ToArray())
                {
                    if (op.m_Excluded.Any(p => string.Equals(p, control.layoutPath, StringComparison.OrdinalIgnoreCase))) continue;
                    s_Active.Remove(op);
                    op.action.ApplyBindingOverride(op.m_BindingIndex, control.layoutPath);
                    op.Call(op.m_OnComplete);
                    return op.m_Suppress;
                }
                return false;
            }

            internal static void CheckTimeouts()
            {
                foreach (var op in s_Active.ToArray())
                {
                    if (op.m_Timeout > 0f && Time.unscaledTime - op.m_StartTime >= op.m_Timeout) op.Cancel();
                }
            }
        }
    }
}
