/*
 * Runs the boss's yellow sword attack for one pooled sword. On enable it flashes in along
 * spawnFlashCurve and starts an attack sound, and while isAimingThrust is set it turns toward the
 * first enemy target. AttackThrust then tweens it along its down axis to just past the ground.
 * Hitting ground or layer 21 spawns splash effects and an impact sound and schedules UpThrust,
 * which moves the sword below the target pointing upward and, after an anticipation delay, thrusts
 * again. That second tween ends in FinishAttack and a pooled return. A hit during the first thrust
 * instead knocks the sword away along a hurt curve, fades it out, signals the attacking hand and
 * returns it to the pool. Effect objects are detached into the world while playing and re-parented
 * on return.
 */
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using static HitEffectsScript;

public class TairaYellowSword : MonoBehaviour, IDamageable
{
    public TairaBossScript TairaBoss { get; private set; }

    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Light2D swordLight;

    [SerializeField] private Rigidbody2D rb;

    [SerializeField] private Animator anim;

    [SerializeField] private HitEffectsScript hitEffectsScript;
    [SerializeField] private Collider2D hitbox;

    [SerializeField] private GameObject enterWaterEffects;
    [SerializeField] private ParticleSystem[] antecipationWaterEffects;
    [SerializeField] private GameObject exitWaterEffects;

    public Transform aux;

    [SerializeField] private TairaYellowSwordHitbox swordHitbox;

    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    [SerializeField] private AnimationCurve spawnFlashCurve;

    private Tween CurrentSwordTween;

    private bool secondThrust;

    private bool hurting;
    private float swordHurtCurveDuration;
    public float SwordHurtCurveTime { get; set; }

    private float currentVelocity;

    private bool isAimingThrust;
    private float curveTime;
    private float currentSwordMoveAngle;
    private Vector2 directionVector;
    private Vector3 currentTarget;

    private Material material;

    private EventInstance loopSound;

    private float lastHurtTime;

    private void Awake()
    {
        // The boss provides the tuning data in tairaData, the hand array and the pool.
        TairaBoss = FindObjectOfType<TairaBossScript>();

        // Each sword gets its own material copy, so the flash overlay does not change other
        // sprites.
        material = Instantiate(spriteRenderer.material);
        spriteRenderer.material = material;
    }

    private void Start()
    {
        // The hurt sequence lasts as long as the time of the curve's last key, for example 0.8 s
        // if that key sits at 0.8.
        swordHurtCurveDuration = TairaBoss.tairaData.yellowSwordHurtCurve.keys[TairaBoss.tairaData.yellowSwordHurtCurve.keys.Length - 1].time;
    }

    private void OnEnable()
    {
        material.SetColor("_AddedColor", Color.white);
        material.SetFloat("_AddedColorFade", 0f);

        // The flash countdown starts at the last key time of spawnFlashCurve, and FixedUpdate
        // plays the curve backwards toward 0.
        curveTime = spawnFlashCurve.keys[spawnFlashCurve.keys.Length - 1].time;

        swordLight.enabled = true;
        hurting = false;
        spriteRenderer.enabled = true;
        // Starts fully transparent; the flash countdown raises the opacity.
        spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color, 0f);

        enterWaterEffects.SetActive(false);
        // All three effect groups are hidden on reuse. The enter-water group being inactive is
        // also what lets OnTriggerEnter2D react to the first ground contact.
        antecipationWaterEffects[0].transform.parent.gameObject.SetActive(false);
        exitWaterEffects.SetActive(false);

        secondThrust = false;

        anim.SetBool("thrust", true);

