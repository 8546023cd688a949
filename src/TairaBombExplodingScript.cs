/*
 * Implements the pooled attack objects of a boss. Each object finds the TairaBossScript in Awake,
 * reads its tuning values from tairaBoss.tairaData, and resets its per-use state in OnEnable. Each
 * deals damage by calling IDamageable.TakeHit from OnTriggerStay2D, and most hand themselves back
 * through tairaBoss.ReturnToPool. A flag held per object, or shared statically for the red
 * projectile, limits the player to one registered hit per activation, while other damageables can
 * be hit on every overlapping physics step. Static fields such as currentPurpleBombTarget,
 * projectileDirection and jewelsDirection are read by every instance, so one write steers all of
 * them.
 */
using System;
using UnityEngine;
using DG.Tweening;
/// <summary>
/// Bomb lifecycle: a DOTween arc to the shared target, then a gravity fall, then a short rise on
/// the first ground contact, then a damaging phase that starts once SetBombIsExplodingToTrue runs.
/// </summary>
public class TairaPurpleBomb : MonoBehaviour
{
    [SerializeField] private GameObject hitWaterEffects;
    /// <summary>
    /// Read by StartTween during OnEnable, so it must hold the wanted target before the bomb is
    /// enabled; every bomb shares this one value.
    /// </summary>
    public static Vector2 currentPurpleBombTarget;
    private Tween currentTween;
    private Animator anim;
    private Collider2D hitbox;
    private Rigidbody2D rb;
    /// <summary>
    /// Only this flag lets OnTriggerStay2D deal damage; it is set only by SetBombIsExplodingToTrue
    /// and cleared in OnEnable.
    /// </summary>
    private bool isExploding;
    /// <summary>
    /// True while the arc tween runs, so ground contacts during the arc cannot start the bounce
    /// early.
    /// </summary>
    private bool firstTweenIsActive;
    private Vector2 targetPosition;
    private float jumpHeight;
    private float jumpDuration;
    /// <summary>
    /// Phase counter: 0 during the arc and fall, 1 after the ground bounce, 2 once exploding.
    /// Update spins only below 2, and the bounce only triggers at 0.
    /// </summary>
    private int rotationCounter;
    private int movementDirection;
    /// <summary>
    /// Cleared after the player registers a hit, so each activation hurts the player at most once.
    /// </summary>
    private bool newAttack;
    private TairaBossScript tairaBoss;
    private Vector3 rotationVector;
    private float rotation;
    void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();
        rb = GetComponent<Rigidbody2D>();
        hitbox = GetComponent<Collider2D>();
        anim = GetComponent<Animator>();
    }

    void OnEnable()
    {
        hitWaterEffects.SetActive(false);
        newAttack = true;
        // Clears physics left over from a previous use so it does not fight the DOTween movement.
        rb.velocity = Vector2.zero;
        rb.gravityScale = 0;
        isExploding = false;
        firstTweenIsActive = false;
        rotationCounter = 0;
        // Must run after the resets above, because it sets firstTweenIsActive and reads the static
        // target.
        StartTween();
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_purple_bomb_throw, transform.position);
    }

    private void OnDisable()
    {
        // Animator triggers stay set until consumed, so a trigger left by StartSecondTween is
        // cleared here and does not fire on the next activation.
        anim.ResetTrigger("trigger");
        // Stops a running tween from moving the object while it sits disabled in the pool.
        KillCurrentTweenIfNotNull();
    }

    private void Update()
    {
        if (rotationCounter < 2)
        {
            if (rotationCounter == 0)
            {
                // Speeds are per second, scaled by frame time and signed by travel direction. For
                // example, 360 × 0.02 × -1 turns the bomb -7.2 degrees this frame.
                rotation = tairaBoss.tairaData.purpleBombsRotationSpeedDuringAir * Time.deltaTime * movementDirection;
            }
            else
            {
                rotation = tairaBoss.tairaData.purpleBombsRotationSpeedBeforeExploding * Time.deltaTime * movementDirection;
            }

            rotationVector.Set(0, 0, rotation);
            transform.Rotate(rotationVector);
        }
    }

    void StartTween()
    {
        rb.gravityScale = 0; //reseta o que foi alterado do gravity scale por conta do fall no jump
        rb.velocity = Vector2.zero;

        firstTweenIsActive = true;

        targetPosition = currentPurpleBombTarget;

        // Determine the direction to face and calculate some variables
        float distancePurple = Vector2.Distance(transform.position, targetPosition);
        jumpHeight = (tairaBoss.tairaData.purpleBombsBaseAirTweenPower);
        // Air time grows linearly with distance. A base of 0.5, a distance of 4 and a multiplier
        // of 0.1 give 0.9 s.
        jumpDuration = tairaBoss.tairaData.purpleBombsBaseAirTimeDuration + (distancePurple * tairaBoss.tairaData.purpleBombsAirTimeDistanceAddedTimeMultiplier);
        float afterwardsFallSpeedY = 0;

        // Without this guard a zero duration would divide by zero; in that case the bomb falls
        // with no starting speed. Otherwise, 4 / 0.9 ≈ 4.44 units/s becomes the downward speed
        // after the arc.
        if (jumpDuration != 0)
        {
            afterwardsFallSpeedY = distancePurple / jumpDuration;
        }

        // A target straight above or below counts as rightward; the sign only affects the spin.
        if (targetPosition.x >= transform.position.x)
        {
            movementDirection = 1;
        }
        else
        {
            movementDirection = -1;
        }
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_purple_bomb_bounce, transform.position);

        // Kills any earlier tween before the reference is replaced, so two tweens never drive the
        // transform together.
        KillCurrentTweenIfNotNull();

        // One linear jump. On completion, physics takes over with gravity 1 and the average arc
        // speed downward, and clearing firstTweenIsActive lets the next ground contact start the
        // bounce.
        currentTween = transform.DOJump(targetPosition, jumpHeight, 1, jumpDuration, false).SetEase(Ease.Linear).OnComplete(() =>
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_purple_bomb_explode, this.transform.position);
            rb.gravityScale = 1;
            rb.velocity = new Vector2(0, -afterwardsFallSpeedY);

            firstTweenIsActive = false;
            currentTween = null;

            // Detached so the water effect stays at the surface point (y = -1, no rotation) while
            // the bomb moves on; ReturnToPool reattaches it.
            hitWaterEffects.transform.parent = null;
            hitWaterEffects.transform.SetPositionAndRotation(new Vector2(transform.position.x, -1), Quaternion.Euler(Vector3.zero));
            hitWaterEffects.SetActive(true);
        });
    }
    public void QueueBombExplosionShake()
    {
        // The x and y of the tuning vector are passed as the first two shake arguments.
        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.purpleBombsShakeIntensityAndDuration.x, tairaBoss.tairaData.purpleBombsShakeIntensityAndDuration.y, 0);
    }

    void StartSecondTween()
    {
        // Only the first contact with layer 8 after the arc gets here; it raises the counter to 1
        // and starts the rise tween from the current position.
        rotationCounter++;

        rb.gravityScale = 0;
        rb.velocity = Vector2.zero;

        // Starts the pre-explosion animation; OnDisable resets this trigger.
        anim.SetTrigger("trigger");

        // Set the target position slightly above transform.position
        targetPosition.Set(transform.position.x, transform.position.y + tairaBoss.tairaData.purpleBombsAntecipationMovementAddedHeight);
        // The target set above differs only in y, so this jump rises in place by the added height,
        // with its own arc power, and OutSine slows it near the top.
        jumpHeight = (tairaBoss.tairaData.purpleBombsAntecipationMovementTweenPower);
        jumpDuration = tairaBoss.tairaData.purpleBombsAntecipationMovementDuration;

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.purpleBombObj_Antecipation, transform.position);

        KillCurrentTweenIfNotNull();

        // Gravity stays 0 after this rise, so the bomb hangs at the top until it explodes or is
        // pooled.
        currentTween = transform.DOJump(targetPosition, jumpHeight, 1, jumpDuration, false).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
        });
    }

    public void SetBombIsExplodingToTrue()
    {
        // A random orientation for the blast; the counter then reaches 2, which stops Update's
        // spin.
        gameObject.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));
        rotationCounter++;
        isExploding = true;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.purpleBombObj_Explode, transform.position);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (isExploding)
        {
            IDamageable hit = collision.GetComponent<IDamageable>();
            // Requires a damageable on the character layer that is either not the player or the
            // player before this bomb's first registered hit.
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && hit != null && (!collision.CompareTag("PlayerTag") || newAttack == true))
            {
                if (collision.gameObject.CompareTag("PlayerTag"))
                {
                    //set a variable at gamemaster to true if the hit is coming from above
                    if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                    {
                        // ClosestPoint on the player's collider lands on its top edge when the
                        // bomb is above. The 0.01 tolerance absorbs float error: with a player
                        // center y of 0 and extents of 1, a point at y 0.995 qualifies.
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }

                int direction;

                if (transform.position.x >= collision.transform.position.x)
                {
                    // Knockback points away from the bomb. A bomb at x 3 and a target at x 1 give
                    // -1; equal x also gives -1.
                    direction = -1;
                }
                else
                {
                    direction = 1;
                }

                hit.TakeHit(1, direction, HitEffectsScript.HitEffect.None, hitbox);
                if (collision.CompareTag("PlayerTag") && hit.HasTakenHit)
                {
                    // Cleared only when the hit registered, so a hit the player did not take lets
                    // later overlap steps retry.
                    newAttack = false;
                }
            }
        }

        else if (!firstTweenIsActive && rotationCounter == 0 && collision.gameObject.layer == (int)GameMaster.Layers.GroundLayer)
        {
            // Reached only after the arc ended and before any bounce, so a bomb that lands after
            // its fall rises exactly once.
            rb.gravityScale = 0;
            rb.velocity = Vector2.zero;
            StartSecondTween();
        }
    }

    void KillCurrentTweenIfNotNull()
    {
        if (currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }
    }

    public void ReturnToPool()
    {
        // The water effect was detached in the arc's OnComplete; it is reattached so it returns to
        // the pool with the bomb.
        hitWaterEffects.transform.parent = transform;
        KillCurrentTweenIfNotNull();
        tairaBoss.ReturnToPool(gameObject);
    }
}

