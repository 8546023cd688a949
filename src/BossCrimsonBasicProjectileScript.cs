/*
 * Runs one pooled boss projectile whose attack type is read from a static field each time it is
 * enabled. OnEnable copies staticProjectileModifier into a local value and chooses damage, motion
 * curve, particles and sounds for that type. FixedUpdate then turns the curve into velocity until
 * the projectile explodes. OnTriggerStay2D deals damage and calls Explode on a ground contact or
 * on a landed fountain hit. Animation events then drive the rest of the life cycle and end with
 * ReturnToPool. A spawner must set the static fields before enabling an instance, because they are
 * read only at enable time.
 */
using EnemyEvents;
using FMOD_Audio;
using FMODUnity;
using System.Collections.Generic;
using UnityEngine;

public class BossCrimsonBasicProjectileScript : MonoBehaviour
{
    #region VARIABLES
    /// <summary>
    /// Code compares these by ordinal, so their order matters. Values up to fireFromAbove move
    /// along a curve on local right. Values from hellsFountain up stop dead in Explode, while lower
    /// values slow down and fade. Values from explosiveWings up start already exploding and do not
    /// move. The three vengefulFlame values, 0 to 2, also index the speed multiplier array.
    /// </summary>
    public enum JadeProjectileState
    {
        vengefulFlame0,
        vengefulFlame1,
        vengefulFlame2,
        fireFromAbove,
        hellsFountain,
        comet,
        searingSpear,
        explosiveWings,
        hallucinate,
        firePillars,
        scrollingPillars,
        teleportExplosion,
    }

    /// <summary>
    /// Compared against gameObject.layer: targets that can be damaged must be on layer 10, and only
    /// contact with layer 8 makes a travelling projectile explode.
    /// </summary>
    private const int enemyLayer = 10;
    private const int groundLayer = 8;

    /// <summary>
    /// Particle systems whose start alpha Update drives along particlesFadeCurve. Explode fills
    /// this list and Update empties it once the curve has run out.
    /// </summary>
    private List<ParticleSystem> fadingParticles = new List<ParticleSystem>();

    /// <summary>
    /// These statics are shared by every instance and are read in OnEnable or
    /// StartHellsFountainMovement, so each spawn uses whatever values were set just before it was
    /// enabled.
    /// </summary>
    public static bool staticFourthPhaseModifier = false; 
    public static JadeProjectileState staticProjectileModifier;
    private JadeProjectileState localProjectileModifier;
    public static int hellsFountainCurveModifier;
    /// <summary>
    /// Incremented each time a comet is enabled; nothing in this class resets it.
    /// </summary>
    public static int cometCurrentNumber = 0;

    [SerializeField] private GameObject fireFromAboveParticlesParentObj;
    [SerializeField] private GameObject vengefulFlameParticlesParentObj;
    [SerializeField] private Collider2D hitbox;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private SpriteRenderer addedSpriteRenderer;
    private BossCrimson bossCrimson;
    [SerializeField] Rigidbody2D rb;
    [SerializeField] Animator anim;
    /// <summary>
    /// Holds the fire pillars that are currently enabled: each is added in OnEnable and removed in
    /// OnDisable.
    /// </summary>
    public static List<BossCrimsonBasicProjectileScript> currentActiveFirePillars = new List<BossCrimsonBasicProjectileScript>();
    private AnimationCurve currentAnimationCurve;
    private int projectileDirection;

    private bool isExploding = false;
    private bool alreadyHit;
    private float curveTime = 0;
    private bool shouldSpawnBoss;
    private Vector2 workVector;
    private int currentDamage;
    private float currentSpeedMultiplier;
    private ParticleSystem.MainModule workModule;
    private Color workColor;

    // particles
    [SerializeField] private AnimationCurve particlesFadeCurve;
    [SerializeField] private ParticleSystem[] hellFountainParticlesToFade;
    [SerializeField] private ParticleSystem[] shockwaveParticlesToFade;
    [SerializeField] private ParticleSystem[] fireFromAboveParticlesToFade;
    private float particlesFadeCurveTime = 0f;
    private float particlesFadeCurveTotalDuration;

