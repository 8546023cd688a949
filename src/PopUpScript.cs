using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;

// ReSharper disable once RedundantUsingDirective
using Debug = System.Diagnostics.Debug;

/// <summary>
/// Needs access to the InputManager, specifically the on device change and the action that indicates
/// the gamepad type, as well as all the gamepad type icon variations.
/// The changing of the icons has to be done in order to avoid changing the sprite pivots and
/// messing up the rather delicate adjustments imposed on the x and y coordinates by way of trial and error in the editor.
/// </summary>
public class PopUpScript : MonoBehaviour
{
    [SerializeField] private InputActionReference[] actionReferenceArray; // Gets filled in the Inspector.
    [SerializeField] private SpriteRenderer[] inputIconArray;// Gets filled in the Inspector.
    [SerializeField] private TMP_Text[] inputTextArray; // Gets filled in the inspector.
    [SerializeField] private TMPro.TextMeshPro textToChange; // Gets filled in the Inspector.
    [SerializeField] private AnimationCurve curve; // Gets filled in the Inspector.
    // These displace the effect of teh animation curve in order to space out the animation of both icons and words.
    [SerializeField] private float waitTime = 2f; // Gets filled in the Inspector.
    [SerializeField] private float fadeSpeed = 2f; // Gets filled in the Inspector.
    [SerializeField] private string inputDescriptionText; // Gets filled in the Inspector.
    [SerializeField] private Vector2 paddingVector = new Vector2(0f, 0f); // Gets filled in the Inspector.
    [SerializeField] private Vector2 defaultIconSizeVector = new Vector2(1f, 1f); // Gets filled in the Inspector.
    [SerializeField] private bool instantEnable; // Gets filled in the Inspector

    private RebindManager rebindManager;
    // These are the members of the animation transitions.
    private float curveTime = 0.0f;
    private float dilateMultiplier;
    private float startTime;
    private float animationCurveEndTime;
    private bool isRegressing;
    private string keyboardString;
    private string gamepadString;
    private Vector2 rectVector; // Used to size the icons.
    private InputBinding.DisplayStringOptions displayStringOption;
    
    private void Awake()
    {
        displayStringOption = InputBinding.DisplayStringOptions.DontUseShortDisplayNames |
                              InputBinding.DisplayStringOptions.DontIncludeInteractions;
        rebindManager = FindObjectOfType<RebindManager>();
    }

