// Stand-in for the engine's Input System entry point (UnityEngine.InputSystem.InputSystem) and its
// Utilities (ReadOnlyArray, Observable.CallOnce). A Keyboard is present from the start; gamepads
// come with InputSystem.AddDevice<Gamepad>(). Update() runs at the start of each frame: it applies
// the presses queued since the last one, then tells an interactive rebind, PlayerInput, the
// onAnyButtonPress listeners and the enabled actions bound to the changed controls.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        internal static int s_UpdateCount;
        internal static readonly List<InputAction> s_EnabledActions = new List<InputAction>();
        private static readonly List<InputDevice> s_Devices = new List<InputDevice>();
        private static readonly List<(InputControl control, Vector2 value)> s_Queue = new List<(InputControl, Vector2)>();
        private static readonly AnyButtonObservable s_AnyButton = new AnyButtonObservable();
        private static readonly Dictionary<string, InputDevice> s_Prototypes = new Dictionary<string, InputDevice>(StringComparer.OrdinalIgnoreCase)
        {
            { "Keyboard", new Keyboard() }, { "Gamepad", new Gamepad() },
        };

        static InputSystem()
        {
            Engine.FrameStart += Update;
            Engine.ResetHook += Reset;
            AddDevice<Keyboard>();
        }

        public static ReadOnlyArray<InputDevice> devices => new ReadOnlyArray<InputDevice>(s_Devices.ToArray());
        public static IObservable<InputControl> onAnyButtonPress => s_AnyButton;
        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

        public static TDevice AddDevice<TDevice>(string name = null) where TDevice : InputDevice, new()
        {
            var device = new TDevice();
            if (name != null) device.name = device.displayName = name;
            s_Devices.Add(device);
            device.MakeCurrent();
            onDeviceChange?.Invoke(device, InputDeviceChange.Added);
            return device;
        }

        public static void RemoveDevice(InputDevice device)
        {
            if (!s_Devices.Remove(device)) return;
            Keyboard.ClearCurrent(device);
            Gamepad.ClearCurrent(device);
            onDeviceChange?.Invoke(device, InputDeviceChange.Removed);
        }

        /// <summary>Applies the queued presses; the stand-in engine calls it at the start of each frame.</summary>
        public static void Update()
        {
            s_UpdateCount++;
            var queued = s_Queue.ToArray();
            s_Queue.Clear();
            foreach (var (control, value) in queued) Process(control, value);
            InputActionRebindingExtensions.RebindingOperation.CheckTimeouts();
        }

        internal static void Init() { }

        internal static void Queue(InputControl control, Vector2 value) => s_Queue.Add((control, value));

        private static void Process(InputControl control, Vector2 value)
        {
            if (!s_Devices.Contains(control.device)) return;
            if (control is ButtonControl button && !button.isPressed && value.x >= ButtonControl.PressPoint && !button.synthetic
                && InputActionRebindingExtensions.RebindingOperation.OnPress(button)) return;
            var changed = new List<InputControl>();
            control.Set(value, changed);
            if (changed.Count == 0) return;
            if (control.magnitude > 0f)
            {
                control.device.MakeCurrent();
                PlayerInput.OnDeviceUsed(control.device);
            }
            foreach (var c in changed)
            {
                if (c is ButtonControl b && !b.synthetic && b.isPressed && b.pressedUpdate == s_UpdateCount) s_AnyButton.Fire(b);
            }
            foreach (var action in s_EnabledActions.ToArray())
            {
                if (action.enabled && action.IsBoundTo(changed)) action.Evaluate(true);
            }
        }

        /// <summary>The best actuated control that a binding path like "&lt;Gamepad&gt;/leftStick/up" names.</summary>
        internal static InputControl Read(string path)
        {
            InputControl best = null;
            if (!SplitPath(path, out string layout, out string controlPath)) return null;
            foreach (var device in s_Devices)
            {
                // The layout must equal the device's own layout name, case aside, whereas the
                // engine also matches devices whose layout derives from the named one, so that a
                // "<Gamepad>" path reaches every gamepad type.
                if (!string.Equals(device.layout, layout, StringComparison.OrdinalIgnoreCase)) continue;
                var c = device.FindControl(controlPath);
                if (c != null && (best == null || c.magnitude > best.magnitude)) best = c;
            }
            return best;
        }

        internal static string DisplayName(string path)
        {
            if (!SplitPath(path, out string layout, out string controlPath)) return path ?? "";
            return s_Prototypes.TryGetValue(layout, out var device) ? device.FindControl(controlPath)?.displayName ?? controlPath : controlPath;
        }

        internal static bool SplitPath(string path, out string layout, out string controlPath)
        {
            layout = controlPath = null;
            int close = path == null || !path.StartsWith("<") ? -1 : path.IndexOf('>');
            if (close < 0 || close + 2 > path.Length) return false;
            layout = path.Substring(1, close - 1);
            controlPath = path.Substring(close + 2);
            return true;
        }

        /// <summary>Engine.Reset: back to one keyboard, no enabled actions, listeners, rebinds or UI selection lists.</summary>
        private static void Reset()
        {
            onDeviceChange = null;
            foreach (var device in s_Devices.ToArray()) RemoveDevice(device);
            s_Queue.Clear();
            s_EnabledActions.Clear();
            s_AnyButton.observers.Clear();
            InputActionRebindingExtensions.RebindingOperation.s_Active.Clear();
            PlayerInput.s_Active.Clear();
            EventSystems.EventSystem.ClearStatics();
            global::UnityEngine.UI.Selectable.ClearStatics();
            AddDevice<Keyboard>();
        }

        private class AnyButtonObservable : IObservable<InputControl>
        {
            internal readonly List<IObserver<InputControl>> observers = new List<IObserver<InputControl>>();

            public IDisposable Subscribe(IObserver<InputControl> observer)
            {
                observers.Add(observer);
                return new Unsubscriber(() => observers.Remove(observer));
            }

            internal void Fire(InputControl control)
            {
                foreach (var o in observers.ToArray())
                {
                    if (!observers.Contains(o)) continue;
                    try { o.OnNext(control); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }

        private class Unsubscriber : IDisposable
        {
            private Action m_Dispose;
            public Unsubscriber(Action dispose) { m_Dispose = dispose; }
            public void Dispose() { m_Dispose?.Invoke(); m_Dispose = null; }
        }
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        private readonly TValue[] m_Array;
        public ReadOnlyArray(TValue[] array) { m_Array = array; }
        public int Count => m_Array?.Length ?? 0;
        /// <summary>
        /// An index outside the array throws IndexOutOfRangeException here, and a
        /// default-constructed array throws NullReferenceException, whereas the engine's
        /// ReadOnlyArray checks the index itself and throws ArgumentOutOfRangeException.
        /// </summary>
        public TValue this[int index] => m_Array[index];
        public IEnumerator<TValue> GetEnumerator() => ((IEnumerable<TValue>)(m_Array ?? Array.Empty<TValue>())).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class Observable
    {
        /// <summary>Calls the action on the next value only, then unsubscribes.</summary>
        public static IDisposable CallOnce<TValue>(this IObservable<TValue> source, Action<TValue> action)
        {
            IDisposable subscription = null;
            subscription = source.Subscribe(new Observer<TValue>(value =>
            {
                subscription?.Dispose();
                action(value);
            }));
            return subscription;
        }

        private class Observer<TValue> : IObserver<TValue>
        {
            private readonly Action<TValue> m_OnNext;
            public Observer(Action<TValue> onNext) { m_OnNext = onNext; }
            public void OnNext(TValue value) => m_OnNext(value);
            public void OnCompleted() { }
            public void OnError(Exception error) { }
        }
    }
}
