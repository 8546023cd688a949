// Stand-in for the engine's Input System PlayerInput component and the UI input module
// (UnityEngine.InputSystem.UI.InputSystemUIInputModule). PlayerInput enables one action map at a
// time and follows the control scheme of the device last used. The UI module, each frame while its
// EventSystem is current, turns the "UI" map's Navigate, Submit and Cancel actions into
// OnMove/OnSubmit/OnCancel for the selected object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        internal static readonly List<PlayerInput> s_Active = new List<PlayerInput>();
        private bool m_InputActive;

        public InputActionAsset actions { get; set; }
        /// <summary>The map ActivateInput enables when none is current (the first map if unset).</summary>
        public string defaultActionMap { get; set; }
        public InputActionMap currentActionMap { get; private set; }
        /// <summary>
        /// Nothing reads this flag, so OnDeviceUsed still switches schemes when it is true. Unity's
        /// PlayerInput keeps its current scheme when it is set.
        /// </summary>
        public bool neverAutoSwitchControlSchemes { get; set; }
        public string currentControlScheme { get; private set; }
        public event Action<PlayerInput> onControlsChanged;

        private void OnEnable()
        {
            if (actions != null) ActivateInput();
        }

        private void OnDisable() => DeactivateInput();

        public void ActivateInput()
        {
            if (actions == null) return;
            m_InputActive = true;
            if (!s_Active.Contains(this)) s_Active.Add(this);
            if (currentControlScheme == null)
            {
                var scheme = actions.m_Schemes.FirstOrDefault(s => InputSystem.devices.Any(d => s.layouts.Contains(d.layout, StringComparer.OrdinalIgnoreCase)));
                if (scheme.name != null) SetScheme(scheme.name, scheme.group);
            }
            if (currentActionMap == null) currentActionMap = actions.FindActionMap(defaultActionMap ?? "") ?? actions.actionMaps.FirstOrDefault();
            currentActionMap?.Enable();
        }

        public void DeactivateInput()
        {
            m_InputActive = false;
            s_Active.Remove(this);
            currentActionMap?.Disable();
        }

        public void SwitchCurrentActionMap(string mapNameOrId)
        {
            var map = actions.FindActionMap(mapNameOrId, true);
            currentActionMap?.Disable();
            currentActionMap = map;
            if (m_InputActive) map.Enable();
        }

        /// <summary>Input on a device outside the current control scheme switches to a scheme that has it.</summary>
        internal static void OnDeviceUsed(InputDevice device)
        {
            foreach (var player in s_Active.ToArray())
            {
                if (player == null || player.actions == null) continue;
                var schemes = player.actions.m_Schemes;
                if (schemes.Any(s => s.name == player.currentControlScheme && s.layouts.Contains(device.layout, StringComparer.OrdinalIgnoreCase))) continue;
                var scheme = schemes.FirstOrDefault(s => s.layouts.Contains(device.layout, StringComparer.OrdinalIgnoreCase));
                if (scheme.name == null) continue;
                player.SetScheme(scheme.name, scheme.group);
                try { player.onControlsChanged?.Invoke(player); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        private void SetScheme(string scheme, string group)
        {
            currentControlScheme = scheme;
            actions.m_BindingGroup = string.IsNullOrEmpty(group) ? scheme : group;
        }
    }
}

namespace UnityEngine.InputSystem.UI
{
    /// <summary>
    /// Only navigation, submit and cancel are handled. The pointer, click, scroll and
    /// tracked-device input of the engine's module are absent.
    /// </summary>
    public class InputSystemUIInputModule : MonoBehaviour
    {
        private InputActionAsset m_ActionsAsset;
        private MoveDirection m_LastMove;
        private bool m_Activated;

        /// <summary>Setting it takes the asset's "UI/Navigate", "UI/Submit" and "UI/Cancel" actions and enables them.</summary>
        public InputActionAsset actionsAsset
        {
            get => m_ActionsAsset;
            set
            {
                m_ActionsAsset = value;
                move = Reference("UI/Navigate");
                submit = Reference("UI/Submit");
                cancel = Reference("UI/Cancel");
            }
        }

        public InputActionReference move { get; set; }
        public InputActionReference submit { get; set; }
        public InputActionReference cancel { get; set; }

        private InputActionReference Reference(string path)
        {
            var action = m_ActionsAsset?.FindAction(path);
            if (action == null) return null;
            if (isActiveAndEnabled) action.Enable();
            return InputActionReference.Create(action);
        }

        private void Update()
        {
            var eventSystem = GetComponent<EventSystem>();
            if (eventSystem == null || eventSystem != EventSystem.current) return;
            if (!m_Activated)
            {
                m_Activated = true;
                if (eventSystem.currentSelectedGameObject == null && eventSystem.firstSelectedGameObject != null)
                    eventSystem.SetSelectedGameObject(eventSystem.firstSelectedGameObject);
            }
            Vector2 vector = move?.action != null && move.action.enabled ? move.action.ReadValue<Vector2>() : Vector2.zero;
            var direction = vector.magnitude < 0.6f ? MoveDirection.None
                : Mathf.Abs(vector.x) > Mathf.Abs(vector.y) ? (vector.x > 0 ? MoveDirection.Right : MoveDirection.Left)
                : (vector.y > 0 ? MoveDirection.Up : MoveDirection.Down);
            // A held direction sends one OnMove and then no more until it changes or returns to
            // center. Unity's module repeats OnMove after a delay while the direction is held.
            bool newMove = direction != MoveDirection.None && direction != m_LastMove;
            m_LastMove = direction;
            if (!eventSystem.sendNavigationEvents) return;
            var selected = eventSystem.currentSelectedGameObject;
            if (Pressed(cancel))
                EventSystem.Send<ICancelHandler>(selected, h => h.OnCancel(new BaseEventData(eventSystem)));
            else if (Pressed(submit))
                EventSystem.Send<ISubmitHandler>(selected, h => h.OnSubmit(new BaseEventData(eventSystem)));
            else if (newMove)
            {
                var data = new AxisEventData(eventSystem) { moveVector = vector, moveDir = direction };
                EventSystem.Send<IMoveHandler>(selected, h => h.OnMove(data));
            }
        }

        private static bool Pressed(InputActionReference reference) =>
            reference?.action != null && reference.action.enabled && reference.action.WasPressedThisFrame();
    }
}

namespace UnityEngine.InputSystem.Users
{
    /// <summary>Only imported by the game (GameMaster): the namespace needs a type.</summary>
    public struct InputUser { }
}