    private void OnEnable()
    {
        isRegressing = false;
        // Getting the length of the animation from the animation curve.
        Keyframe keyframe = curve[curve.length - 1];
        animationCurveEndTime = keyframe.time;

        // If it returns true it means the curve won't be used to manage the text and icons.
        if (instantEnable == false)
        {
            // Starting at zero plays the appear animation, while instant enable jumps straight to
            // the curve end.
            curveTime = 0f; // The first pop up needs the curveTime to be 0.
        }
        else
        {
            curveTime = animationCurveEndTime;
        }
        
        // Setting the text alpha to 0 to avoid delay from rendering available information. Setting text itself.
        if (textToChange != null)
        {
            textToChange.alpha = 0.0f;
            textToChange.text = inputDescriptionText;
        }
        // Setting the initial time.
        startTime = Time.time;
        // Resetting the dilate multiplier.
        dilateMultiplier = -1f;

        // We don't need to set fade elements off because the pop up script is not a fade script.
        // Making icon clear to avoid delay from rendering the yet to be assigned input icons.
        // This gets reassigned in the next Update method after a few conditions.
        for (int i = 0; i < inputIconArray.Length; i++)
        {
            // Icons stay invisible until Update has picked the right sprite for the current
            // device.
            inputIconArray[i].color = Color.clear;
        }
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    private void Update()
    {
        if (isRegressing)
        {
            // Fading out runs the curve backwards from its end and disables the object once it
            // reaches zero.
            curveTime -= Time.deltaTime * fadeSpeed;
            if (curveTime <= 0.0f)
            {
                gameObject.SetActive(false);
            }
        }
        else if(((startTime + waitTime) <= Time.time) || waitTime == 0f) // If wait time has passed, or if there is no wait time specified, start increasing curveTime.
        {
            curveTime += Time.deltaTime*fadeSpeed;
        }
        
        // Get the dilation multiplierr from animation curve.
        dilateMultiplier = curve.Evaluate(curveTime);
        if (textToChange != null)
        {
            // The curve value acts as an alpha offset, so the curve is expected to run from -1 at
            // hidden up to 0 at fully visible.
            textToChange.alpha = 1f + dilateMultiplier; // Set the alpha.   
        }

        // The icon and text arrays must be at least as long as the action array, because they are
        // indexed in step.
        for (int i = 0; i < actionReferenceArray.Length; i++)
        {
            Color iconColor = new Color(1.0f, 1.0f, 1.0f, 1.0f + dilateMultiplier); // Create a color shift.
            
            inputIconArray[i].color = iconColor; // Set the alpha of the alpha of the parent obj.
            inputTextArray[i].alpha = 1f + dilateMultiplier; // Can be set on the text itself.
                
            // Setting the strings that are necessary in case there is not a known input. Since the variation class strings
            // have been setup, these will match the strings for the choice they will be needed for.
            keyboardString =
                actionReferenceArray[i].action.bindings[0].ToDisplayString(displayStringOption);
            gamepadString =
                actionReferenceArray[i].action.bindings[1].ToDisplayString(displayStringOption);
            

            // Keyboard is chosen when the action's active display string names the keyboard
            // device; every other device is treated as a gamepad.
            if (actionReferenceArray[i].action.GetBindingDisplayString(InputBinding.DisplayStringOptions.DontOmitDevice).Contains("Keyboard"))
            {
                KeyboardMouseLogic(i);
            }
            else
            {
                // Since return types were set for the probable inputs that coincide with the input action references
                // the inputs will always react because the inputs will trigger a device change first.

                // Gamepad sprite changes.
                if(rebindManager.CurrentGamepadType == RebindManager.GamepadType.Playstation) // Switching the icons to playstation variety.
                {
                    PlaystationLogic(i);
                }
                else if(rebindManager.CurrentGamepadType == RebindManager.GamepadType.Nintendo) // Switching the icons to nintendo variety.
                {
                    NintendoLogic(i);
                }
                else  // Switching the icons to xbox variety.
                {
                    XboxLogic(i);
                }
            }
        }
    }
    
    /// <summary>
    /// Sets the value of icons and words to okay for the keyboard.
    /// </summary>
    /// <param name="i"></param>
    private void KeyboardMouseLogic(int i)
    {
        // Checking if the Icons Dictionary contains the string.
        if (rebindManager.keyboardIconDictionary.ContainsKey(actionReferenceArray[i].action.bindings[0].ToDisplayString(displayStringOption)))
        {
            // When an icon exists for the key, the label is cleared and the default size is used.
            inputIconArray[i].sprite = rebindManager.keyboardIconDictionary[actionReferenceArray[i].action.bindings[0].ToDisplayString(displayStringOption)];

            // Disabling the text if there is an input icon.
            inputTextArray[i].text = "";

            // Set to the default icon size, because there is not text overflow.
            SetNormalIconSize(i);
        }
        else // Using the predetermined key strings.
        {
            // Adding sprite rect padding to bypass issue of words being on top of the sprite.
            // Need to do this because successs is unbounded due to pivot being in the center which kind of helps
            // Trigger an equal padding on both corner to then compensate with the position offset of the parent obj.
            // Set the keyboard sprite placeholder.
            inputIconArray[i].sprite = rebindManager.bindingSprites.emptyKeyboardIcon;
            // Enable the text instead.
            inputTextArray[i].text = keyboardString; // Set the text.

            // Adjusting the icon size to fit the words. Will clamp to the min value of the default icon size.
            AdjustIconSizeToFitText(i);
        }
    }

    /// <summary>
    /// Sets the value of icons and words to okay for the playstation style gamepads
    /// </summary>
    /// <param name="i"></param>
    private void PlaystationLogic(int i)
    {
        // Checking if the Icons Dictionary contains the string.
        if (rebindManager.psIconDictionary.ContainsKey(actionReferenceArray[i].action.bindings[1].ToDisplayString(displayStringOption)))
        {
            // Playstation icons are looked up by the gamepad binding's display string.
            inputIconArray[i].sprite = rebindManager.psIconDictionary[actionReferenceArray[i].action.bindings[1].ToDisplayString(displayStringOption)];

            // Disabling the text if there is an input icon.
            inputTextArray[i].text = "";

            // Set to the default icon size, because there is not text overflow.
            SetNormalIconSize(i);
        }
        else
        {
            // Adding sprite rect padding to bypass issue of words being on top of the sprite.
            // Need to do this because successs is unbounded due to pivot being in the center which kind of helps
            // Trigger an equal padding on both corner to then compensate with the position offset of the parent obj.
            // Set the Gamepad placeholder sprite.
            inputIconArray[i].sprite = rebindManager.bindingSprites.emptyGamepadIcon;
            // Enable the text instead.
            inputTextArray[i].text = gamepadString; // Set the text.

            // Adjusting the icon size to fit the words. Will clamp to the min value of the default icon size.
            AdjustIconSizeToFitText(i);
        }
    }
    
    /// <summary>
    /// Sets the value of icons and words to okay for the xbox style gamepads
    /// </summary>
    /// <param name="i"></param>
    private void XboxLogic(int i)
    {
        // Checking if the Icons Dictionary contains the string.
        if (rebindManager.xboxIconDictionary.ContainsKey(actionReferenceArray[i].action.bindings[1].ToDisplayString(displayStringOption))) // Get and store the control's value.
        {
            // Assign the proper image based on the input type.
            inputIconArray[i].sprite = rebindManager.xboxIconDictionary[actionReferenceArray[i].action.bindings[1].ToDisplayString(displayStringOption)];
            
            // Disabling the text if there is an input icon.
            inputTextArray[i].text = "";
         
            // Set to the default icon size, because there is not text overflow.
            SetNormalIconSize(i);
        }
        // Fall back.
        else
        {
            // Adding sprite rect padding to bypass issue of words being on top of the sprite.
            // Need to do this because successs is unbounded due to pivot being in the center
            //which kind of helps.
            // Trigger an equal padding on both corners to then compensate with the
            // position offset of the parent obj.
            // Set the Gamepad placeholder sprite.
            inputIconArray[i].sprite = rebindManager.bindingSprites.emptyGamepadIcon;
            // Enable the text instead.
            inputTextArray[i].text = gamepadString; // Set the text.
            
            // Adjusting the icon size to fit the words. Will clamp to the min value of the default icon size.
            AdjustIconSizeToFitText(i);
        }
    }
    
    /// <summary>
    /// Sets the value of icons and words to okay for the nintendo style gamepads
    /// </summary>
    /// <param name="i"></param>
    private void NintendoLogic(int i)
    {
        // Checking if the Icons Dictionary contains the string.
        if (rebindManager.nintendoIconDictionary.ContainsKey(actionReferenceArray[i].action.bindings[1].ToDisplayString(displayStringOption))) // Get and store the control's value.
        {
            // Assign the proper image based on the input type.
            inputIconArray[i].sprite = rebindManager.nintendoIconDictionary[actionReferenceArray[i].action.bindings[1].ToDisplayString(displayStringOption)];
            
            // Disabling the text if there is an input icon.
            inputTextArray[i].text = "";
            
            // Set to the default icon size, because there is not text overflow.
            SetNormalIconSize(i);
        }
        // Fall back.
        else
        {
            // Adding sprite rect padding to bypass issue of words being on top of the sprite.
            // Need to do this because successs is unbounded due to pivot being in the center
            //which kind of helps.
            // Trigger an equal padding on both corners to then compensate with the
            // position offset of the parent obj.
            // Set the Gamepad placeholder sprite.
            inputIconArray[i].sprite = rebindManager.bindingSprites.emptyGamepadIcon;
            // Enable the text instead.
            inputTextArray[i].text = gamepadString; // Set the text.
            
            // Adjusting the icon size to fit the words. Will clamp to the min value of the default icon size.
            AdjustIconSizeToFitText(i);
        }
    }

    // Adds padding to icons displaying text in the case of that being their only content.
    private void AdjustIconSizeToFitText(int index)
    {
        // The icon is sized to the rendered text plus padding, clamped so it never goes negative;
        // text 1.2 wide with padding 0.3 gives 1.5.
        rectVector.Set(Mathf.Clamp(inputTextArray[index].GetRenderedValues(true).x + paddingVector.x, 0f, float.MaxValue),
            Mathf.Clamp(inputTextArray[index].GetRenderedValues(true).y + paddingVector.y, 0f, float.MaxValue));
        // Fitting the box to the text values.
        inputIconArray[index].size = rectVector;
    }

    // Resets the icon to its default size.
    private void SetNormalIconSize(int index)
    {
        // Icon slots showing a sprite always return to the default size, undoing any earlier
        // resize made for text.
        rectVector.Set(defaultIconSizeVector.x, defaultIconSizeVector.y);
        // Applying the default size.
        inputIconArray[index].size = rectVector;
    }
    
    /// <summary>
    /// Reversing starts from the curve end, so a pop-up told to hide mid-appearance jumps to fully
    /// visible first.
    /// </summary>
    public void SetIsRegressingToTrue()
    {
        isRegressing = true;
        Keyframe keyframe = curve[curve.length - 1];
        curveTime = keyframe.time;  
    }

    /// <summary>
    /// The regress flag is cleared before activating so the pop-up plays in, because OnEnable also
    /// resets it.
    /// </summary>
    public void ActivateObj()
    {
        SetIsRegressingToFalse();
        gameObject.SetActive(true);
    }
    
    public void DeactivateObj()
    {
        SetIsRegressingToFalse();
        gameObject.SetActive(false);
    }

    public void SetIsRegressingToFalse()
    {
        isRegressing = false;
    }
}
