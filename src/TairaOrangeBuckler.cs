/*
 * Runs a rotating orange shield that attaches itself to the nearest of the boss's hands and takes
 * hits in that hand's place while it is shown. Start links the shield and hand and then shows the
 * shield. ShowBuckler and HideBuckler flip CanTakeHit between the shield and the hand, so only one
 * of them can be hit at a time. Update plays the rotation speed curve backwards from its last key
 * to time 0, and FixedUpdate turns the arc by that speed.
 */
using Rewired;
using UnityEngine;

public class TairaOrangeBuckler : MonoBehaviour, IDamageable
{
    [SerializeField] private SpriteRenderer rotatingArc;
    [SerializeField] private CircleCollider2D thisCollider;
    [SerializeField] private HitEffectsScript hitEffectsScript;
    [SerializeField] private SpriteMask spriteMask;
    [SerializeField] private ParticleSystem[] particles;

    private TairaBossScript tairaBoss;
    private float currentRotatingSpeed;
    private float rotationCurveCounter;
    private TairaHandScript tairaHand;

    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    private void Awake()
    {
        // Awake runs before OnEnable, so tairaBoss is already set when OnEnable calls
        // ResetRotationCurve.
        tairaBoss = FindObjectOfType<TairaBossScript>();
    }

    private void OnEnable()
    {
        ResetRotationCurve();
    }

    private void Start()
    {
        TairaHandScript closestHand = null;
        // Keeps whichever hand is closest to the shield. handArray needs at least one entry, or
        // tairaHand stays null and the next assignment throws.
        for (int i = 0; i < tairaBoss.handArray.Length; ++i)
        {
            if (closestHand == null || Vector2.Distance(transform.position, tairaBoss.handArray[i].transform.position) < Vector2.Distance(transform.position, closestHand.transform.position))
            {
                closestHand = tairaBoss.handArray[i];
            }
        }
        tairaHand = closestHand;
        tairaHand.OrangeBuckler = this;

        if (tairaHand.rightHand)
        {
            // Both mask bounds move up together, so the range the mask covers keeps its width.
            spriteMask.frontSortingOrder += 2;
            spriteMask.backSortingOrder += 2;
        }

        foreach (var particle in particles)
        {
            // Draws the particles one order below the mask's front bound, so they fall inside the
            // range the mask affects.
            particle.GetComponent<ParticleSystemRenderer>().sortingOrder = spriteMask.frontSortingOrder - 1;
        }

        ShowBuckler();
    }

    private void Update()
    {
        if (rotationCurveCounter > 0)
        {
            // The counter counts down and never goes below 0. For example, with a last key at 1.5,
            // after 0.5 s the speed is curve(1.0). Once the counter reaches 0, this block stops
            // running and the speed stays at curve(0).
            rotationCurveCounter = Mathf.Clamp(rotationCurveCounter - Time.deltaTime, 0, float.MaxValue);
            currentRotatingSpeed = tairaBoss.tairaData.orangeBucklerRotationCurve.Evaluate(rotationCurveCounter);
        }
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the turn per step is speed
        // times that step.
        rotatingArc.transform.Rotate(0f, 0f, currentRotatingSpeed * Time.deltaTime);
    }

    public void ShowBuckler()
    {
        CanTakeHit = true;
        tairaHand.CanTakeHit = false;
        ResetRotationCurve();
        // Keeps X and Y and picks a whole-degree Z from 0 to 359, because the integer Random.Range
        // excludes its upper bound.
        rotatingArc.transform.rotation = Quaternion.Euler(rotatingArc.transform.rotation.eulerAngles.x, rotatingArc.transform.rotation.eulerAngles.y, Random.Range(0, 360));
        rotatingArc.GetComponent<FadeTextScript>().ActivateObj();

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_orange_shieldIn, transform.position);
    }

    public void HideBuckler()
    {
        for (int i = 0; i < particles.Length; ++i)
        {
            particles[i].Stop();
        }
        CanTakeHit = false;
        tairaHand.CanTakeHit = true;
        ResetRotationCurve();
        rotatingArc.GetComponent<FadeTextScript>().SetIsRegressingToTrue();

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_orange_shieldOut, transform.position);
    }

    private void ResetRotationCurve()
    {
        // Starts the counter at the curve's last key time, so the speed curve is read from its end
        // back to 0.
        rotationCurveCounter = tairaBoss.tairaData.orangeBucklerRotationCurve.keys[tairaBoss.tairaData.orangeBucklerRotationCurve.keys.Length - 1].time;
        currentRotatingSpeed = tairaBoss.tairaData.orangeBucklerRotationCurve.Evaluate(rotationCurveCounter);
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (CanTakeHit)
        {
            // This runs for every hit that lands while the shield can be hit, Retaliate hits
            // included.
            Vector2 spawnPos = hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, thisCollider, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget, true);

            if (hitEffect != HitEffectsScript.HitEffect.Retaliate_1 && hitEffect != HitEffectsScript.HitEffect.Retaliate_2 && hitEffect != HitEffectsScript.HitEffect.Retaliate_3)
            {
                // Retaliate hits get no pooled slash and no shield-hit sound. Every other hit
                // spawns a slash parented to the shield and sorted just under the mask's front
                // bound.
                GameObject orangeSlash = tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.orangeBucklerHit, spawnPos, Quaternion.Euler(Vector3.zero), transform);
                foreach (var particle in orangeSlash.GetComponentsInChildren<ParticleSystemRenderer>())
                {
                    particle.sortingOrder = spriteMask.frontSortingOrder - 1;
                }

                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_orange_shieldHit, spawnPos);
            }

            // Only set to true here, never reset in this class.
            HasTakenHit = true;
        }
    }
}