        // Any sound left from a previous use is stopped and released before a new attack sound is
        // created.
        if (loopSound.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(loopSound);
        }
        loopSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_yellow_sword_attack);
        RuntimeManager.AttachInstanceToGameObject(loopSound, gameObject, false);
        loopSound.start();
    }

    private void Update()
    {
        if (isAimingThrust)
        {
            UpdateTarget();

            // The target's angle is kept in currentSwordMoveAngle and directionVector, which the
            // hurt motion in FixedUpdate reuses until TakeHit replaces them.
            currentSwordMoveAngle = Mathf.Atan2(currentTarget.y - transform.position.y, currentTarget.x - transform.position.x);
            directionVector.Set(Mathf.Cos(currentSwordMoveAngle), Mathf.Sin(currentSwordMoveAngle));

            Vector3 directionToVector = (currentTarget - transform.position).normalized;

            // LookRotation with forward as the view axis turns the sprite's up axis toward the
            // target; yellowSwordAddedAngle is then added around Z.
            Quaternion lookRotation = Quaternion.LookRotation(Vector3.forward, directionToVector);

            Quaternion additionalRotation = Quaternion.Euler(0f, 0f, lookRotation.eulerAngles.z + TairaBoss.tairaData.yellowSwordAddedAngle);

            // Turning is capped at yellowSwordAimSpeed degrees per second; at 180 and a 0.02 s
            // frame the sword turns at most 3.6 degrees.
            Quaternion newRotation = Quaternion.RotateTowards(transform.rotation, additionalRotation, TairaBoss.tairaData.yellowSwordAimSpeed * Time.deltaTime);

            rb.SetRotation(newRotation);
        }
    }

    private void UpThrust()
    {
        // Places the sword at the target's X and the configured start height, rotated 180 degrees
        // so that its down axis, which AttackThrust moves along, points upward.
        transform.SetPositionAndRotation(new Vector3(GameMaster.CurrentTargetForEnemiesList[0].position.x, TairaBoss.tairaData.yellowSwordSecondStartHeight), Quaternion.Euler(0f, 0f, 180f));
        
        secondThrust = true;

        // The anticipation group is detached so it stays at water level (y = 0) under the thrust
        // point while the sword moves.
        antecipationWaterEffects[0].transform.parent.parent = null;
        antecipationWaterEffects[0].transform.parent.SetPositionAndRotation(new Vector2(transform.position.x, 0f), Quaternion.Euler(Vector3.zero));
        antecipationWaterEffects[0].transform.parent.gameObject.SetActive(true);

        // The second AttackThrust runs after the anticipation delay, and TakeHit cancels only a
        // still-pending UpThrust.
        Invoke(nameof(AttackThrust), TairaBoss.tairaData.yellowSwordSecondAntecipationDuration);
    }

    private void UpdateTarget()
    {
        currentTarget = GameMaster.CurrentTargetForEnemiesList[0].position;
    }

    public void AttackThrust()
    {
        // Clearing the flag lets this thrust hit the player once, even if the previous one already
        // did.
        swordHitbox.AlreadyHit = false;

        if (secondThrust)
        {
            for (int i = 0; i < antecipationWaterEffects.Length; i++)
            {
                antecipationWaterEffects[i].Stop();
            }

            exitWaterEffects.transform.parent = null;
            exitWaterEffects.transform.SetPositionAndRotation(new Vector2(transform.position.x, 0f), Quaternion.Euler(Vector3.zero));
            exitWaterEffects.SetActive(true);

            TairaBoss.handArray[TairaBoss.attackingHandIndex].YellowSwordHandGesture2();
        }

        SetAimThrustFalse();

        // The ray starts at aux and runs along the sword's down axis. On a miss, hit.distance is
        // 0, so the sword moves only by yellowSwordAddedGroundDistance.
        RaycastHit2D hit = Physics2D.Raycast(aux.position, -transform.up, 30f, TairaBoss.tairaData.whatIsGround);
        KillCurrentTweenIfNotNull();

        // Target = position + (ground distance + added distance) along -up; with a distance of 10
        // and an added distance of 2, the sword moves 12 units along its blade.
        Vector3 targetPosition = new Vector3(transform.position.x + (hit.distance + TairaBoss.tairaData.yellowSwordAddedGroundDistance) * -transform.up.x, transform.position.y + (hit.distance + TairaBoss.tairaData.yellowSwordAddedGroundDistance) * -transform.up.y);

        // Duration scales with path length: a multiplier of 0.05 over 12 units gives 0.6 s. After
        // the second thrust, completion hides the sword; after the first, the ground trigger
        // drives what follows.
        CurrentSwordTween = transform.DOMove(targetPosition, TairaBoss.tairaData.yellowSwordTweenDurationMultiplier * (Vector2.Distance(transform.position, targetPosition))).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            loopSound.keyOff();

            CurrentSwordTween = null;
            if (secondThrust)
            {
                FinishAttack();
            }
        });
    }

    public void SetAimThrustTrue()
    {
        isAimingThrust = true;
    }

    public void SetAimThrustFalse()
    {
        isAimingThrust = false;
    }

    private void FixedUpdate()
    {
        if (hurting)
        {
            // Time.deltaTime here is the fixed step, so the hurt curve advances in physics time.
            SwordHurtCurveTime += Time.deltaTime;
            currentVelocity = TairaBoss.tairaData.yellowSwordHurtCurve.Evaluate(SwordHurtCurveTime);

            // Opacity falls linearly over the hurt duration: with 0.8 s total and 0.2 s elapsed it
            // is 0.75.
            spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color, Mathf.Lerp(1f, 0f, Mathf.InverseLerp(0f, swordHurtCurveDuration, SwordHurtCurveTime)));

            // At the end of the curve the hurt state is cleared before the pooled return, so a
            // reused sword starts out unhurt.
            if (SwordHurtCurveTime >= swordHurtCurveDuration)
            {
                hurting = false;
                SwordHurtCurveTime = 0f;

                TairaBoss.handArray[TairaBoss.attackingHandIndex].SetCastTrigger();
                ReturnToPool();
            }

            // Speed comes from the curve and direction from SetSwordMoveAngle, which points away
            // from the attacker.
            rb.velocity = currentVelocity * directionVector;
        }

        if(curveTime > 0)
        {
            // Counting down means the flash overlay and opacity read the curve from its last key
            // back to its first; the Lerp from 0 to 1 makes opacity equal the curve value, clamped
            // to 0..1.
            curveTime -= Time.deltaTime;

            material.SetFloat("_AddedColorFade", spawnFlashCurve.Evaluate(curveTime));

            spriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(spriteRenderer.color, Mathf.Lerp(0f, 1f, spawnFlashCurve.Evaluate(curveTime)));
        }
    }

    /// <summary>
    /// Killing the tween also drops its OnComplete, so the interrupted thrust never reaches
    /// FinishAttack.
    /// </summary>
    public void KillCurrentTweenIfNotNull()
    {
        if (CurrentSwordTween != null)
        {
            CurrentSwordTween.Kill();
            CurrentSwordTween = null;
        }
    }

    /// <summary>
    /// The sprite is hidden at once; the 2 s wait before the pooled return lets sounds and effects
    /// finish while the object is still active.
    /// </summary>
    public void FinishAttack()
    {
        spriteRenderer.enabled = false;
        Invoke(nameof(ReturnToPool), 2f);
    }

    public void SetNewAttackWithHitboxTrue()
    {
        
    }

    public void SetNewAttackWithHitboxFalse()
    {
       
    }

    /// <summary>
    /// Stores the angle in radians and turns it into a unit direction; for example, π gives (-1,
    /// 0).
    /// </summary>
    public void SetSwordMoveAngle(float angle)
    {
        currentSwordMoveAngle = angle;
        directionVector.Set(Mathf.Cos(currentSwordMoveAngle), Mathf.Sin(currentSwordMoveAngle));
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        // Hits are accepted only during the first thrust, only when an attacker collider is given
        // and only when the sword is not already hurt; the mirror laser passes null and so never
        // hurts the sword.
        if(!secondThrust && attackerCollider != null && !hurting)
        {
            HasTakenHit = true;

            hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hitbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);

            if (!hurting)
            {
                // Hit effects in the enum range from KarasuSummoningCounter to
                // KarasuSummoningCounterOnPlayer still register and spawn effects, but do not
                // start the hurt reaction.
                if(hitEffect < HitEffectsScript.HitEffect.KarasuSummoningCounter || hitEffect > HitEffectsScript.HitEffect.KarasuSummoningCounterOnPlayer)
                {
                    lastHurtTime = Time.time;
                    // The angle runs from the attacker's centre to the sword's centre, so the
                    // knockback pushes the sword away from the attacker.
                    float angle = Mathf.Atan2(hitbox.bounds.center.y - attackerCollider.bounds.center.y, hitbox.bounds.center.x - attackerCollider.bounds.center.x);

                    anim.SetTrigger("hurt");
                    transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                    swordLight.enabled = false;
                    // Setting AlreadyHit stops the sword's hitbox from hitting the player while it
                    // is knocked back.
                    swordHitbox.AlreadyHit = true;

                    hurting = true;
                    SwordHurtCurveTime = 0f;
                    SetSwordMoveAngle(angle);
                    KillCurrentTweenIfNotNull();
                    // Cancelling the pending UpThrust prevents the second thrust from starting
                    // after the knockback has begun.
                    CancelInvoke(nameof(UpThrust));
                    AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowSword_Hurt, transform.position);
                    // The reset rotation is tweened after swordHurtMoveDuration and is stored as
                    // the current tween, so a later Kill can stop it.
                    CurrentSwordTween = transform.DORotate(new Vector3(0, transform.rotation.eulerAngles.y, 0), 0.5f, RotateMode.Fast).SetDelay(TairaBoss.tairaData.swordHurtMoveDuration).SetEase(Ease.OutCirc).OnComplete(() =>
                    {
                        CurrentSwordTween = null;
                    });

                    if (loopSound.isValid())
                    {
                        loopSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                    }
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!hurting)
        {
            // Ground contact is checked by the GroundLayer value or layer 21 as written.
            if (collision.gameObject.layer == (int)GameMaster.Layers.GroundLayer || collision.gameObject.layer == 21)
            {
                // The active splash object doubles as an "already landed" flag, so only the first
                // ground contact per enable spawns effects and schedules UpThrust.
                if (!enterWaterEffects.activeSelf)
                {
                    enterWaterEffects.transform.parent = null;
                    int direction;

                    // The splash is offset toward the side opposite the blade's up-axis X: -1 when
                    // up.x is 0 or more, +1 otherwise.
                    if (transform.up.x >= 0)
                    {
                        direction = -1;
                    }
                    else
                    {
                        direction = 1;
                    }

                    float spawnPointX = hitbox.bounds.center.x + hitbox.bounds.extents.x * Mathf.Cos(transform.rotation.z) * direction;

                    enterWaterEffects.transform.SetPositionAndRotation(new Vector2(spawnPointX, 0f), Quaternion.Euler(Vector3.zero));

                    enterWaterEffects.SetActive(true);

                    if (loopSound.isValid())
                    {
                        AudioSingletonScript.Instance.StopAndReleaseEventInstance(loopSound);
                    }
                    // The impact sound replaces the attack sound, which is released first.
                    loopSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_yellow_sword_impact);
                    RuntimeManager.AttachInstanceToGameObject(loopSound, gameObject, false);
                    loopSound.start();

                    // The delay before UpThrust is measured from this first ground contact.
                    Invoke(nameof(UpThrust), TairaBoss.tairaData.yellowSwordDelayForSecond);
                }
            }
        }
    }

    private void ReturnToPool()
    {
        if (TairaBoss != null && gameObject != null)
        {
            if (loopSound.isValid())
            {
                loopSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }

            // Effect groups that were detached during the attack are re-parented under the sword
            // so they return to the pool with it.
            antecipationWaterEffects[0].transform.parent.parent = transform;
            enterWaterEffects.transform.parent = transform;
            exitWaterEffects.transform.parent = transform;

            TairaBoss.ReturnToPool(gameObject);
        }
    }
}
