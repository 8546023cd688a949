/*
 * Fades text, sprites, images, a raw image and 2D lights together by evaluating one animation
 * curve at curveTime. On enable it resets to the curve's start, and after waitTime Update advances
 * curveTime to the curve's end. While regressing, it runs curveTime back to zero and then turns
 * the object off unless told not to. dontPlayCurveAutomatically suspends all of this until a call
 * such as ActivateObj or SetIsRegressingToTrue clears it, and the flag returns to its first state
 * on disable or after a fade-out. Callers also jump the fade directly, as DifficultyWarningScript
 * does with SetFadeCurveTimeToStart on each page.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public class FadeTextScript : MonoBehaviour
{
    [SerializeField]
    private bool dontPlayCurveAutomatically;
    [SerializeField]
    private float lightCurveMultiplier = 1f;
    [SerializeField]
    private float waitTime = 2f;
    [SerializeField]
    private float fadeSpeed = 2f;
    [SerializeField]
    private float fadeInSpeedMultiplier = 1f;
    [SerializeField]
    private float fadeOutSpeedMultiplier = 1f;
    [SerializeField]
    public SpriteRenderer textBoxSpriteRenderer;
    [SerializeField]
    public Image textBoxImage;
    [SerializeField]
    public RawImage textBoxRawImage;
    [SerializeField]
    public TMP_Text textToFade; // TMP Text Object
    [SerializeField]
    public TMP_Text[] textToFadeArray; // TMP Text Object
    [SerializeField]
    public SpriteRenderer[] spriteToFadeArray;
    [SerializeField]
    public Image[] imageToFadeArray;
    [SerializeField]
    private Light2D[] lightToFadeArray;
    [SerializeField]
    private AnimationCurve curve;
    [SerializeField]
    private bool instantEnable;
    [SerializeField]
    private bool fadeAfterTime; // If true, the "isRegressing" bool will automatically become true after the "delayToFade" time
    [SerializeField]
    private float delayToFade;
    [SerializeField]
    private bool unscaledTime;
    [SerializeField]
    private bool dontDeactivateAfterRegressing;

    private float animationCurveEndTime;     // In Seconds
    private float curveTime;       // In Seconds
    /// <summary>
    /// Current curve value, used as alpha and as the base for light intensity.
    /// </summary>
    private float dilateMultiplier;

    private float startTime;
    private bool isRegressing;

    private Color workColor;

    /// <summary>
    /// Value to restore dontPlayCurveAutomatically to after a fade-out or on disable, since
    /// SetIsRegressingToTrue and ActivateObj clear the live flag.
    /// </summary>
    private bool firstDontPlayState;

    private void Awake()
    {
        firstDontPlayState = dontPlayCurveAutomatically;
    }

    private void OnEnable()
    {
        // The curve needs at least one key; the fade-in length is the last key's time.
        Keyframe lastFrame = curve[curve.length - 1];
        animationCurveEndTime = lastFrame.time;

        // In manual mode nothing is reset here, so every target keeps whatever values were last
        // applied.
        if (!dontPlayCurveAutomatically)
        {
            isRegressing = false;

            if (lightToFadeArray != null)
            {
                for (int i = 0; i < lightToFadeArray.Length; i++)
                {
                    lightToFadeArray[i].intensity = curve.Evaluate(0f);
                }
            }

            if (textToFade != null)
            {
                textToFade.alpha = curve.Evaluate(0f);
            }

            if (textToFadeArray != null)
            {
                for (int i = 0; i < textToFadeArray.Length; i++)
                {
                    textToFadeArray[i].alpha = curve.Evaluate(0f);
                }
            }

            if (spriteToFadeArray != null)
            {
                for (int i = 0; i < spriteToFadeArray.Length; i++)
                {
                    spriteToFadeArray[i].color = ReturnTargetColorWithTargetAlpha(spriteToFadeArray[i].color, curve.Evaluate(0f));
                }
            }

            if (imageToFadeArray != null)
            {
                for (int i = 0; i < imageToFadeArray.Length; i++)
                {
                    imageToFadeArray[i].color = ReturnTargetColorWithTargetAlpha(imageToFadeArray[i].color, curve.Evaluate(0f));
                }
            }

            if (textBoxSpriteRenderer != null)
            {
                textBoxSpriteRenderer.color = ReturnTargetColorWithTargetAlpha(textBoxSpriteRenderer.color, curve.Evaluate(0f));
            }

            if (textBoxImage != null)
            {
                textBoxImage.color = ReturnTargetColorWithTargetAlpha(textBoxImage.color, curve.Evaluate(0f));
            }

            if (textBoxRawImage != null)
            {
                textBoxRawImage.color = ReturnTargetColorWithTargetAlpha(textBoxRawImage.color, curve.Evaluate(0f));
            }

            if (unscaledTime)
            {
                startTime = Time.realtimeSinceStartup;
            }
            else
            {
                startTime = Time.time;
            }

            dilateMultiplier = 0f;

            // instantEnable jumps straight to the fully faded-in value.
            if (!instantEnable)
            {
                curveTime = 0f;
            }
            else
            {
                SetFadeCurveTimeToEnd();
            }
        }
    }

    private void Update()
    {
        // This delay uses the same clock as startTime, following unscaledTime.
        if (fadeAfterTime && !isRegressing)
        {
            // With delayToFade 3, the fade-out begins 3 s after enable or ResetWaitTime; the check
            // runs even in manual mode, and SetIsRegressingToTrue clears that mode.
            if ((unscaledTime ? Time.realtimeSinceStartup : Time.time) >= startTime + delayToFade)
            {
                SetIsRegressingToTrue();
            }
        }

        if (!dontPlayCurveAutomatically)
        {
            if (isRegressing)
            {
                if (unscaledTime)
                {
                    // Example: fadeSpeed 2 with a curve ending at 1 s gives a 0.5 s fade; the in
                    // and out multipliers scale each direction separately.
                    curveTime -= Time.unscaledDeltaTime * fadeSpeed * fadeOutSpeedMultiplier;
                }
                else
                {
                    curveTime -= Time.deltaTime * fadeSpeed * fadeOutSpeedMultiplier;
                }

                // Reaching zero ends the fade-out: manual mode is restored and the object is
                // disabled unless dontDeactivateAfterRegressing is set.
                if (curveTime <= 0f)
                {
                    dontPlayCurveAutomatically = firstDontPlayState;

                    if (!dontDeactivateAfterRegressing)
                    {
                        this.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // A waitTime of 0 starts the fade-in at once, whichever clock is used.
                if ((!unscaledTime && startTime + waitTime <= Time.time)
                    || ((unscaledTime && startTime + waitTime <= Time.realtimeSinceStartup) || waitTime == 0f))
                {
                    if (unscaledTime)
                    {
                        curveTime += Time.unscaledDeltaTime * fadeSpeed * fadeInSpeedMultiplier;
                    }
                    else
                    {
                        curveTime += Time.deltaTime * fadeSpeed * fadeInSpeedMultiplier;
                    }

                    // The clamp holds the value at the curve's end once fully faded in.
                    curveTime = Mathf.Clamp(curveTime, 0f, animationCurveEndTime);
                }
            }

            UpdateValues();
        }
    }

    private void UpdateValues()
    {
        // Pretty much sets what the fade will look like based on the curve and the curveTime variable after updating it.
        dilateMultiplier = curve.Evaluate(curveTime);

        if (textToFade != null)
        {
            textToFade.alpha = dilateMultiplier;
        }

        if (textToFadeArray != null)
        {
            for (int i = 0; i < textToFadeArray.Length; i++)
            {
                textToFadeArray[i].alpha = dilateMultiplier;
            }
        }

        if (lightToFadeArray != null)
        {
            for (int i = 0; i < lightToFadeArray.Length; i++)
            {
                // Lights get the curve value times lightCurveMultiplier, so a curve peaking at 1
                // with multiplier 2 gives intensity 2.
                lightToFadeArray[i].intensity = dilateMultiplier * lightCurveMultiplier;
            }
        }

        if (spriteToFadeArray != null)
        {
            for (int i = 0; i < spriteToFadeArray.Length; i++)
            {
                spriteToFadeArray[i].color = ReturnTargetColorWithTargetAlpha(spriteToFadeArray[i].color, dilateMultiplier);
            }
        }

        if (imageToFadeArray != null)
        {
            for (int i = 0; i < imageToFadeArray.Length; i++)
            {
                imageToFadeArray[i].color = ReturnTargetColorWithTargetAlpha(imageToFadeArray[i].color, dilateMultiplier);
            }
        }

        if (textBoxSpriteRenderer != null)
        {
            textBoxSpriteRenderer.color = ReturnTargetColorWithTargetAlpha(textBoxSpriteRenderer.color, dilateMultiplier);
        }

        if (textBoxImage != null)
        {
            textBoxImage.color = ReturnTargetColorWithTargetAlpha(textBoxImage.color, dilateMultiplier);
        }

        if (textBoxRawImage != null)
        {
            textBoxRawImage.color = ReturnTargetColorWithTargetAlpha(textBoxRawImage.color, dilateMultiplier);
        }
    }

    /// <summary>
    /// Jumps to fully faded in, cancels any fade-out and applies the values at once rather than
    /// waiting for Update.
    /// </summary>
    public void SetFadeCurveTimeToEnd()
    {
        SetIsRegressingToFalse();

        curveTime = animationCurveEndTime;

        UpdateValues();
    }

    /// <summary>
    /// Jumps to the curve start and cancels fade-out; in automatic mode the fade-in then replays,
    /// gated by waitTime from the existing startTime.
    /// </summary>
    public void SetFadeCurveTimeToStart()
    {
        SetIsRegressingToFalse();

        curveTime = 0f;

        UpdateValues();
    }

    /// <summary>
    /// Also clears manual mode, so the fade-out runs even on an object that was never playing
    /// automatically.
    /// </summary>
    public void SetIsRegressingToTrue()
    {
        dontPlayCurveAutomatically = false;
        isRegressing = true;
    }

    /// <summary>
    /// resetCurveTime starts the fade-out from the curve end, giving a full-length fade even if the
    /// fade-in had not finished.
    /// </summary>
    public void SetIsRegressingToTrue(bool deactivateAfterRegressing, bool resetCurveTime)
    {
        // Resets curve time to where it starts regressing
        if (resetCurveTime)
        {
            curveTime = animationCurveEndTime;
        }

        SetIsRegressingToTrue(deactivateAfterRegressing);
    }

    /// <summary>
    /// The inverted flag stays set for later fade-outs of this component.
    /// </summary>
    public void SetIsRegressingToTrue(bool deactivateAfterRegressing)
    {
        SetIsRegressingToTrue();

        dontDeactivateAfterRegressing = !deactivateAfterRegressing;
    }

    /// <summary>
    /// Also changes the state that is restored after a fade-out and on disable.
    /// </summary>
    public void SetDontPlayAutomatically(bool boolean)
    {
        dontPlayCurveAutomatically = boolean;
        firstDontPlayState = boolean;
    }

    /// <summary>
    /// Clearing manual mode before SetActive lets OnEnable run the reset and fade-in; OnEnable only
    /// runs if the object was inactive.
    /// </summary>
    public void ActivateObj()
    {
        dontPlayCurveAutomatically = false;
        SetIsRegressingToFalse();
        this.gameObject.SetActive(true);
    }

    public void SetInstantEnableTo(bool boolean)
    {
        instantEnable = boolean;
    }

    /// <summary>
    /// Activates the object and enables the fade to start at the maximum value without any transition.
    /// </summary>
    public void ActivateObjInstantly()
    {
        // instantEnable stays true for later enables until SetInstantEnableTo(false) is called.
        dontPlayCurveAutomatically = false;
        SetInstantEnableTo(true);
        SetIsRegressingToFalse();
        this.gameObject.SetActive(true);
    }

    public void DeactivateObj()
    {
        SetIsRegressingToFalse();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Restarts both the waitTime and delayToFade timers and cancels fade-out, without moving
    /// curveTime.
    /// </summary>
    public void ResetWaitTime()
    {
        // Uses the same clock as OnEnable, following unscaledTime.
        startTime = unscaledTime ? Time.realtimeSinceStartup : Time.time;
        isRegressing = false;
    }

    public void SetIsRegressingToFalse()
    {
        isRegressing = false;
    }

    public bool CheckIfIsRegressing()
    {
        return isRegressing;
    }

    private void OnDisable()
    {
        // Restores the first manual-mode state so the next enable behaves like the first one.
        dontPlayCurveAutomatically = firstDontPlayState;
    }

    /// <summary>
    /// Returns a copy of targetColor with its alpha replaced by targetAlpha.
    /// </summary>
    public Color ReturnTargetColorWithTargetAlpha(Color targetColor, float targetAlpha)
    {
        workColor.g = targetColor.g;
        workColor.b = targetColor.b;
        workColor.r = targetColor.r;

        workColor.a = targetAlpha;

        return workColor;
    }
}
