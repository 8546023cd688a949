/*
 * Fades the arena spark particles in and out by moving their start-color alpha along an animation
 * curve, depending on whether the purple mechanisms' speed multiplier has reached a threshold.
 * Update runs a two-flag state machine that steps forward along the curve while surging and
 * backward while fading. Each step writes the new alpha to every particle system.
 */
using UnityEngine;



public class BossPurpleArenaSparksScript : MonoBehaviour
{
    public static bool sparksShouldBeActive;

    [SerializeField] private ParticleSystem[] particleSystems;
    [SerializeField] private float multiplierThresholdForSparks;
    [SerializeField] private AnimationCurve animationCurve;

    private ParticleSystem.MainModule workModule;
    private Color workColor;
    private bool isFading;
    private bool isSurging;
    private float currentAlpha;
    private float curveTime;
    private float maxCurveValue;
    private float minCurveValue;
    private float maxCurveTime;



    private void Awake()
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            workModule = particleSystems[i].main;
            workModule.startColor = ReturnColorWithTargetOpacity(workModule.startColor.color, 0);
        }

        curveTime = 0f;
        isFading = false;
        isSurging = false;
        // The end keys bound the fade. For example, keys (0, 0) and (0.5, 1) give a floor of 0, a
        // ceiling of 1 and a 0.5-second surge. The curve needs at least one key, because the last
        // key is read at index length - 1.
        maxCurveValue = animationCurve[animationCurve.length - 1].value;
        minCurveValue = animationCurve[0].value;
        maxCurveTime = animationCurve[animationCurve.length - 1].time;
    }

    private void Update()
    {
        sparksShouldBeActive = PurpleMechanismsMovementScript.currentMovementSpeedMultiplier >= multiplierThresholdForSparks;

        // A surge or fade starts only when that mode is not already running and the alpha still
        // has room to move. A reversal partway through therefore continues from the current
        // curveTime instead of restarting the curve.
        if (sparksShouldBeActive && !isSurging && currentAlpha < maxCurveValue)
        {
            isSurging = true;
            isFading = false;
        }
        else if (!sparksShouldBeActive && !isFading && currentAlpha > minCurveValue)
        {
            isFading = true;
            isSurging = false;
        }

        if (isSurging)
        {
            curveTime += Time.deltaTime;

            currentAlpha = animationCurve.Evaluate(curveTime);

            if (currentAlpha >= maxCurveValue)
            {
                isSurging = false;
                curveTime = maxCurveTime;
            }

            for (int i = 0; i < particleSystems.Length; i++)
            {
                workModule = particleSystems[i].main;
                // MainModule is a struct view onto the particle system, so assigning through this
                // copy updates the system. Start color only affects particles emitted after the
                // change.
                workModule.startColor = ReturnColorWithTargetOpacity(workModule.startColor.color, currentAlpha);
            }
        }
        else if (isFading)
        {
            curveTime -= Time.deltaTime;

            currentAlpha = animationCurve.Evaluate(curveTime);

            if (currentAlpha <= minCurveValue)
            {
                isFading = false;
                curveTime = 0f;
            }

            for (int i = 0; i < particleSystems.Length; i++)
            {
                workModule = particleSystems[i].main;
                workModule.startColor = ReturnColorWithTargetOpacity(workModule.startColor.color, currentAlpha);
            }
        }
    }



    /// <summary>
    /// Copies the RGB channels of the given color and replaces its alpha, reusing one Color field
    /// as scratch space.
    /// </summary>
    private Color ReturnColorWithTargetOpacity(Color color, float opacity)
    {
        workColor.a = opacity; workColor.b = color.b; workColor.g = color.g; workColor.r = color.r;

        return workColor;
    }
}
