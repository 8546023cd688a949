/*
 * Turns a damageable object into a one-shot breakable prop. The first hit swaps the intact sprite
 * for the broken one, hides listed objects, turns on particle objects aimed using the attacker's
 * position, plays sounds and disables the collider. Awake records each light's intensity and each
 * fade sprite's alpha. OnEnable restores those values and the intact state, so a re-enabled object
 * can break again. TakeHit starts a fade that Update drives by evaluating the light and sprite
 * curves against the time since the break. HasTakenHit gates TakeHit, so hits after the first do
 * nothing until the next enable.
 */
using FMODUnity;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(HitEffectsScript))]
public class BreakableObjectScript : MonoBehaviour, IDamageable
{
    [SerializeField] private SpriteRenderer activeSprite;
    [SerializeField] private GameObject[] objectsToDeactivateWhenBroken;
    [SerializeField] private SpriteRenderer brokenSprite;
    [SerializeField] private GameObject[] omnidirectionalDirectedParticles;
    [SerializeField] private GameObject[] directedParticles;
    [SerializeField] private GameObject[] notDirectedParticles;
    [SerializeField] private EventReference destroySound;
    [SerializeField] private bool playHitSound;

    /// <summary>
    /// Each light's intensity is recomputed from its recorded start value, using lightFadeCurve's
    /// output as the Lerp factor toward zero; Mathf.Lerp clamps that factor to 0..1.
    /// </summary>
    [SerializeField] private UnityEngine.Rendering.Universal.Light2D[] lightToFadeWhenBroken;
    [SerializeField] private AnimationCurve lightFadeCurve;
    /// <summary>
    /// Each sprite's alpha is set directly to spriteFadeCurve's value, so this curve gives absolute
    /// alpha rather than a fraction of the recorded start alpha.
    /// </summary>
    [SerializeField] private SpriteRenderer[] spritesToFadeWhenBroken;
    [SerializeField] private AnimationCurve spriteFadeCurve;

    /// <summary>
    /// Matches lightToFadeWhenBroken by index and is filled once in Awake, so OnEnable can put
    /// every light back to its original intensity.
    /// </summary>
    private List<float> lightStartIntensity = new List<float>();
    private List<float> spritesToFadeStartAlpha = new List<float>();
    /// <summary>
    /// Seconds since the break: TakeHit resets it to 0 and Update advances it while lightIsFading
    /// is set.
    /// </summary>
    private float curveTime;
    /// <summary>
    /// Set by TakeHit and cleared only by OnEnable, so Update keeps evaluating both curves every
    /// frame after a break, including after the last key.
    /// </summary>
    private bool lightIsFading;

    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    private HitEffectsScript hitEffectsScript;
    private Collider2D thisCollider;

    private float lightFadeCurveDuration;
    private float spriteFadeCurveDuration;
    private Color workColor;

    private void Awake()
    {
        thisCollider = GetComponent<Collider2D>();
        hitEffectsScript = GetComponent<HitEffectsScript>();

        // Start values are captured here, before any fade, because OnEnable runs after Awake and
        // must restore originals rather than faded values.
        for (int i = 0; i < lightToFadeWhenBroken.Length; i++)
        {
            lightStartIntensity.Add(lightToFadeWhenBroken[i].intensity);
        }

        if (lightFadeCurve != null && lightFadeCurve.length > 0)
        {
            lightFadeCurveDuration = lightFadeCurve[lightFadeCurve.length - 1].time;
        }

        for (int i = 0; i < spritesToFadeWhenBroken.Length; i++)
        {
            spritesToFadeStartAlpha.Add(spritesToFadeWhenBroken[i].color.a);
        }

        if (spriteFadeCurve != null && spriteFadeCurve.length > 0)
        {
            spriteFadeCurveDuration = spriteFadeCurve[spriteFadeCurve.length - 1].time;
        }
    }

    /// <summary>
    /// Undoes everything TakeHit changes, so an object that is deactivated and reactivated can be
    /// broken again.
    /// </summary>
    private void OnEnable()
    {
        for (int i = 0; i < omnidirectionalDirectedParticles.Length; i++)
        {
            omnidirectionalDirectedParticles[i].SetActive(false);
        }

        for (int i = 0; i < directedParticles.Length; i++)
        {
            directedParticles[i].SetActive(false);
        }

        for (int i = 0; i < notDirectedParticles.Length; i++)
        {
            notDirectedParticles[i].SetActive(false);
        }

        for (int i = 0; i < objectsToDeactivateWhenBroken.Length; i++)
        {
            objectsToDeactivateWhenBroken[i].SetActive(true);
        }

        if (brokenSprite != null)
        {
            brokenSprite.enabled = false;
        }

        if (activeSprite != null)
        {
            activeSprite.enabled = true;
        }

        for (int i = 0; i < lightToFadeWhenBroken.Length; i++)
        {
            lightToFadeWhenBroken[i].intensity = lightStartIntensity[i];
        }

        for (int i = 0; i < spritesToFadeWhenBroken.Length; i++)
        {
            // Only alpha is restored; the sprite keeps its current RGB.
            spritesToFadeWhenBroken[i].color = ReturnColorWithTargetOpacity(spritesToFadeWhenBroken[i].color, spritesToFadeStartAlpha[i]);
        }

        // Clearing this re-arms TakeHit.
        HasTakenHit = false;
        thisCollider.enabled = true;

        lightIsFading = false;
    }

