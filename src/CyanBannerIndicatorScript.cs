/*
 * Fades the "_Alpha" of several sprite materials in and out along one animation curve, and
 * deactivates the object when the fade-out ends. ActivateEffect turns the object on and plays the
 * curve forward from time zero. DisableEffect restarts the timer and plays the last key's value
 * minus the curve, so the alpha reaches zero at the last key's time.
 */
using UnityEngine;

public class CyanBannerIndicatorScript : MonoBehaviour
{
    [SerializeField] private AnimationCurve curve;
    [SerializeField] private SpriteRenderer[] childrenMaterial;

    private float startTime;
    private float curveDuration;
    private bool isRegressing;
    private float maxCurveValue;

    private void Awake()
    {
        for (int i = 0; i < childrenMaterial.Length; i++)
        {
            // Reading .material gives each renderer its own material instance, so these writes
            // leave the shared material asset unchanged.
            childrenMaterial[i].material.SetFloat("_Alpha", 0);
        }

        // The curve needs at least one key. Its last key gives the fade length and the peak value.
        // For example, if the curve ends at 1 after 0.5 s and has value 0.4 at 0.2 s, the fade-out
        // alpha at 0.2 s is 0.6, and the object switches off after 0.5 s.
        Keyframe lastKeyFrame = curve[curve.length - 1];
        curveDuration = lastKeyFrame.time;
        maxCurveValue = lastKeyFrame.value;
    }

    private void OnEnable()
    {
        startTime = Time.time;
    }

    private void Update()
    {
        if (!isRegressing)
        {
            float currentAlphaValue = curve.Evaluate(Time.time - startTime);
            for (int i = 0; i < childrenMaterial.Length; i++)
            {
                childrenMaterial[i].material.SetFloat("_Alpha", currentAlphaValue);
            }
        }
        else
        {
            if (gameObject.activeSelf)
            {
                float currentAlphaValue = maxCurveValue - curve.Evaluate(Time.time - startTime);
                for (int i = 0; i < childrenMaterial.Length; i++)
                {
                    childrenMaterial[i].material.SetFloat("_Alpha", currentAlphaValue);
                }

                if (Time.time - startTime > curveDuration)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    public void ActivateEffect()
    {
        // If this is called during a fade-out while the object is still active, the timer is not
        // reset. The fade-in then resumes at the curve value for the time elapsed since
        // DisableEffect.
        if (isRegressing)
        {
            isRegressing = false;
        }

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            startTime = Time.time;
        }
    }

    public void DisableEffect()
    {
        // Only the first call restarts the timer, so repeated calls do not lengthen the fade-out.
        if (!isRegressing)
        {
            isRegressing = true;
            startTime = Time.time;
        }
    }
}
