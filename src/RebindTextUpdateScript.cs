/*
 * Shows one action's current binding in an options menu row as an icon sprite. When
 * RebindManager's icon dictionaries have no entry for the binding's display string, it shows a
 * text label on a resizable blank key frame instead. On enable it resolves its action through
 * RebindManager.ReturnTargetInputAction and reads the keyboard and gamepad display strings. Each
 * frame, unless this row is being rebound, UpdateText picks the keyboard, PlayStation, Nintendo or
 * Xbox lookup from the current input type and gamepad type. While BeingRebinded is set, Update
 * only resizes the frame to fit the placeholder text.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RebindTextUpdateScript : MonoBehaviour
{
    /// <summary>
    /// The rendered text size is scaled by this, padded by paddingVector and clamped between
    /// boxIconMinValues and 1000 on each axis; text rendering at 100 by 30 gives 143 by 52, then
    /// 143 by 64 after clamping.
    /// </summary>
    [SerializeField] float textRenderedValuesMultiplier = 1;
    [SerializeField] Vector2 boxIconMinValues = new Vector2(64, 64);
    [SerializeField] Vector2 paddingVector = new Vector2(43, 22);

    private RebindManager rebindManager;

    [SerializeField] public InputActionReference inputActionReference;
    [SerializeField] private TMP_Text bindingDisplayText;
    [SerializeField] Image icon;
    [SerializeField] SpriteRenderer iconSpriteRenderer;
    private RectTransform rt;
    Vector2 rectVector;
    string keyboardString;
    string gamepadString;
    /// <summary>
    /// Full control names without interaction suffixes; the resulting strings are the keys looked
    /// up in the icon dictionaries.
    /// </summary>
    InputBinding.DisplayStringOptions displayStringOption;
    public bool BeingRebinded { get; set; }
    private InputAction currentInputActionRef;

    private void Awake()
    {
        displayStringOption = InputBinding.DisplayStringOptions.DontUseShortDisplayNames | InputBinding.DisplayStringOptions.DontIncludeInteractions;
        rebindManager = FindObjectOfType<RebindManager>();

        // rt is set only when an Image is assigned, and the sizing code touches it only in that
        // case.
        if (icon != null)
        {
            rt = icon.GetComponent<RectTransform>();
        }

        BeingRebinded = false;
    }

    /// <summary>
    /// Runs each time the row is shown, so the action and strings are read again when the menu
    /// reopens.
    /// </summary>
    private void OnEnable()
    {
        if (inputActionReference != null)
        {
            currentInputActionRef = FindObjectOfType<RebindManager>().ReturnTargetInputAction(inputActionReference);
        }

        UpdateStrings();
        UpdateText();
    }

    //quick fix for when its reloaded in another scene for some reason
    public void UpdateInputActionRef(InputActionReference input)
    {
        // The reference converts implicitly to its InputAction, replacing the action found in
        // OnEnable.
        currentInputActionRef = input;
        UpdateStrings();
        UpdateText();
        UpdateText();
    }

    public void CallStartRebinding(string actionString)
    {
        // Ignored while the static fade panel check returns true, so a rebind cannot start during
        // that transition.
        if (!OptionsMenuTransitionsHandler.CheckIfStaticFadePanelIsActive())
        {
            var textToChange = bindingDisplayText;
            rebindManager.StartRebinding(actionString, textToChange);
        }
    }

    public void CallResetBindings()
    {
        rebindManager.ResetBindings();
        StartCoroutine(DeselectButton());
    }

    /// <summary>
    /// Waits for the end of the frame, then clears the EventSystem selection and selects the same
    /// button again so it receives fresh select events after the reset.
    /// </summary>
    public IEnumerator DeselectButton()
    {
        yield return new WaitForEndOfFrame();

        GameObject currentlySelectedGameObject = EventSystem.current.currentSelectedGameObject;
        if (currentlySelectedGameObject != null)
        {
            Button button = currentlySelectedGameObject.GetComponent<Button>();
            if (button != null)
            {
                EventSystem.current.SetSelectedGameObject(null);
                button.Select();
            }
        }
    }

    private void AdjustIconSizeToFitText()
    {
        rectVector = bindingDisplayText.GetRenderedValues(false) * textRenderedValuesMultiplier;

        // lastRectVector holds the unpadded measured size, so the frame is resized only when the
        // rendered text moves by more than 0.01 on either axis.
        if (Mathf.Abs(lastRectVector.x - rectVector.x) > 0.01f || Mathf.Abs(lastRectVector.y - rectVector.y) > 0.01f)
        {
            lastRectVector = rectVector;

            rectVector.Set(Mathf.Clamp(rectVector.x + paddingVector.x, boxIconMinValues.x, 1000), Mathf.Clamp(rectVector.y + paddingVector.y, boxIconMinValues.y, 1000));

            if (icon != null)
            {
                rt.sizeDelta = rectVector;
            }
            else if (iconSpriteRenderer != null)
            {
                iconSpriteRenderer.size = rectVector;
            }
        }
    }

    private void SetNormalIconSize()
    {
        // Zeroing lastRectVector makes the next AdjustIconSizeToFitText call resize, even if the
        // text measures the same as before the icon was shown.
        lastRectVector = Vector2.zero;
        rectVector.Set(boxIconMinValues.x, boxIconMinValues.y);

        if (icon != null)
        {
            rt.sizeDelta = rectVector;
        }
        else if (iconSpriteRenderer != null)
        {
            iconSpriteRenderer.size = rectVector;
        }
    }

    private Vector2 lastRectVector; // Store the last rectVector value

    private void Update()
    {
        // While this row is being rebound the label holds the placeholder, so only the frame size
        // follows it.
        if (!BeingRebinded)
        {
            UpdateText();
        }
        else
        {
            AdjustIconSizeToFitText();
        }
    }

    public void SetIconToEmptyKeyboard()
    {
        // The sprite is assigned only when it differs, and an Image takes precedence over a
        // SpriteRenderer when both are set.
        if (icon != null && icon.sprite != rebindManager.bindingSprites.emptyKeyboardIcon)
        {
            icon.sprite = rebindManager.bindingSprites.emptyKeyboardIcon;
        }
        else if (iconSpriteRenderer != null && iconSpriteRenderer.sprite != rebindManager.bindingSprites.emptyKeyboardIcon)
        {
            iconSpriteRenderer.sprite = rebindManager.bindingSprites.emptyKeyboardIcon;
        }
    }

    public void UpdateStrings()
    {
        // During any rebind the stored strings keep their old values and the label shows the
        // placeholder instead; index 0 is read as the keyboard binding and index 1 as the gamepad
        // binding.
        if (!rebindManager.IsRebinding)
        {
            keyboardString = currentInputActionRef.bindings[0].ToDisplayString(displayStringOption);
            gamepadString = currentInputActionRef.bindings[1].ToDisplayString(displayStringOption);
        }
        else
        {
            bindingDisplayText.text = ". . .";
        }
    }

    public void UpdateText()//This function updates all the UI menu elements to display the correct input text. It retrieves the current binding and control scheme information from the InputHandler, and then performs a series of checks to determine which input string to display. If the input is from the keyboard or gamepad, it looks up the corresponding icon or character from a dictionary,
                            //and sets/toggles all the properties in the prefab accordingly.
    {
        // Keyboard is chosen only when PlayerInput exists and the input type is keyboard;
        // otherwise the gamepad type decides, with Xbox as the fallback.
        if (GameMaster.gameMasterStaticRef.PlayerInput != null && InputHandler.currentPlayerInputType == InputHandler.PlayerInputType.keyboard)
        {
            KeyboardMouseLogic();
        }
        else if (rebindManager.CurrentGamepadType == RebindManager.GamepadType.Playstation)
        {
            PlaystationLogic();
        }
        else if (rebindManager.CurrentGamepadType == RebindManager.GamepadType.Nintendo)
        {
            NintendoLogic();
        }
        else
        {
            XboxLogic();
        }
    }

    /// <summary>
    /// A known key shows its icon at the minimum size with an empty label; an unknown key shows its
    /// display name on the blank frame, sized to fit.
    /// </summary>
    private void KeyboardMouseLogic()
    {
        if (rebindManager.keyboardIconDictionary.ContainsKey(keyboardString))
        {
            if (icon != null)
            {
                icon.sprite = rebindManager.keyboardIconDictionary[keyboardString];
            }
            else if (iconSpriteRenderer != null)
            {
                iconSpriteRenderer.sprite = rebindManager.keyboardIconDictionary[keyboardString];
            }

            bindingDisplayText.text = "";

            SetNormalIconSize();
        }
        else
        {
            SetIconToEmptyKeyboard();

            bindingDisplayText.text = keyboardString;
            AdjustIconSizeToFitText();
        }
    }

    /// <summary>
    /// Works like the keyboard path but looks up the gamepad string in the PlayStation dictionary;
    /// the Xbox and Nintendo methods below differ only in the dictionary used.
    /// </summary>
    private void PlaystationLogic()
    {
        if (rebindManager.psIconDictionary.ContainsKey(gamepadString))
        {
            if (icon != null)
            {
                icon.sprite = rebindManager.psIconDictionary[gamepadString];
            }
            else if (iconSpriteRenderer != null)
            {
                iconSpriteRenderer.sprite = rebindManager.psIconDictionary[gamepadString];
            }

            bindingDisplayText.text = "";

            SetNormalIconSize();
        }
        else
        {
            SetIconToEmptyKeyboard();

            bindingDisplayText.text = gamepadString;
            AdjustIconSizeToFitText();
        }
    }

    private void XboxLogic()
    {
        if (rebindManager.xboxIconDictionary.ContainsKey(gamepadString))
        {
            if (icon != null)
            {
                icon.sprite = rebindManager.xboxIconDictionary[gamepadString];
            }
            else if (iconSpriteRenderer != null)
            {
                iconSpriteRenderer.sprite = rebindManager.xboxIconDictionary[gamepadString];
            }

            bindingDisplayText.text = "";

            SetNormalIconSize();
        }
        else
        {
            SetIconToEmptyKeyboard();


            bindingDisplayText.text = gamepadString;
            AdjustIconSizeToFitText();
        }
    }

    private void NintendoLogic()
    {
        if (rebindManager.nintendoIconDictionary.ContainsKey(gamepadString))
        {
            if (icon != null)
            {
                icon.sprite = rebindManager.nintendoIconDictionary[gamepadString];
            }
            else if (iconSpriteRenderer != null)
            {
                iconSpriteRenderer.sprite = rebindManager.nintendoIconDictionary[gamepadString];

            }

            bindingDisplayText.text = "";

            SetNormalIconSize();
        }
        else
        {
            SetIconToEmptyKeyboard();

            bindingDisplayText.text = gamepadString;
            AdjustIconSizeToFitText();
        }
    }
}