/// <summary>
/// Damageable decoy with a repeating cycle. A dive starts 0.2 s after enabling; Update schedules
/// StartAttack once the per-summon and shared cooldowns pass. StartAttack moves it under the first
/// enemy target, GoUp raises it after the anticipation time, and it holds before diving again. It
/// is destroyed when its health reaches zero or when GameMaster.BossCanDie is false.
/// </summary>
public class TairaPurpleSummon : MonoBehaviour, IDamageable
{
    [SerializeField] private Collider2D hitbox;
    [SerializeField] private Animator anim;
    [SerializeField] private HitEffectsScript hitEffects;
    [SerializeField] private UnityEngine.Rendering.Universal.Light2D summonLight;
    [SerializeField] private ParticleSystem loopingParticles;
    [SerializeField] private ParticleSystem[] antecipationParticles;
    [SerializeField] private GameObject splashParticles;
    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }
    private Tween currentTween;
    private bool goingDown;
    private Material material;
    /// <summary>
    /// Counts down from the last key time of hurtFlashCurve, so the curve is evaluated from its end
    /// back to 0.
    /// </summary>
    private float hurtCurveTime;
    private bool destroyed;
    private TairaBossScript tairaBoss;
    private bool alreadyHit;
    private float lastAttackTime;
    private float lightFadeTime;
    private float summonLightStartIntensity;
    private enum State
    {
        start = 0,
        fall,
        rise,
        hold,
        death
    }

    private float currentHealth;
    /// <summary>
    /// Shared by all summons so that their attacks are spaced by the global delay; each OnEnable
    /// sets it to the current time.
    /// </summary>
    public static float globalAttackTime;
    private float currentTweenDuration;
    private FMOD.Studio.EventInstance loopSound;

    private void Awake()
    {
        summonLightStartIntensity = summonLight.intensity;
        tairaBoss = FindObjectOfType<TairaBossScript>();
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        // A material copy, so the flash color changes affect only this summon.
        material = Instantiate(spriteRenderer.material);
        material.SetColor("_AddedColor", Color.white);
        spriteRenderer.material = material;
    }

    void OnEnable()
    {
        loopingParticles.transform.parent.gameObject.SetActive(false);
        splashParticles.SetActive(false);
        antecipationParticles[0].transform.parent.gameObject.SetActive(false);
        currentHealth = tairaBoss.tairaData.purpleSummonHealth;
        destroyed = false;

        // Incremented here and decremented once in Destroyed, which its destroyed flag guards.
        tairaBoss.PurpleActiveSummons++;
        // Set to true so the player cannot be hurt before the first dive; GoDown clears it.
        alreadyHit = true;
        hitbox.enabled = true;

        // Blocks attacks during the 0.2 s before GoDown sets the real time.
        lastAttackTime = Time.time + 99;
        globalAttackTime = Time.time;
        anim.SetInteger("state", (int)State.start);
        Invoke(nameof(GoDown), 0.2f);

        // Releases a loop left from an earlier activation before the surge loop is created.
        if (loopSound.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(loopSound);
        }
        loopSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_purple_decoy_surge);
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(loopSound, gameObject);
        loopSound.start();
    }

    private void Update()
    {
        if (!destroyed)
        {
            if (GameMaster.BossCanDie)
            {
                // Attacks are allowed when neither hand is attacking, or when purple barrels are
                // not spawning.
                if ((!tairaBoss.handArray[0].isAttacking && !tairaBoss.handArray[1].isAttacking) || !tairaBoss.PurpleBarrelsSpawning)
                {
                    // currentTween is null only after a dive completes, because the rise's
                    // OnComplete keeps the reference through the hold. The per-summon delay counts
                    // from the start of the last dive: with a dive at t=10, a delay of 3, a global
                    // delay of 1 and another attack at 12.5, the earliest attack is at 13.5.
                    if (currentTween == null && Time.time >= lastAttackTime + tairaBoss.tairaData.purpleSummonDelayBetweenAttacks
                    && Time.time >= globalAttackTime + tairaBoss.tairaData.purpleSummonGlobalAttackDelay)
                    {
                        // Set before the delayed StartAttack, so other summons checking in the
                        // same frame already see the cooldown.
                        globalAttackTime = Time.time;
                        antecipationParticles[0].transform.parent.gameObject.SetActive(false);
                        Invoke(nameof(StartAttack), 0.01f);
                    }
                }

                if (hurtCurveTime > 0)
                {
                    hurtCurveTime -= Time.deltaTime;
                    // Drives the flash shader property from the curve while the countdown lasts.
                    material.SetFloat("_AddedColorFade", tairaBoss.tairaData.hurtFlashCurve.Evaluate(hurtCurveTime));
                }
                if (lightFadeTime > 0)
                {
                    lightFadeTime -= Time.deltaTime;

                    // With a fade duration of 1 and 0.25 s left, a dive gives 0.25 × the start
                    // intensity and a rise gives 0.75 × the start intensity.
                    if (goingDown)
                    {
                        summonLight.intensity = Mathf.Lerp(0, summonLightStartIntensity, Mathf.InverseLerp(0, tairaBoss.tairaData.purpleSummonLightFadeDuration, lightFadeTime));
                    }
                    else
                    {
                        summonLight.intensity = Mathf.Lerp(summonLightStartIntensity, 0, Mathf.InverseLerp(0, tairaBoss.tairaData.purpleSummonLightFadeDuration, lightFadeTime));
                    }
                }
                // Fires once as the dive crosses y -0.3; the activeSelf check stops repeated
                // splashes.
                if (!splashParticles.activeSelf && goingDown && transform.position.y <= -0.3f)
                {
                    SpawnWaterSplash();
                }
            }
            else
            {
                Destroyed();
            }
        }
    }
    private void SpawnWaterSplash()
    {
        // Detached so the splash stays at the surface while the summon moves; ReturnToPool
        // reattaches it.
        splashParticles.transform.parent = null;
        splashParticles.transform.position = new Vector2(transform.position.x, -0.3f);
        splashParticles.SetActive(true);
    }
    void GoDown()
    {
        anim.SetInteger("state", (int)State.fall);
        // Marks the start of the per-summon attack cooldown.
        lastAttackTime = Time.time;

        KillCurrentTweenIfNotNull();
        alreadyHit = false;
        goingDown = true;
        lightFadeTime = tairaBoss.tairaData.purpleSummonLightFadeDuration;
        loopingParticles.Stop();
        splashParticles.SetActive(false);

        // Duration is proportional to the vertical distance: from y 2 to -3 with a multiplier of
        // 0.2, it is 5 × 0.2 = 1 s.
        currentTweenDuration = Mathf.Abs((transform.position.y) - tairaBoss.tairaData.purpleSummonUnderwaterHeight) * tairaBoss.tairaData.purpleSummonFallDurationMultiplier;
        currentTween = transform.DOMoveY(tairaBoss.tairaData.purpleSummonUnderwaterHeight, currentTweenDuration, false).SetEase(Ease.InCubic).OnComplete(() =>
            {
                loopingParticles.transform.parent.gameObject.SetActive(false);
                currentTween = null;
                // The hitbox is off while the summon is submerged.
                hitbox.enabled = false;
            });
    }

    void StartAttack()
    {
        if (loopSound.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(loopSound);
        }
        loopSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_purple_decoy_attack);
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(loopSound, gameObject);
        loopSound.start();
        // Places the summon underwater below the x of CurrentTargetForEnemiesList[0], plus a
        // random offset within ±variation; the list needs at least one entry.
        transform.position = new Vector2(GameMaster.CurrentTargetForEnemiesList[0].transform.position.x + UnityEngine.Random.Range(-tairaBoss.tairaData.purpleSummonTargetMaxVariationX, tairaBoss.tairaData.purpleSummonTargetMaxVariationX), tairaBoss.tairaData.purpleSummonUnderwaterHeight);

        alreadyHit= false;
        goingDown = false;
        splashParticles.SetActive(false);
        antecipationParticles[0].transform.parent.gameObject.SetActive(true);
        // The rise begins after the anticipation particles have played for the configured time.
        Invoke(nameof(GoUp), tairaBoss.tairaData.purpleSummonAntecipationDuration);
    }

    void GoUp()
    {
        for(int i = 0; i < antecipationParticles.Length; i++)
        {
            antecipationParticles[i].Stop();
        }

        SpawnWaterSplash();

        anim.SetInteger("state", (int)State.rise);
        // The hitbox comes back on for the rise and the hold.
        hitbox.enabled = true;
        lightFadeTime = tairaBoss.tairaData.purpleSummonLightFadeDuration;

        KillCurrentTweenIfNotNull();
        currentTweenDuration = Mathf.Abs((transform.position.y) - tairaBoss.tairaData.purpleSummonRiseHeight) * tairaBoss.tairaData.purpleSummonRiseDurationMultiplier;
        // Same distance-times-multiplier timing as the dive. The completed tween stays referenced,
        // which keeps Update from attacking until GoDown kills it.
        currentTween = transform.DOMoveY(tairaBoss.tairaData.purpleSummonRiseHeight, currentTweenDuration, false).SetEase(Ease.OutSine).OnComplete(() =>
        { 
            loopingParticles.transform.parent.gameObject.SetActive(true);
            anim.SetInteger("state", (int)State.hold);
            Invoke(nameof(GoDown), tairaBoss.tairaData.purpleSummonHoldDuration);
        });
    }

    void KillCurrentTweenIfNotNull()
    {
        if (currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!destroyed)
        {
            IDamageable hit = collision.GetComponent<IDamageable>();
            if (hit != null)
            {
                // Non-player damageables are hit on every overlapping step; the player is hit only
                // while alreadyHit is false.
                if (!collision.CompareTag("PlayerTag") || !alreadyHit)
                {
                    if (collision.CompareTag("PlayerTag") && goingDown)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }

                    int direction;

                    if (goingDown)
                    {
                        // Passes FacingDirection values instead of ±1, so the receiver reads the
                        // direction as up or down.
                        direction = (int)HitEffectsScript.FacingDirection.Down;
                    }
                    else
                    {
                        direction = (int)HitEffectsScript.FacingDirection.Up;
                    }

                    // A null attacker collider is passed, which makes another summon's TakeHit
                    // ignore this contact.
                    hit.TakeHit(1, direction, HitEffectsScript.HitEffect.None, null);
                    if (hit.HasTakenHit && collision.CompareTag("PlayerTag"))
                    {
                        alreadyHit = true;
                    }
                }
            }
        }
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        // Hits with no attacker collider, or from the miniboss layer, are ignored.
        if (!destroyed && attackerCollider != null && attackerCollider.gameObject.layer != (int)GameMaster.Layers.MinibossLayer)
        {
            hitEffects.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hitbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);
            HasTakenHit = true;
            // With a health of 3 and hits of 1, the third accepted hit destroys the summon.
            currentHealth -= amount;

            if (currentHealth <= 0)
            {
                Destroyed();
                return;
            }

            // Starts the flash at the curve's last key time; Update counts it down.
            hurtCurveTime = tairaBoss.tairaData.hurtFlashCurve.keys[tairaBoss.tairaData.hurtFlashCurve.keys.Length - 1].time;
        }
    }

    private void Destroyed()
    {
        if (!destroyed)
        {
            if (loopSound.isValid())
            {
                AudioSingletonScript.Instance.StopAndReleaseEventInstance(loopSound);
            }
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_purple_decoy_destroy, transform.position);

            // Cancels any pending GoDown, StartAttack or GoUp so the cycle stops.
            CancelInvoke();
            lightFadeTime = 0;
            summonLight.intensity = 0;
            loopingParticles.transform.parent.gameObject.SetActive(false);
            splashParticles.SetActive(false);
            antecipationParticles[0].transform.parent.gameObject.SetActive(false);
            KillCurrentTweenIfNotNull();

            // The death animation plays; the summon is not pooled here.
            anim.SetInteger("state", (int)State.death);
            tairaBoss.PurpleActiveSummons--;
            destroyed = true;
        }
    }

    private void ReturnToPool()
    {
        // Reattaches the detached splash before returning to the pool.
        splashParticles.transform.parent = transform;
        tairaBoss.ReturnToPool(this.gameObject);
    }
}

