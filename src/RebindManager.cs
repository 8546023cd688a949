/*
 * Runs interactive key and button rebinding for the "Gameplay" action map and keeps the results in
 * the game's persistent data dictionary. Each action is treated as having a keyboard binding at
 * index 0, a gamepad binding at index 1 and, optionally, a secondary gamepad binding at index 2.
 * These are saved under the action name plus "Keyboard", "Gamepad" or "SecondaryGamepad".
 * StartRebinding disables the action and the "UI" map and starts an input system rebinding
 * operation; its complete or cancel callback re-enables the action, disposes the operation and
 * runs FreezeUIInput, which re-enables the UI map after a short pause. A clash with another
 * action's binding is resolved by giving that action the old path, and the icon dictionaries built
 * in Start are read by RebindTextUpdateScript.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static InputHandler;
using static UnityEngine.InputSystem.InputActionRebindingExtensions;

public class RebindManager : MonoBehaviour
{
    /// <summary>
    /// Selects which icon dictionary RebindTextUpdateScript reads; Update sets it from the
    /// connected gamepad's manufacturer string.
    /// </summary>
    public enum GamepadType
    {
        Playstation,
        Nintendo,
        Xbox
    }
    /// <summary>
    /// Cast to int, each value is also the binding index being rebound: Keyboard is 0 and Gamepad
    /// is 1.
    /// </summary>
    public enum ControllerScheme
    {
        Keyboard,
        Gamepad
    }

    /// <summary>
    /// Starts as Playstation, the enum's default, and keeps its last value while no gamepad is
    /// connected.
    /// </summary>
    public GamepadType CurrentGamepadType { get; private set; }
    public bool IsRebinding { get; set; }

    [SerializeField] public BindingSprites bindingSprites;
    /// <summary>
    /// Keyed by the binding display strings that RebindTextUpdateScript produces; a string missing
    /// here makes that script draw a text label instead of an icon.
    /// </summary>
    public Dictionary<string, Sprite> keyboardIconDictionary = new Dictionary<string, Sprite>();
    public Dictionary<string, Sprite> psIconDictionary = new Dictionary<string, Sprite>();
    public Dictionary<string, Sprite> nintendoIconDictionary = new Dictionary<string, Sprite>();
    public Dictionary<string, Sprite> xboxIconDictionary = new Dictionary<string, Sprite>();

    public string[] gameplayActionNames;

    private string inputStringGamepad;
    private string inputStringSecondaryGamepad;
    private string inputStringKeyboard;

    /// <summary>
    /// Set by CheckForDuplicateBindings to the action whose binding clashed with the new one, and
    /// read by RebindComplete to move the old path onto it.
    /// </summary>
    private InputAction oldInputAction;
    /// <summary>
    /// Effective path of the binding before the rebind, used to restore it or hand it to a clashing
    /// action.
    /// </summary>
    private string oldInputString;
    private RebindingOperation rebindingOperation;
    /// <summary>
    /// Despite its type name, holds which binding index is being rebound; set in StartRebinding and
    /// read by RebindComplete, the clash check and Update.
    /// </summary>
    private ControllerScheme bindingIndex;
    private InputAction inputActionReferenceToChange;
    private TMP_Text bindingDisplayTextToChange;
    private RebindTextUpdateScript rebindTextUpdateScript;

    InputSystemUIInputModule uiModule;

    void Awake()
    {
        if (uiModule == null)
        {
            uiModule = FindObjectOfType<InputSystemUIInputModule>();
        }
    }

    private void Start()
    {
        IsRebinding = false;
        // Names and icons are paired by array position, so each names array must be at least as
        // long as its icons array, and a repeated name makes Dictionary.Add throw.
        for (int i = 0; i < bindingSprites.keyboardIcons.Length; i++)
        {
            keyboardIconDictionary.Add(bindingSprites.keyboardIconNames[i], bindingSprites.keyboardIcons[i]);
        }

        // All three gamepad sets share gamepadIconNames, so the PlayStation, Nintendo and Xbox
        // icon arrays must list their buttons in the same order.
        for (int i = 0; i < bindingSprites.psIcons.Length; i++)
        {
            psIconDictionary.Add(bindingSprites.gamepadIconNames[i], bindingSprites.psIcons[i]);
        }

        for (int i = 0; i < bindingSprites.nintendoIcons.Length; i++)
        {
            nintendoIconDictionary.Add(bindingSprites.gamepadIconNames[i], bindingSprites.nintendoIcons[i]);
        }

        for (int i = 0; i < bindingSprites.xboxIcons.Length; i++)
        {
            xboxIconDictionary.Add(bindingSprites.gamepadIconNames[i], bindingSprites.xboxIcons[i]);
        }
    }

    private void Update()
    {
        // Any manufacturer string without "Sony" or "Nintendo", including an empty one, falls back
        // to Xbox icons.
        if (Gamepad.current != null)
        {
            if (Gamepad.current.description.manufacturer.Contains("Sony"))
            {
                CurrentGamepadType = GamepadType.Playstation;
            }
            else if (Gamepad.current.description.manufacturer.Contains("Nintendo"))
            {
                CurrentGamepadType = GamepadType.Nintendo;
            }
            else
            {
                CurrentGamepadType = GamepadType.Xbox;
            }
        }

        // Cancels a running rebind when the player's input type no longer matches the scheme being
        // rebound, for example a keyboard rebind interrupted by a gamepad press; && binds tighter
        // than ||, so the test reads as two scheme and device pairs, and cancelling ends in
        // RebindCancelled.
        if (IsRebinding && rebindingOperation != null)
        {
            if (bindingIndex == 0 && currentPlayerInputType == PlayerInputType.gamepad || bindingIndex == ControllerScheme.Gamepad && currentPlayerInputType == PlayerInputType.keyboard)
            {
                rebindingOperation.Cancel();
            }
        }
    }

    /// <summary>
    /// Searches the maps in the asset's order and returns the first action carrying the reference's
    /// name, or null when no map has it, so an action in an earlier map shadows a same-named one in
    /// a later map.
    /// </summary>
    public InputAction ReturnTargetInputAction(InputActionReference reference)
    {
        InputAction returnAction = null;

        foreach (var map in GameMaster.gameMasterStaticRef.PlayerInput.actions.actionMaps)
        {
            returnAction = map.FindAction(reference.action.name, false);

            if (returnAction != null)
            {
                return returnAction;
            }
        }

        return returnAction;
    }

    /// <summary>
    /// Reapplies saved paths to the Gameplay actions: for an action named Jump, JumpKeyboard goes
    /// to binding 0, JumpGamepad to 1 and JumpSecondaryGamepad to 2, while keys never saved leave
    /// that binding at its default.
    /// </summary>
    public void LoadSavedRebinds()
    {
        var actionMap = GameMaster.gameMasterStaticRef.PlayerInput.actions.FindActionMap("Gameplay", false);//need to be careful here, as "UI" also has the same action names

        for (int i = 0; i < actionMap.actions.Count; i++)
        {
            inputStringGamepad = actionMap.actions[i].name + "Gamepad";
            inputStringKeyboard = actionMap.actions[i].name + "Keyboard";

            inputStringSecondaryGamepad = actionMap.actions[i].name + "SecondaryGamepad";

            // Each action is disabled while its overrides change and enabled again afterwards.
            actionMap.actions[i].Disable();

            if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey(inputStringGamepad))
            {
                actionMap.actions[i].ApplyBindingOverride(1, GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary[inputStringGamepad]);
            }
            if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey(inputStringSecondaryGamepad))
            {
                actionMap.actions[i].ApplyBindingOverride(2, GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary[inputStringSecondaryGamepad]);
            }

            if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey(inputStringKeyboard))
            {
                actionMap.actions[i].ApplyBindingOverride(0, GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary[inputStringKeyboard]);
            }

            actionMap.actions[i].Enable();
        }
    }

    /// <summary>
    /// Clears overrides on the Gameplay map only and deletes the three saved keys of each action,
    /// so a later LoadSavedRebinds leaves the defaults in place; every RebindTextUpdateScript in
    /// the scene then rereads its strings.
    /// </summary>
    public void ResetBindings()
    {
        var actionMap = GameMaster.gameMasterStaticRef.PlayerInput.actions.FindActionMap("Gameplay", false);
        actionMap.RemoveAllBindingOverrides();

        for (int i = 0; i < actionMap.actions.Count; i++)
        {
            inputStringGamepad = actionMap.actions[i].name + "Gamepad";
            inputStringSecondaryGamepad = actionMap.actions[i].name + "SecondaryGamepad";
            inputStringKeyboard = actionMap.actions[i].name + "Keyboard";

            if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey(inputStringGamepad))
            {
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove(inputStringGamepad);
            }

            if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey(inputStringSecondaryGamepad))
            {
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove(inputStringSecondaryGamepad);
            }

            if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey(inputStringKeyboard))
            {
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove(inputStringKeyboard);
            }
        }

        var allTextUpdateScripts = FindObjectsOfType<RebindTextUpdateScript>();
        foreach (var textScript in allTextUpdateScripts)
        {
            textScript.UpdateStrings();
        }

        OptionsMenuSaveHandler.pendingChangesToSave = true;
    }

    //This function is called upon pressing a UI rebind button. It starts an interactive rebind on the database through
    //a call to RebindComplete or RebindCancel depending on wether the user completed the interactive rebind in time.
    public void StartRebinding(string action, TMP_Text textToChange)
    {
        IsRebinding = true;

        var actionMap = GameMaster.gameMasterStaticRef.PlayerInput.actions.FindActionMap("Gameplay", false);//need to be careful here, as "UI" also has the same action names
        var UIActionMap = GameMaster.gameMasterStaticRef.PlayerInput.actions.FindActionMap("UI", false);

        GameMaster.gameMasterStaticRef.InputHandler.UpdateControlScheme();

        // Takes the first Gameplay action whose name contains the given text, so a shorter name
        // can match a longer action listed earlier; if nothing matches, the target action and text
        // keep the values from the previous rebind.
        for (int i = 0; i < actionMap.actions.Count; i++)
        {
            if (actionMap.actions[i].name.Contains(action))
            {
                inputActionReferenceToChange = actionMap.actions[i];
                bindingDisplayTextToChange = textToChange;
                break;
            }
        }

        // Puts the row into its rebinding state: UpdateStrings sees IsRebinding and shows the
        // placeholder, and BeingRebinded stops the row's Update from redrawing the binding.
        rebindTextUpdateScript = bindingDisplayTextToChange.GetComponentInParent<RebindTextUpdateScript>();
        rebindTextUpdateScript.UpdateStrings();
        rebindTextUpdateScript.SetIconToEmptyKeyboard();
        rebindTextUpdateScript.BeingRebinded = true;

        // The binding index follows the player's current device type, so a gamepad user rebinds
        // index 1 and a keyboard user index 0.
        if (currentPlayerInputType == PlayerInputType.gamepad)
        {

            bindingIndex = ControllerScheme.Gamepad;
        }
        else
        {
            bindingIndex = ControllerScheme.Keyboard;
        }

        // Read before the operation starts, because the operation overwrites this binding's
        // override.
        oldInputString = inputActionReferenceToChange.bindings[(int)bindingIndex].effectivePath;

        // Both are disabled so the press being captured neither fires the action nor navigates the
        // menu; the UI map comes back only at the end of FreezeUIInput.
        inputActionReferenceToChange.Disable();
        UIActionMap.Disable();

        // The operation cancels itself after 3 seconds and accepts only button controls, excluding
        // the menu and system buttons and Escape; events matching a candidate are suppressed so
        // they reach no other action.
        rebindingOperation = inputActionReferenceToChange.PerformInteractiveRebinding((int)bindingIndex)
            .WithTimeout(3)
            .WithMatchingEventsBeingSuppressed(true)
            .WithExpectedControlType("Button")
            .WithControlsExcluding("<Gamepad>/start")
            .WithControlsExcluding("<Gamepad>/select")
            .WithControlsExcluding("<Gamepad>/system")
            .WithControlsExcluding("<Gamepad>/capture")
            .WithControlsExcluding("<Keyboard>/escape")
            .OnComplete(operation => { RebindComplete(); })
            .OnCancel(operation => { RebindCancelled(); })
            .Start();
    }

    /// <summary>
    /// Nothing was overridden, so only the flags, the action and the operation are restored, and
    /// the row shows the old binding again once BeingRebinded is cleared.
    /// </summary>
    private void RebindCancelled()
    {
        IsRebinding = false;

        rebindTextUpdateScript.BeingRebinded = false;

        inputActionReferenceToChange.Enable();
        rebindingOperation?.Dispose();
        rebindingOperation = null;

        StartCoroutine(FreezeUIInput(0.3f));//this is a hack to avoid re-entering menu when you cancel from a rebinding action
    }

    private void RebindComplete()
    {
        IsRebinding = false;

        rebindTextUpdateScript.BeingRebinded = false;

        // If the gamepad binding now equals the secondary gamepad binding, binding 1 is set back
        // to oldInputString; for example, with primary X and secondary A, rebinding the primary to
        // A returns it to X.
        if (inputActionReferenceToChange.bindings.Count > 2)
        {
            if (inputActionReferenceToChange.bindings[2].effectivePath == inputActionReferenceToChange.bindings[1].effectivePath)
            {
                inputActionReferenceToChange.ApplyBindingOverride(1, oldInputString);
            }
            
        }

        // On a clash, the other action gets this action's previous path at the same index,
        // swapping the two, and both of its primary paths are saved; for example, with Jump on A
        // and Attack on X, rebinding Jump to X moves Attack to A.
        if (CheckForDuplicateBindings(inputActionReferenceToChange, bindingIndex))
        {
            oldInputAction.ApplyBindingOverride((int)bindingIndex, oldInputString);

            inputStringGamepad = oldInputAction.name + "Gamepad";
            inputStringKeyboard = oldInputAction.name + "Keyboard";

            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary[inputStringGamepad] = oldInputAction.bindings[1].effectivePath;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary[inputStringKeyboard] = oldInputAction.bindings[0].effectivePath;
        }

        // A gamepad rebind clears this action's secondary gamepad binding and saves the empty
        // path, leaving only the new primary.
        if (bindingIndex == ControllerScheme.Gamepad)
        {
            if (inputActionReferenceToChange.bindings.Count > 2)
            {
                if (inputActionReferenceToChange.bindings[2].effectivePath != "")
                {
                    inputActionReferenceToChange.ApplyBindingOverride(2, "");
                    SaveSecondary(inputActionReferenceToChange);
                }
            }
        }

        // Both primary paths are saved even when only one changed, overwriting earlier entries.
        inputStringGamepad = inputActionReferenceToChange.name + "Gamepad";
        inputStringKeyboard = inputActionReferenceToChange.name + "Keyboard";

        GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary[inputStringGamepad] = inputActionReferenceToChange.bindings[1].effectivePath;
        GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary[inputStringKeyboard] = inputActionReferenceToChange.bindings[0].effectivePath;

        OptionsMenuSaveHandler.pendingChangesToSave = true;

        // The clicked row's text is set at once; the loop then refreshes every row, including one
        // whose binding moved in a swap.
        bindingDisplayTextToChange.text = inputActionReferenceToChange.GetBindingDisplayString((int)bindingIndex);

        var allTextUpdateScripts = FindObjectsOfType<RebindTextUpdateScript>();
        foreach (var textScript in allTextUpdateScripts)
        {
            textScript.UpdateStrings();
        }

        // Undoes the Disable in StartRebinding.
        inputActionReferenceToChange.Enable();
        rebindingOperation?.Dispose();
        rebindingOperation = null;

        StartCoroutine(FreezeUIInput(0.3f));//this is a hack to avoid re-entering menu when you cancel from a rebinding action
    }

    /// <summary>
    /// Blocks the UI module's move, submit and cancel actions for the given time, counted in real
    /// time so a zero time scale does not stall it, then re-enables them and the UI map that
    /// StartRebinding disabled.
    /// </summary>
    private IEnumerator FreezeUIInput(float duration = 0.3f)
    {
        uiModule.move.action.Disable();
        uiModule.submit.action.Disable();
        uiModule.cancel.action.Disable();

        yield return new WaitForSecondsRealtime(duration);

        uiModule.move.action.Enable();
        uiModule.submit.action.Enable();
        uiModule.cancel.action.Enable();

        GameMaster.gameMasterStaticRef.PlayerInput.actions.FindActionMap("UI", false).Enable();
    }

    /// <summary>
    /// Returns true when another action in the same map already uses the new path and should take
    /// the old one; oldInputAction is left pointing at the first such action.
    /// </summary>
    private bool CheckForDuplicateBindings(InputAction actionToChange, ControllerScheme bindingIndex)
    {
        var newBinding = actionToChange.bindings[(int)bindingIndex];
        var bindings = actionToChange.actionMap.bindings;

        // Comparing by action name skips every binding of the action being changed, not only the
        // rebound index, and the loop stops at the first clash.
        foreach (var binding in bindings)
        {
            // Ignore the binding that is currently being rebound.
            if (binding.action == newBinding.action)
                continue;

            if (binding.effectivePath == newBinding.effectivePath)
            {
                oldInputAction = actionToChange.actionMap.FindAction(binding.action, false);

                // A clash with an action whose name contains "UI - " is reported as no clash, so
                // both actions keep the shared path.
                if (oldInputAction.name.Contains("UI - "))
                {
                    return false;
                }

                // For gamepad clashes, the other action's secondary binding is cleared and saved
                // whenever it holds a path; if that secondary was the clashing binding, clearing
                // it ends the clash and no swap is needed.
                if (bindingIndex == ControllerScheme.Gamepad)
                {

                    if (oldInputAction.bindings.Count > 2)//this hack fix prevents from moving gamepad binding on any UI action if they were previously changed by player

                    {
                        if (oldInputAction.bindings[2].effectivePath != "")
                        {
                            bool activateOldReferenceFlag = oldInputAction.bindings[2].effectivePath == newBinding.effectivePath;

                            oldInputAction.ApplyBindingOverride(2, "");
                            SaveSecondary(oldInputAction);

                            if (activateOldReferenceFlag) 
                            {
                                return false;
                            }
                        }
                    }
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Stores binding 2's effective path under the action name plus "SecondaryGamepad"; callers
    /// first check that the action has more than two bindings.
    /// </summary>
    private void SaveSecondary(InputAction action)
    {
        string actionName;
        actionName = action.name + "SecondaryGamepad";
        GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary[actionName] = action.bindings[2].effectivePath;
    }
}
