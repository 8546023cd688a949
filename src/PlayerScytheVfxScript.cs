/*
 * Drives the scythe skill's visual effects through a static instance. The restart methods switch
 * an effect object off and schedule it back on 0.01 seconds later with Invoke. While isFading is
 * set, Update lowers the start-colour opacity of the indicator particle systems along fadeCurve.
 * SurgeScytheIndicator restores full opacity and cancels any fade, and FadeScytheIndicator stops
 * every indicator particle system.
 */
using UnityEngine;

public class PlayerScytheVfxScript : MonoBehaviour
{
    [SerializeField] private GameObject skillAvailableIndicatorObj;
    [SerializeField] private GameObject activationEffectObj;

    [SerializeField] private ParticleSystem[] skillIndicatorParticleSystemArray;

    /// <summary>
    /// Evaluated with the seconds since the fade began; the result becomes the opacity given to
    /// newly emitted particles.
    /// </summary>
    [SerializeField] private AnimationCurve fadeCurve;
    private float curveTime;
    private float animationCurveEndTime;

    private Color workColor;
    private ParticleSystem.MainModule work;

    private bool isFading;

    public static PlayerScytheVfxScript instance;
    
    private void Awake()
    {
        // Each Awake overwrites the static reference, so with several of these components the last
        // one awakened is the one reached through instance.
        instance = this;

        curveTime = 0;
        isFading = false;

        // Reads the last key, so the curve needs at least one key or this lookup fails.
        var endTimeKey = fadeCurve[fadeCurve.length - 1];
        animationCurveEndTime = endTimeKey.time;
    }

    private void OnEnable()
    {
        skillAvailableIndicatorObj.SetActive(false);

        activationEffectObj.SetActive(false);
    }

    private void Update()
    {
        if (isFading)
        {
            curveTime += Time.deltaTime;

            // This local hides the field of the same name, and only the local is used in this
            // loop.
            ParticleSystem.MainModule work;
            bool allCirclesWeakened = true;

            for (int i = 0; i < skillIndicatorParticleSystemArray.Length; i++)
            {
                work = skillIndicatorParticleSystemArray[i].main;
                work.startColor = GameMaster.ReturnColorWithTargetOpacity(work.startColor.color, fadeCurve.Evaluate(curveTime));

                // The fade ends once no system has live particles, even if the curve has not
                // reached its last key.
                if(skillIndicatorParticleSystemArray[i].particleCount > 0)
                {
                    allCirclesWeakened = false;
                }
            }

            if (allCirclesWeakened)
            {
                isFading = false;
            }
        }
    }

    public void SurgeScytheActivation()
    {
        activationEffectObj.SetActive(false);

        // Switching off and re-enabling a moment later restarts the effect even when it is already
        // showing. Invoke finds the method by its name string, so renaming that method breaks this
        // call.
        Invoke("SetActivationEffectObjActive", 0.01f);
    }

    public void SetActivationEffectObjActive()
    {
        activationEffectObj.SetActive(true);
    }

    public void SurgeScytheIndicator()
    {
        for (int i = 0; i < skillIndicatorParticleSystemArray.Length; i++)
        {
            work = skillIndicatorParticleSystemArray[i].main;
            work.startColor = GameMaster.ReturnColorWithTargetOpacity(work.startColor.color, 1);
        }

        isFading = false;

        skillAvailableIndicatorObj.SetActive(false);

        Invoke("SetIndicatorEffectObjActive", 0.01f);
    }

    public void SetIndicatorEffectObjActive()
    {
        skillAvailableIndicatorObj.SetActive(true);
    }

    public void FadeScytheActivation()
    {
        activationEffectObj.SetActive(false);
    }

    public void FadeScytheIndicator(bool instant)
    {
        for(int i = 0; i < skillIndicatorParticleSystemArray.Length; i++)
        {
            skillIndicatorParticleSystemArray[i].Stop();
        }
    }
}