/// <summary>
/// Horizontal projectile: it stays still while parented and moves at a constant speed once
/// unparented. After contact with layer 21 it stops and returns to the pool 3 s later.
/// </summary>
public class TairaRedProjectile : MonoBehaviour
{
    [SerializeField] private Animator anim;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Transform aux;
    [SerializeField] private ParticleSystem trailParticles; 
    [SerializeField] private Collider2D hitbox;
    [SerializeField] private Rigidbody2D rb;
    private TairaBossScript tairaBoss;
    private FMOD.Studio.EventInstance scytheSound;
    public bool isReturning;
    private float curveTime;
    private int direction;
    private bool alreadyFlipped;
    private bool destroyed;
    private float startTime;
    /// <summary>
    /// Static and shared: enabling any projectile resets it, and a registered player hit from one
    /// projectile blocks all of them until the next enable.
    /// </summary>
    public static bool newAttack;
    /// <summary>
    /// Read every FixedUpdate, so changing it redirects every active projectile at once.
    /// </summary>
    public static int projectileDirection;
    public static int consecutiveRedirects;

    private void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();
    }

    private void OnEnable()
    {
        anim.SetBool("shouldSurge", true);
        spriteRenderer.enabled = true;
        consecutiveRedirects = 0;
        newAttack = true;
        startTime = Time.time;
        destroyed = false;
        newAttack = true;
        isReturning = false;
        rb.velocity = Vector2.zero;
        // Restores the trail's emission multiplier to 1 on each reuse.
        var emission = trailParticles.emission;
        emission.rateOverDistanceMultiplier = 1;
        StartSoundLoopStopped();
    }

    public void StartSoundLoopStopped()
    {
        // Both sound methods release the current instance first, so each projectile holds at most
        // one loop.
        if (scytheSound.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(scytheSound);
        }
        scytheSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_red_scythe_loopStopped);
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(scytheSound, gameObject);
        scytheSound.start();
    }

    public void StartSoundLoopMoving()
    {
        if (scytheSound.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(scytheSound);
        }
        scytheSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_red_scythe_loopMoving);
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(scytheSound, gameObject);
        scytheSound.start();
    }

    void FixedUpdate()
    {
        // Moves the projectile forward if it's not stopped
        if (!destroyed && transform.parent == null)
        {
            // Move the projectile forward
            rb.velocity = projectileDirection * tairaBoss.tairaData.redProjectileSpeed * Vector2.right;
        }
        else
        {
            // Zeroed while destroyed or parented, so a projectile held under a parent does not
            // move.
            rb.velocity = Vector2.zero;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!destroyed)
        {
            IDamageable hit = collision.GetComponent<IDamageable>();
            if (hit != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
            {
                if (!collision.CompareTag("PlayerTag") || newAttack == true)
                {
                    int direction;

                    // Pushes the target to whichever side of the aux point its closest point lies
                    // on; equal x gives -1.
                    if (collision.ClosestPoint(aux.position).x > aux.position.x)
                    {
                        direction = 1;
                    }
                    else
                    {
                        direction = -1;
                    }

                    hit.TakeHit(1, direction, HitEffectsScript.HitEffect.None, hitbox);
                    if (hit.HasTakenHit && collision.CompareTag("PlayerTag"))
                    {
                        newAttack = false;
                    }
                }
            }

            if (collision.gameObject.layer == 21)
            {
                // Stops movement and damage at once; the sound keeps playing until ReturnToPool.
                destroyed = true;

                Invoke(nameof(ReturnToPool), 3f);
            }
        }
    }

    private void ReturnToPool()
    {
        spriteRenderer.enabled = false;
        scytheSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        // Pools the object only if it is still active and the boss reference exists.
        if (gameObject.activeSelf && tairaBoss != null)
        {
            tairaBoss.ReturnToPool(gameObject);
        }
    }
}