    private void Update()
    {
        if (lightIsFading)
        {
            // Example: if lightFadeCurve evaluates to 0.25 here, a light whose start intensity was
            // 2 gets Lerp(0, 2, 0.25) = 0.5.
            curveTime += Time.deltaTime;

            for (int i = 0; i < lightToFadeWhenBroken.Length; i++)
            {
                lightToFadeWhenBroken[i].intensity = Mathf.Lerp(0, lightStartIntensity[i], lightFadeCurve.Evaluate(curveTime));
            }

            for (int i = 0; i < spritesToFadeWhenBroken.Length; i++)
            {
                // Example: a curve value of 0.4 gives alpha 0.4, whatever the recorded start alpha
                // was.
                spritesToFadeWhenBroken[i].color = ReturnColorWithTargetOpacity(spritesToFadeWhenBroken[i].color, spriteFadeCurve.Evaluate(curveTime));
            }
        }
    }

    /// <summary>
    /// amount and direction are not read; the attacker's collider supplies the direction used to
    /// aim the particles.
    /// </summary>
    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (!HasTakenHit)
        {
            HasTakenHit = true;

            // With playHitSound off, the call still goes through but passes HitEffect.None instead
            // of the incoming effect.
            if (playHitSound)
            {
                hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, thisCollider, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);
            }
            else
            {
                hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(HitEffectsScript.HitEffect.None, thisCollider, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);
            }

            if (!destroySound.IsNull)
            {
                AudioSingletonScript.Instance.PlayOneShot(destroySound, transform.position);
            }

            // The angle points from the attacker's center to the attacker's surface point nearest
            // this object's center. Example: attacker center (0,0), closest point (1,1) gives
            // atan2(1,1) = 45 degrees.
            var closestPoint = attackerCollider.ClosestPoint(thisCollider.bounds.center);
            var angle = Mathf.Rad2Deg *  Mathf.Atan2(closestPoint.y - attackerCollider.bounds.center.y, closestPoint.x - attackerCollider.bounds.center.x);

            // When the attacker's nearest point lies right of this object's center, directed
            // particles get a 180-degree Y rotation; otherwise Y is 0.
            var yAngle = 0f;
            if (closestPoint.x > thisCollider.bounds.center.x)
            {
                yAngle = 180;
            }

            for (int i = 0; i < omnidirectionalDirectedParticles.Length; i++)
            {
                // Only the rotation changes: the Z angle is replaced and the position is kept.
                omnidirectionalDirectedParticles[i].transform.SetPositionAndRotation(omnidirectionalDirectedParticles[i].transform.position, Quaternion.Euler(0, 0, angle));
                omnidirectionalDirectedParticles[i].SetActive(true);
            }

            for (int i = 0; i < directedParticles.Length; i++)
            {
                // The existing X and Z angles are kept; only Y is overwritten with the mirror
                // value.
                directedParticles[i].transform.SetPositionAndRotation(directedParticles[i].transform.position, Quaternion.Euler(directedParticles[i].transform.rotation.eulerAngles.x, yAngle, directedParticles[i].transform.rotation.eulerAngles.z));
                directedParticles[i].SetActive(true);
            }

            for (int i = 0; i < notDirectedParticles.Length; i++)
            {
                notDirectedParticles[i].SetActive(true);
            }

            for (int i = 0; i < objectsToDeactivateWhenBroken.Length; i++)
            {
                objectsToDeactivateWhenBroken[i].SetActive(false);
            }

            if (brokenSprite != null)
            {
                brokenSprite.enabled = true;
            }

            lightIsFading = true;
            // Restarting at 0 makes Update evaluate both curves from their first key.
            curveTime = 0;

            if (activeSprite != null)
            {
                activeSprite.enabled = false;
            }
            // The collider stays off until OnEnable turns it back on.
            thisCollider.enabled = false;
        }
    }

    /// <summary>
    /// Copies RGB from color and replaces alpha through the shared workColor field. Color is a
    /// struct, so each caller gets its own copy.
    /// </summary>
    private Color ReturnColorWithTargetOpacity(Color color, float opacity)
    {
        workColor.a = opacity;
        workColor.b = color.b;
        workColor.g = color.g;
        workColor.r = color.r;

        return workColor;
    }
}