    public static int currentJadeProjectileLayerOrder;
    /// <summary>
    /// Set true when a fire pillar is enabled. It is cleared when that pillar is disabled or when
    /// an animation event calls SetIsPredictingToFalse.
    /// </summary>
    public static bool firePillarIsPredictingTarget;
    #endregion
    #region UNITY_FUNCTIONS
    private void Awake()
    {
        // Takes the first BossCrimson found in the scene, and every data, audio and pooling lookup
        // goes through it.
        bossCrimson = FindObjectOfType<BossCrimson>();
        
        // INITIALIZE PARTICLES
        Keyframe lastFrame = particlesFadeCurve[particlesFadeCurve.length - 1];
        // The fade lasts until the time of the curve's last key, so particlesFadeCurve needs at
        // least one key or this index is -1.
        particlesFadeCurveTotalDuration = lastFrame.time;
    }

    private void OnEnable()
    {
        anim.ResetTrigger("trigger");
        // Copying the static value keeps this projectile's type fixed even when the spawner
        // changes staticProjectileModifier for later spawns.
        localProjectileModifier = staticProjectileModifier;
        currentSpeedMultiplier = 1f;
        alreadyHit = false;
        curveTime = 0f;
        particlesFadeCurveTime = 0f;
        spriteRenderer.sortingOrder = currentJadeProjectileLayerOrder;
        // Covers explosiveWings, hallucinate, firePillars, scrollingPillars and teleportExplosion.
        // These stand in place, use the explosiveWings damage and are treated as already
        // exploding.
        if ((int)localProjectileModifier >= (int)JadeProjectileState.explosiveWings)
        {
            if(localProjectileModifier == JadeProjectileState.firePillars)
            {
                firePillarIsPredictingTarget = true;
            }
            // The second sprite is drawn 50 sorting orders behind the main one.
            addedSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder - 50;
            currentDamage = bossCrimson.bossCrimsonData.explosiveWingsDamage;
            isExploding = true;
            // A null curve, together with isExploding, keeps FixedUpdate from setting any
            // velocity.
            currentAnimationCurve = null;
            if (localProjectileModifier == JadeProjectileState.hallucinate)
            {
                // Starting as already hit means OnTriggerStay2D never damages the player. Other
                // damageable targets on the enemy layer can still be hit.
                alreadyHit = true;
            }
            else
            {
                AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadePillar_Antecipation,transform.position);
                if (localProjectileModifier == JadeProjectileState.firePillars)
                {
                    currentActiveFirePillars.Add(this);
                }
            }
        }
        else
        {
            isExploding = false;
            if (localProjectileModifier == JadeProjectileState.comet)
            {
                AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeCometObj_Surge,transform.position);
                // Only a comet enabled while the comet counter is zero or below gets the
                // boss-spawning animation, and only that comet returns the boss later in
                // TriggerCometBossReturnToArena.
                shouldSpawnBoss = (CrimsonAtkCrimsonComet.numberOfComets <= 0) ? true : false;
                anim.SetBool("cometWithBoss", shouldSpawnBoss);
                currentDamage = bossCrimson.bossCrimsonData.crimsonCometDamage;
                currentAnimationCurve = bossCrimson.bossCrimsonData.crimsonCometProjectileCurve;
                addedSpriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;
                cometCurrentNumber++;
            }
            else if (localProjectileModifier == JadeProjectileState.hellsFountain)
            {
                currentDamage = bossCrimson.bossCrimsonData.hellsFountainDamage;
                // The fountain sets its own curve, launch velocity and gravity instead of using
                // one shared curve.
                StartHellsFountainMovement();
            }
            else if (localProjectileModifier == JadeProjectileState.fireFromAbove)
            {
                fireFromAboveParticlesParentObj.SetActive(true);
                currentDamage = bossCrimson.bossCrimsonData.fireFromAboveDamage;
                currentAnimationCurve = bossCrimson.bossCrimsonData.fireFromAboveProjectileCurve;
                // A previous use may have faded these emitters to alpha 0, so their alpha is
                // restored to 1 before reuse.
                for (int i = 0; i < fireFromAboveParticlesToFade.Length; i++)
                {
                    workModule = fireFromAboveParticlesToFade[i].main;
                    workModule.startColor = ReturnColorWithTargetOpacity(workModule.startColor.color, 1f);
                }
            }
            else
            {
                // The enum value is the array index, so any type reaching this branch needs an
                // entry at its ordinal. For example, vengefulFlame2 reads index 2 and searingSpear
                // reads index 6.
                currentSpeedMultiplier = bossCrimson.bossCrimsonData.vengefulFlameHealthPhaseMultiplierArray[(int)localProjectileModifier];
                vengefulFlameParticlesParentObj.SetActive(true);
                currentDamage = bossCrimson.bossCrimsonData.vengefulFlameDamage;
                currentAnimationCurve = bossCrimson.bossCrimsonData.vengefulFlameProjectileSpeedCurve;
                for (int i = 0; i < shockwaveParticlesToFade.Length; i++)
                {
                    workModule = shockwaveParticlesToFade[i].main;
                    workModule.startColor = ReturnColorWithTargetOpacity(workModule.startColor.color, 1f);
                }
            }
        }
        // The animator reads this integer to choose the visuals for the current type.
        SetBasicProjectileModifierTo((int)localProjectileModifier);
    }

    private void OnDisable()
    {
        if(localProjectileModifier == JadeProjectileState.firePillars)
        {
            firePillarIsPredictingTarget = false;
            // Keeps currentActiveFirePillars holding only enabled pillars.
            currentActiveFirePillars.Remove(this);
        }
        anim.ResetTrigger("trigger");
        spriteRenderer.sprite = null;
        vengefulFlameParticlesParentObj.SetActive(false);
        fireFromAboveParticlesParentObj.SetActive(false);
        currentAnimationCurve = null;
        // Gravity and velocity are cleared so a pooled instance brings no motion into its next
        // use.
        rb.gravityScale = 0f;
        rb.velocity = Vector2.zero;
        // 99 matches no enum member, so the animator's type selection is left on a value that no
        // attack type uses.
        SetBasicProjectileModifierTo(99);
    }

    private void SetBasicProjectileModifierTo(int modifier)
    {
        anim.SetInteger("modifier", modifier);
    }

    private void Update()
    {
        // Any projectile still active when the boss fight is no longer running goes straight back
        // to the pool.
        if (!GameMaster.IsFightingBoss)
        {
            ReturnToPool();
            return;
        }

        // UPDATES PARTICLE FADE
        if(particlesFadeCurveTime < particlesFadeCurveTotalDuration)
        {
            particlesFadeCurveTime += Time.deltaTime;
            float particlesOpacity = particlesFadeCurve.Evaluate(particlesFadeCurveTime);
            for(int i = 0; i < fadingParticles.Count; i++)
            {
                workModule = fadingParticles[i].main;
                workModule.startColor = ReturnColorWithTargetOpacity(workModule.startColor.color, particlesOpacity); 
            }
            if(particlesFadeCurveTime >= particlesFadeCurveTotalDuration)
            {
                fadingParticles.Clear();
                particlesFadeCurveTime = 0f;
            }
        }
    }

    private void FixedUpdate()
    {
        // The curve is evaluated at the time since enable. In FixedUpdate, Time.deltaTime returns
        // the fixed step, so the timer moves by one physics step per call.
        if (currentAnimationCurve != null && !isExploding)
        {
            curveTime += Time.deltaTime;
            if (localProjectileModifier == JadeProjectileState.hellsFountain)
            {
                // Only the x velocity comes from the curve. The y velocity keeps what gravity
                // produced from the launch speed. For example, a curve value of 4 with
                // transform.right.x = -1 gives an x velocity of -4.
                workVector.Set(currentAnimationCurve.Evaluate(curveTime) * transform.right.x, rb.velocity.y);
            }
            else if (localProjectileModifier == JadeProjectileState.searingSpear)
            {
                workVector = currentAnimationCurve.Evaluate(curveTime) * transform.up;
            }
            else if ((int)localProjectileModifier <= (int)JadeProjectileState.fireFromAbove)
            {
                // Applies to the three vengefulFlame types and fireFromAbove, which move along the
                // object's rotated right axis.
                workVector = currentAnimationCurve.Evaluate(curveTime) * transform.right;
            }
            else if (localProjectileModifier == JadeProjectileState.comet)
            {
                if (bossCrimson.FourthPhaseIsActive)
                {
                    // A comet falls straight down. The curve value is negated, and during the
                    // fourth phase it is scaled by the configured multiplier.
                    workVector.Set(0f, -currentAnimationCurve.Evaluate(curveTime)* bossCrimson.bossCrimsonData.crimsonCometFourthPhaseSpeedMultiplier);
                }
                else
                {
                    workVector.Set(0f, -currentAnimationCurve.Evaluate(curveTime));
                }
            }
            // currentSpeedMultiplier stays 1 unless the vengefulFlame branch in OnEnable set it
            // from the phase array.
            rb.velocity = (workVector * currentSpeedMultiplier);
        }
    }
    #endregion
    #region CALLED_BY_ANIMATION
    public void SetTrigger()
    {
        anim.SetTrigger("trigger");
    }

    /// <summary>
    /// Launches a fountain projectile upward with a start speed and gravity scale. Separate values
    /// are used when staticFourthPhaseModifier is set. hellsFountainCurveModifier chooses the
    /// horizontal curve: 0 picks X0, 1 picks X1, and any other value picks X2.
    /// </summary>
    private void StartHellsFountainMovement()
    {
        if (staticFourthPhaseModifier)
        {
            workVector.Set(0f,bossCrimson.bossCrimsonData.hellsFountainProjectileStartSpeedYFourthPhase);
            rb.gravityScale = bossCrimson.bossCrimsonData.hellsFountainProjectileGravityScaleFourthPhase;
            if (hellsFountainCurveModifier == 0)
            {
                currentAnimationCurve = bossCrimson.bossCrimsonData.hellsFountainProjectileCurveX0FourthPhase;
            }
            else if (hellsFountainCurveModifier == 1)
            {
                currentAnimationCurve = bossCrimson.bossCrimsonData.hellsFountainProjectileCurveX1FourthPhase;
            }
            else
            {
                currentAnimationCurve = bossCrimson.bossCrimsonData.hellsFountainProjectileCurveX2FourthPhase;
            }
        }
        else
        {
            workVector.Set(0f, bossCrimson.bossCrimsonData.hellsFountainProjectileStartSpeedY);
            rb.gravityScale = bossCrimson.bossCrimsonData.hellsFountainProjectileGravityScale;
            if (hellsFountainCurveModifier == 0)
            {
                currentAnimationCurve = bossCrimson.bossCrimsonData.hellsFountainProjectileCurveX0;
            }
            else if (hellsFountainCurveModifier == 1)
            {
                currentAnimationCurve = bossCrimson.bossCrimsonData.hellsFountainProjectileCurveX1;
            }
            else
            {
                currentAnimationCurve = bossCrimson.bossCrimsonData.hellsFountainProjectileCurveX2;
            }
        }        
        rb.velocity = workVector;
    }

    /// <summary>
    /// Runs for every physics step of overlap, so non-player targets can be damaged repeatedly. The
    /// player is limited by alreadyHit.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable obj = collision.GetComponent<IDamageable>();
        if (collision.gameObject.layer == enemyLayer && obj != null)
        {
            if (!collision.CompareTag("PlayerTag") || !alreadyHit)
            {
                if (collision.CompareTag("PlayerTag"))
                {
                    // Marks the hit as coming from above when the player's point nearest the
                    // hitbox centre is within 0.01 of the player's top edge. It is also marked
                    // that way for any of the listed attack types, whatever the contact point.
                    if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f ||
                        localProjectileModifier == JadeProjectileState.explosiveWings ||
                        localProjectileModifier == JadeProjectileState.firePillars ||
                        localProjectileModifier == JadeProjectileState.fireFromAbove ||
                        localProjectileModifier == JadeProjectileState.comet ||
                        (localProjectileModifier == JadeProjectileState.hellsFountain && !isExploding))
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }

                // Knockback points away from the projectile: a hitbox centred right of the target
                // gives -1.
                if (hitbox.bounds.center.x > collision.bounds.center.x)
                {
                    projectileDirection = -1;
                }
                else
                {
                    projectileDirection = 1;
                }

                if (localProjectileModifier == JadeProjectileState.explosiveWings || 
                    localProjectileModifier == JadeProjectileState.firePillars)
                {
                    // Wing and pillar attacks pass an extra hit effect that breaks the player's
                    // guard.
                    obj.TakeHit(currentDamage, projectileDirection, HitEffectsScript.HitEffect.GuardBreakOnPlayer);
                }
                else
                {
                    obj.TakeHit(currentDamage, projectileDirection);
                }

                // HasTakenHit is read after TakeHit, so alreadyHit is set and a fountain explodes
                // only when the target actually accepted the hit.
                if (obj.HasTakenHit)
                {
                    if (collision.CompareTag("PlayerTag"))
                    {
                        alreadyHit = true;
                    }

                    if (localProjectileModifier == JadeProjectileState.hellsFountain && !isExploding)
                    {
                        Explode();
                    }
                }
            }
        }
        else if (!isExploding)//collided with ground or platform
        {
            // Reached for anything that is not a damageable object on the enemy layer. Only the
            // ground layer makes a travelling projectile explode, and the isExploding check makes
            // that happen once.
            if (collision.gameObject.layer == groundLayer)
            {
                Explode();
            }
        }
    }

    public void Explode()
    {
        // Fountain and comet projectiles stop dead. For a comet the y position snaps to
        // crimsonFireHeight so its explosion sits at ground-fire height.
        if ((int)localProjectileModifier >= (int)JadeProjectileState.hellsFountain)//hit explodes
        {
            rb.velocity = Vector2.zero;
            if (localProjectileModifier == JadeProjectileState.hellsFountain)
            {
                AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeHellsFountainObj_Explode, transform.position);
                bossCrimson.GameMaster.QueueShakeCamera(bossCrimson.bossCrimsonData.hellsFountainProjectileHitScreenShakeIntensity, bossCrimson.bossCrimsonData.hellsFountainProjectileHitScreenShakeDuration);
                for (int i = 0; i < hellFountainParticlesToFade.Length; i++)
                {
                    // The fountain's trail emitters stop emitting when it explodes.
                    hellFountainParticlesToFade[i].Stop();
                }
            }
            else if (localProjectileModifier == JadeProjectileState.comet)
            {
                AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeCometObj_Explode,transform.position);
                workVector.Set(transform.position.x, bossCrimson.bossCrimsonData.crimsonFireHeight);
                transform.position = workVector;

                bossCrimson.GameMaster.QueueShakeCamera(bossCrimson.bossCrimsonData.crimsonCometScreenShakeIntensity, bossCrimson.bossCrimsonData.crimsonCometScreenShakeDuration);
            }
        }
        else
        {
            // CLEARS THE PARTICLES
            fadingParticles.Clear();
            // Resetting the timer restarts the fade curve from its first key for the emitters
            // queued below.
            particlesFadeCurveTime = 0f;
            // slows projectiles that explode after hit
            workVector = rb.velocity * 0.3f;
            // The projectile keeps 30% of its speed: a velocity of (10, 0) becomes (3, 0).
            // FixedUpdate no longer writes velocity after isExploding is set, so this reduced
            // speed lasts.
            rb.velocity = workVector;
            if (localProjectileModifier == JadeProjectileState.fireFromAbove)
            {
                for(int i = 0;i < fireFromAboveParticlesToFade.Length;i++)
                {
                    fadingParticles.Add(fireFromAboveParticlesToFade[i]);
                }
            }
            else if (localProjectileModifier == JadeProjectileState.vengefulFlame0 ||
                localProjectileModifier == JadeProjectileState.vengefulFlame1 ||
                localProjectileModifier == JadeProjectileState.vengefulFlame2)
            {
                for (int i = 0; i < shockwaveParticlesToFade.Length; i++)
                {
                    fadingParticles.Add(shockwaveParticlesToFade[i]);
                }
            }
        }
        rb.gravityScale = 0f;
        isExploding = true;
        // The trigger moves the animator to the explosion, and isExploding blocks further ground
        // explosions and curve movement.
        anim.SetTrigger("trigger");
    }

    /// <summary>
    /// Only the comet flagged in OnEnable triggers the boss animator and hands its own x position
    /// to the comet attack, so the boss returns there.
    /// </summary>
    public void TriggerCometBossReturnToArena()
    {
        if (shouldSpawnBoss)
        {
            bossCrimson.Anim.SetTrigger("trigger");
            bossCrimson.CrimsonAtkCrimsonComet.ReturnBossToArena(transform.position.x);
        }
    }

    #endregion

    public void ReturnToPool()
    {
        bossCrimson.ReturnObjectToPool(gameObject);
    }
    public void SetIsPredictingToFalse()
    {
        firePillarIsPredictingTarget = false;
    }

    public void PlayExplosiveWingsEffects()
    {
        AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadePillar_SummonPillar2, bossCrimson.transform.position);
        bossCrimson.GameMaster.QueueShakeCamera(bossCrimson.bossCrimsonData.explosiveWingsSecondShakeIntensity, bossCrimson.bossCrimsonData.explosiveWingsSecondShakeDuration, 1);
    }

    public void PlayFirePillarEffects()
    {
        AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadePillar_SummonPillar2, bossCrimson.transform.position);
        bossCrimson.GameMaster.QueueShakeCamera(bossCrimson.bossCrimsonData.firePillarShakeIntensity, bossCrimson.bossCrimsonData.firePillarShakeDuration);
    }

    /// <summary>
    /// Keeps the colour's RGB and replaces only its alpha. The shared workColor field is reused,
    /// and since Color is a struct the caller gets a copy.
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