/// <summary>
/// Rolling hazard that moves at a fixed speed in the shared direction. It starts fading at the
/// mirrored spawn x and returns to the pool 2 s later.
/// </summary>
public class TairaYellowJewel : MonoBehaviour
{
    [SerializeField] private Collider2D hitbox;
    [SerializeField] private Rigidbody2D rb;
    /// <summary>
    /// Degrees per second, multiplied by direction and time step.
    /// </summary>
    [SerializeField] private float rotationSpeed = 10000;
    [SerializeField] private GameObject waterEffects;
    private TairaBossScript tairaBoss;
    private bool alreadyHit;
    public static int jewelsDirection;
    private Vector2 workVector;
    private bool fading;
    private FMOD.Studio.EventInstance loopSound;

    private void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();
        // Replaces the serialized hitbox with this object's own collider.
        hitbox = GetComponent<Collider2D>();
    }

    private void OnEnable()
    {
        alreadyHit = false;
        fading = false;
        waterEffects.transform.parent = null;
        // Leaves the water effect at the spawn point, keeping only the y rotation; ReturnToPool
        // reattaches it.
        waterEffects.transform.SetPositionAndRotation(transform.position, Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0));
        // Created once and reused; ReturnToPool stops it with a fade, and this code restarts it.
        if (!loopSound.isValid())
        {
            loopSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_yellow_jewel);
        }
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(loopSound, gameObject);
        loopSound.start();
    }

    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step.
        transform.Rotate(0, 0, rotationSpeed * jewelsDirection * Time.deltaTime);
        workVector.Set(tairaBoss.tairaData.yellowJewelSpeed * jewelsDirection, 0);
        rb.velocity = workVector;

        if (!fading)
        {
            // With a spawn x of 12 and a direction of -1, fading starts at x ≤ -12. The fading
            // flag keeps ReturnToPool from being scheduled more than once.
            if ((jewelsDirection == -1 && transform.position.x <= -tairaBoss.tairaData.yellowJewelSpawnPosition.x)
                || (jewelsDirection == 1 && transform.position.x >= tairaBoss.tairaData.yellowJewelSpawnPosition.x))
            {
                fading = true;

                Invoke(nameof(ReturnToPool), 2);
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable hit = collision.GetComponent<IDamageable>();
        if (hit != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
        {
            if (!collision.CompareTag("PlayerTag") || !alreadyHit)
            {
                // Knockback follows the roll direction, whatever side the contact is on.
                hit.TakeHit(1, jewelsDirection, HitEffectsScript.HitEffect.None, hitbox);
                if (collision.gameObject.CompareTag("PlayerTag") && hit.HasTakenHit)
                {
                    alreadyHit = true;
                }
            }
        }
    }

    private void ReturnToPool()
    {
        if (tairaBoss != null && gameObject != null)
        {
            if (loopSound.isValid())
            {
                loopSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
            // Reattaches the water effect before the jewel returns to the pool.
            waterEffects.transform.parent = transform;
            tairaBoss.ReturnToPool(this.gameObject);
        }
    }
}

/// <summary>
/// Damaging area that plays a sound on enable and hits the player at most once per activation.
/// </summary>
public class TairaYellowMandalaBomb : MonoBehaviour
{
    [SerializeField] private Collider2D hitbox;
    private TairaBossScript tairaBoss;
    bool alreadyHit;

    private void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();
    }

    private void OnEnable()
    {
        alreadyHit = false;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_yellow_mandala, transform.position);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable hit = collision.GetComponent<IDamageable>();
        if (hit != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
        {
            if (!collision.CompareTag("PlayerTag") || !alreadyHit)
            {
                if (collision.CompareTag("PlayerTag"))
                {
                    //set a variable at gamemaster to true if the hit is coming from above
                    if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }

                int direction;

                // A target center left of the hitbox center gives -1 and pushes the target left;
                // any other position gives 1.
                if (hitbox.ClosestPoint(collision.bounds.center).x < hitbox.bounds.center.x)
                {
                    direction = -1;
                }
                else
                {
                    direction = 1;
                }
                hit.TakeHit(1, direction, HitEffectsScript.HitEffect.None, hitbox);

                if (collision.CompareTag("PlayerTag") && hit.HasTakenHit)
                {
                    alreadyHit = true;
                }
            }
        }
    }

    public void StartShake()
    {
        // The x and y of the mandala tuning vector are passed as the first two shake arguments.
        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.yellowMandalaShakeIntensityAndDuration.x, tairaBoss.tairaData.yellowMandalaShakeIntensityAndDuration.y, 0);
    }

    private void ReturnToPool()
    {
        if (gameObject.activeSelf && tairaBoss != null)
        {
            tairaBoss.ReturnToPool(gameObject);
            // After the object is pooled, it is also removed from the boss's list of active
            // mandala bombs.
            if (tairaBoss.YellowMandalaBombsList.Contains(gameObject))
            {
                tairaBoss.YellowMandalaBombsList.Remove(gameObject);
            }
        }
    }
}
