/*
 * Each time the object is enabled, fades the alpha of a set of sprite renderers along an animation
 * curve. It runs on scaled time from the first key's value to the last and then stops.
 */
using UnityEngine;

public class FadeSpriteRenderersScript : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer[] spriteRenderersToFadeInArray;
    [SerializeField]
    private AnimationCurve fadeInCurve;

    private float curveTime;       // In Seconds
    private float animationCurveEndTime;
    private bool isFading;

    private Color workColor;

    private void OnEnable()
    {
        curveTime = 0f;
        isFading = true;

        // The curve needs at least one key; the last key's time sets the fade length.
        Keyframe lastFrame = fadeInCurve[fadeInCurve.length - 1];
        animationCurveEndTime = lastFrame.time;

        for (int i = 0; i < spriteRenderersToFadeInArray.Length; i++)
        {
            spriteRenderersToFadeInArray[i].color = ReturnTargetColorWithTargetAlpha(spriteRenderersToFadeInArray[i].color, fadeInCurve[0].value);
        }
    }

    private void Update()
    {
        if (isFading)
        {
            curveTime += Time.deltaTime;

            // Snaps to the last key's value so the final alpha is exact even when a frame
            // overshoots the end time.
            if (curveTime >= animationCurveEndTime)
            {
                isFading = false;

                for (int i = 0; i < spriteRenderersToFadeInArray.Length; i++)
                {
                    spriteRenderersToFadeInArray[i].color = ReturnTargetColorWithTargetAlpha(spriteRenderersToFadeInArray[i].color, fadeInCurve[fadeInCurve.length - 1].value);
                }
            }
            else
            {
                float animationValue = fadeInCurve.Evaluate(curveTime);

                for (int i = 0; i < spriteRenderersToFadeInArray.Length; i++)
                {
                    spriteRenderersToFadeInArray[i].color = ReturnTargetColorWithTargetAlpha(spriteRenderersToFadeInArray[i].color, animationValue);
                }
            }
        }
    }

    /// <summary>
    /// Keeps targetColor's RGB and replaces its alpha; Color is a struct, so callers get a copy,
    /// not the shared workColor.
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
