/*
 * Drives the spear skill's visual effects through a static instance. OnEnable hides all five
 * effect objects. Each restart method switches its object off and uses Invoke to switch it back on
 * 0.01 seconds later. The activation effect can be faded: FadeSpearActivation detaches it and
 * starts Update's curve-driven opacity fade, and SurgeSpearActivation cancels the fade, restores
 * full opacity and re-parents the effect. The added sprite is detached and placed at the player.
 */
using UnityEngine;

public class PlayerSpearVfxScript : MonoBehaviour

{
    [SerializeField] private GameObject skillAvailableIndicatorObj;
    [SerializeField] private GameObject activationEffectObj;
    [SerializeField] private GameObject attackEffectObj;
    [SerializeField] private GameObject interruptionObj;
    [SerializeField] private GameObject addedSpriteObj;
    [SerializeField] private ParticleSystem[] skillIndicatorParticleSystemArray;
    [SerializeField] private ParticleSystem[] skillActivationParticleSystemArray;

    [SerializeField] private AnimationCurve fadeCurve;
    private float activationCurveTime;
    private float animationCurveEndTime;

    private Color workColor;
    private ParticleSystem.MainModule work;

    private bool isFadingActivation;

    public static PlayerSpearVfxScript instance;

    private void Awake()
    {
        instance = this;

        activationCurveTime = 0;

        // Reads the last key, so the curve needs at least one key or this lookup fails.
        var endTimeKey = fadeCurve[fadeCurve.length - 1];
        animationCurveEndTime = endTimeKey.time;
    }

    private void OnEnable()
    {
        skillAvailableIndicatorObj.SetActive(false);

        activationEffectObj.SetActive(false);

        attackEffectObj.SetActive(false);

        interruptionObj.SetActive(false);

        addedSpriteObj.SetActive(false);
    }

    private void Update()
    {
        if (isFadingActivation)
        {
            // Each frame, the curve value at the elapsed seconds becomes the start-colour opacity
            // of the activation particle systems. The fade stops once none of them has live
            // particles.
            activationCurveTime += Time.deltaTime;

            ParticleSystem.MainModule work;
            bool allCirclesWeakened = true;

            for (int i = 0; i < skillActivationParticleSystemArray.Length; i++)
            {
                work = skillActivationParticleSystemArray[i].main;
                work.startColor = GameMaster.ReturnColorWithTargetOpacity(work.startColor.color, fadeCurve.Evaluate(activationCurveTime));

                if (skillActivationParticleSystemArray[i].particleCount > 0)
                {
                    allCirclesWeakened = false;
                }
            }

            if (allCirclesWeakened)
            {
                isFadingActivation = false;
            }
        }        
    }

    public void ActivateSpearAddedSprite()
    {
        // Detached so it stays where the player was rather than following later movement. Only the
        // player's yaw is copied, which keeps the sprite upright.
        addedSpriteObj.transform.parent = null;

        addedSpriteObj.transform.SetPositionAndRotation(GameMaster.playerStaticRef.transform.position, Quaternion.Euler(0, GameMaster.playerStaticRef.transform.eulerAngles.y, 0));

        addedSpriteObj.SetActive(true);
    }

    public void SurgeSpearAttack()
    {
        // Off then on a moment later restarts the effect. Invoke finds the method by its name
        // string, so renaming that method breaks this call.
        attackEffectObj.SetActive(false);

        Invoke("SetAttackEffectObjActive", 0.01f);
    }

    public void SetAttackEffectObjActive()
    {
        attackEffectObj.SetActive(true);
    }

    public void SurgeSpearActivation()
    {
        // Cancels a running fade and sets opacity back to 1 before restarting, so a restart during
        // a fade does not emit half-transparent particles.
        isFadingActivation = false;

        for (int i = 0; i < skillActivationParticleSystemArray.Length; i++)
        {
            work = skillActivationParticleSystemArray[i].main;
            work.startColor = GameMaster.ReturnColorWithTargetOpacity(work.startColor.color, 1);
        }

        activationEffectObj.SetActive(false);

        // FadeSpearActivation may have detached the effect, so it is re-parented here, placed at
        // this object's origin and turned to face its yaw.
        activationEffectObj.transform.parent = transform;
        activationEffectObj.transform.localPosition = Vector3.zero;
        activationEffectObj.transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);


        Invoke("SetActivationEffectObjActive", 0.01f);
    }

    public void SetActivationEffectObjActive()
    {
        activationEffectObj.SetActive(true);
    }

    public void SurgeSpearIndicator()
    {
        for (int i = 0; i < skillIndicatorParticleSystemArray.Length; i++)
        {
            work = skillIndicatorParticleSystemArray[i].main;
            work.startColor = GameMaster.ReturnColorWithTargetOpacity(work.startColor.color, 1);
        }

        skillAvailableIndicatorObj.SetActive(false);

        Invoke("SetIndicatorEffectObjActive", 0.01f);
    }

    public void SetIndicatorEffectObjActive()
    {
        skillAvailableIndicatorObj.SetActive(true);
    }

    public void FadeSpearActivation(bool instant)
    {
        // The instant path hides the effect at once and leaves isFadingActivation unchanged.
        if(instant == true)
        {
            activationEffectObj.SetActive(false);

            return;
        }

        isFadingActivation = true;
        activationCurveTime = 0;

        // Detaching lets the fading effect stay in place while this object moves;
        // SurgeSpearActivation re-parents it.
        activationEffectObj.transform.parent = null;
    }

    public void InterruptSpear()
    {
        // Same off-then-delayed-on restart, looked up by name through Invoke.
        interruptionObj.SetActive(false);

        Invoke("SetInterruptionObjActive", 0.01f);
    }

    public void SetInterruptionObjActive()
    {
        interruptionObj.SetActive(true);
    }

    public void FadeSpearIndicator()
    {
        skillAvailableIndicatorObj.SetActive(false);
    }
}
