/*
 * Drives one orbiting jewel of the yellow boss. It charges a saw attack along a curve, moves by
 * DOTween between two local slots on the shared jewel group, and flies free under physics during
 * ricochet, reflecting off ground and other jewels. Update advances the charge and decides when to
 * start or stop the attack, while FixedUpdate applies spin and ricochet velocity from
 * currentJewelDirectionAngle. JewelHurt, called from the hitbox script, either knocks the jewel
 * away and schedules ReturnToPositionAfterHit or re-aims it mid-ricochet. The static
 * targetPositionIsDefault picks the slot every jewel heads for, and the static attackingJewel
 * holds the first jewel to start an attack.
 */
using DG.Tweening;
using FMODUnity;
using UnityEngine;

public class YellowJewelChildScript : MonoBehaviour
{
    /// <summary>
    /// Degrees per second around z while spinning, applied in FixedUpdate.
    /// </summary>
    [SerializeField] float rotationSpeed = 100;
    /// <summary>
    /// Null is read as no tween moving the jewel, which both the return check in Update and the
    /// ground collider check rely on.
    /// </summary>
    public Tween currentTween;
    /// <summary>
    /// Local offsets on the jewel group, fixed once in Start: the default slot and the accelerate
    /// slot, both along startingJewelAngle.
    /// </summary>
    Vector2 startingLocalPos, accelerateLocalPos;
    public BossYellow bossYellow;
    /// <summary>
    /// Heading in radians used as the ricochet velocity direction in FixedUpdate, rewritten by
    /// hits, bounces and returns.
    /// </summary>
    public float currentJewelDirectionAngle;
    float startingJewelAngle;
    int nextAfterImageIndex;
    /// <summary>
    /// Enabled only while the jewel ricochets detached, and its state also selects which branch
    /// JewelHurt takes.
    /// </summary>
    [SerializeField] Collider2D groundCollider;
    [SerializeField] SpriteRenderer jewelSawChargeIndicator;
    [SerializeField] GameObject trailParticles;
    [SerializeField] YellowJewelHitboxScript jewelHitbox;
    public bool tweenLock;
    public Rigidbody2D rb;
    Animator anim;
    public bool HitboxIsActive;
    public bool isAttacking;
    float attackStartTime;
    public float lastSawTime;
    /// <summary>
    /// Shared by all jewels: true sends a returning jewel to startingLocalPos, false to
    /// accelerateLocalPos.
    /// </summary>
    public static bool targetPositionIsDefault;
    /// <summary>
    /// The slot this jewel last arrived at, which Update compares with targetPositionIsDefault to
    /// decide on a return.
    /// </summary>
    public bool jewelIsInDefaultPos;
    /// <summary>
    /// jewelSawCurveTime runs from 0 up to the last key's time, and the last key's value is the
    /// threshold that starts an attack.
    /// </summary>
    float jewelSawCurveDuration, jewelSawCurveTime, jewelSawCurveMaxValue;
    Vector3 workVector;
    /// <summary>
    /// Time since the last ricochet restart, used to index jewelsRicochetHurtSpeedCurve so that
    /// bounce speed follows the curve.
    /// </summary>
    public float ricochetHurtCurveTime;
    bool jewelsAreSpinning;
    // FMOD and audio
    FMOD.Studio.EventInstance jewelIdleSpinEventInstance, jewelAttackEventInstance;
    bool jewelAttackSoundIsActive;

    private void Awake()
    {
        bossYellow = FindObjectOfType<BossYellow>();
        jewelIsInDefaultPos = true;
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        attackingJewel = null;

        // Needs the charge curve to have at least one key.
        Keyframe lastKey = bossYellow.bossYellowData.jewelsSawChargeCurve[bossYellow.bossYellowData.jewelsSawChargeCurve.length - 1];
        jewelSawCurveDuration = lastKey.time;
        jewelSawCurveMaxValue = lastKey.value;

    }

    private void Start()
    {
        // Gives the angle from this jewel toward the group's centre, so the jewel must already be
        // placed around the group when Start runs.
        SetJewelPositionAngleToCenter();
        startingJewelAngle = currentJewelDirectionAngle;
        // Example: distance 2 and angle 0 give (2, 0); the two slots share the angle and differ
        // only in distance.
        startingLocalPos.Set(bossYellow.bossYellowData.jewelsDefaultPositionDistanceCenter * Mathf.Cos(startingJewelAngle), bossYellow.bossYellowData.jewelsDefaultPositionDistanceCenter * Mathf.Sin(startingJewelAngle));
        accelerateLocalPos.Set(bossYellow.bossYellowData.jewelsAccelerateDistanceFromCenter * Mathf.Cos(startingJewelAngle), bossYellow.bossYellowData.jewelsAccelerateDistanceFromCenter * Mathf.Sin(startingJewelAngle));
        ResetJewelPositionAngle();

        groundCollider.enabled = false;

        // FMOD idle sound
        if (!jewelIdleSpinEventInstance.isValid())
        {
            jewelIdleSpinEventInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowJewels_Idle);
            // The 3D position is set once here, and AttachInstanceToGameObject before each start
            // keeps the sound on the jewel.
            jewelIdleSpinEventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject.transform));
        }
        // FMOD attack sound
        if (!jewelAttackEventInstance.isValid())
        {
            jewelAttackEventInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowJewels_Attack);
            jewelAttackEventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject.transform));
        }
    }

    private void Update()
    {
        if (jewelsAreSpinning) 
        {
            // The trail is switched on once spinning begins and is not switched off anywhere in
            // this script.
            if (!trailParticles.activeSelf) trailParticles.SetActive(true);
        }
     
        // All jewel behaviour below waits until the relics are active and orbit is unlocked.
        if (bossYellow.RelicsAreActive && bossYellow.UnlockedJewelsOrbit)
        {
            ricochetHurtCurveTime += Time.deltaTime;

            // Ground collider
            if (bossYellow.yellowJewels.jewelsAreBouncing)
            {
                // Switches on only when the jewel is detached, not tweening, clear of ground and
                // has no pending return, so it never turns on while already overlapping ground.
                if (!groundCollider.enabled && transform.parent == null && currentTween == null && !jewelHitbox.HitAndHurtbox.IsTouchingLayers(bossYellow.bossYellowData.whatIsGround) && !IsInvoking("ReturnToPositionAfterHit"))
                {
                    groundCollider.enabled = true;
                }
            }
            else if (groundCollider.enabled == true) groundCollider.enabled = false;

            // Saw attack charge
            if ((Vector2.Distance(transform.position, GameMaster.CurrentTargetForEnemiesList[0].position) <= bossYellow.bossYellowData.jewelsMinDistanceToAttack &&
                !bossYellow.yellowJewels.ricochetIsActive ||
                (bossYellow.yellowJewels.accelerateIsActive && transform.parent != null) ||
                bossYellow.yellowJewels.jewelsAreBouncing) &&
                (bossYellow.yellowJewels.jewelsAreBouncing || !bossYellow.yellowJewels.ricochetIsActive))
            {
                // FMOD jewel saw charge sound
                if (!jewelAttackSoundIsActive)
                {
                    jewelAttackSoundIsActive = true;
                    RuntimeManager.AttachInstanceToGameObject(jewelAttackEventInstance, gameObject);
                    jewelAttackEventInstance.start();
                }

                // Charging runs when the target is within jewelsMinDistanceToAttack without
                // ricochet, when accelerating while attached, or when bouncing, and ricochet
                // without bouncing blocks it. The time is capped at the curve duration so it stays
                // on the last key.
                if (jewelSawCurveTime < jewelSawCurveDuration)
                {
                    jewelSawCurveTime += Time.deltaTime;
                }
                else jewelSawCurveTime = jewelSawCurveDuration;
            }
            else if (jewelSawCurveTime > 0)
            {
                if (jewelAttackSoundIsActive)
                {
                    jewelAttackSoundIsActive = false;
                    jewelAttackEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                }

                // Outside those cases the charge drains at the rate it filled and never goes below
                // zero; for example, a 0.5 s charge drains in 0.5 s.
                jewelSawCurveTime = Mathf.Clamp(jewelSawCurveTime - Time.deltaTime, 0, float.MaxValue);
            }
            
            // Stop attack
            if (isAttacking && Vector2.Distance(transform.position, GameMaster.CurrentTargetForEnemiesList[0].position) > bossYellow.bossYellowData.jewelsMinDistanceToAttack &&
                (!bossYellow.yellowJewels.accelerateIsActive || transform.parent == null) &&
                (!bossYellow.yellowJewels.ricochetIsActive || !bossYellow.yellowJewels.jewelsAreBouncing)
                )
            {
                // Stops only once the target is out of range and neither an attached accelerate
                // nor a bouncing ricochet holds the attack. The end time is kept in lastSawTime
                // and the charge restarts from zero.
                lastSawTime = Time.time;
                isAttacking = false;
                SetHitboxDeactivated();
                HitboxIsActive = false;
                anim.SetBool("attack", isAttacking);
                jewelSawCurveTime = 0f;

                if (jewelAttackSoundIsActive)
                {
                    jewelAttackSoundIsActive = false;
                    jewelAttackEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                }

                // Frees the shared attacker slot only if this jewel holds it.
                if (attackingJewel == this) attackingJewel = null;
            }
            // Start attack animation and saw charge
            else if (!isAttacking && bossYellow.bossYellowData.jewelsSawChargeCurve.Evaluate(jewelSawCurveTime) >= jewelSawCurveMaxValue &&
        !bossYellow.IsUsingMandalaFrenzy)
            {
                // Starts once the evaluated charge reaches the last key's value, and never while
                // IsUsingMandalaFrenzy is set.
                StartJewelAttack();
            }

            // Jewel saw charge indicator
            workVector.Set(bossYellow.bossYellowData.jewelsSawChargeCurve.Evaluate(jewelSawCurveTime), bossYellow.bossYellowData.jewelsSawChargeCurve.Evaluate(jewelSawCurveTime), 1);
            // The indicator's x and y scale both equal the current curve value, so it grows as the
            // charge builds.
            jewelSawChargeIndicator.transform.localScale = workVector;

            // Jewel movement
            if (!bossYellow.yellowJewels.jewelsAreBouncing)
            {
                if (currentTween == null)
                {
                    // A jewel whose reached slot differs from the shared target is sent back.
                    // currentTween stays set until that return completes, so the return is not
                    // re-issued on every frame.
                    if (((jewelIsInDefaultPos && !targetPositionIsDefault) || (!jewelIsInDefaultPos && targetPositionIsDefault)))
                    {
                        CancelReturnInvoke();
                        ReturnToPositionAfterHit();
                    }
                }
            }
        }
    }

    public void StartJewelAttack()
    {
        // Only the first jewel to attack claims the static slot, and later jewels attack without
        // replacing it.
        if (attackingJewel == null) attackingJewel = this;
        isAttacking = true;
        attackStartTime = Time.time;
        anim.SetBool("attack", isAttacking);
    }

    public void SetHitboxActive()
    {
        HitboxIsActive = true;
    }

    public void SetHitboxDeactivated()
    {
        HitboxIsActive = false;
    }

    public void ResetJewelPositionAngle()
    {
        currentJewelDirectionAngle = startingJewelAngle;
    }

    public void SetJewelPositionAngleToCenter()
    {
        // Atan2 of group minus jewel is the heading toward the centre; a jewel directly left of
        // the centre gets 0.
        currentJewelDirectionAngle = Mathf.Atan2(bossYellow.yellowJewels.transform.position.y - transform.position.y, bossYellow.yellowJewels.transform.position.x - transform.position.x);
    }

    public void StartJewelSpin()
    {
        anim.SetTrigger("trigger");
        jewelsAreSpinning = true;
        RuntimeManager.AttachInstanceToGameObject(jewelIdleSpinEventInstance, gameObject);
        jewelIdleSpinEventInstance.start();
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so rotationSpeed stays in
        // degrees per second.
        if (jewelsAreSpinning) transform.Rotate(0, 0, rotationSpeed * Time.deltaTime);

        if (bossYellow.yellowJewels.jewelsAreBouncing)
        {
            // Velocity is jewelsRicochetSpeed times the hurt curve at ricochetHurtCurveTime along
            // the heading; speed 10, curve 0.5 and angle 0 give (5, 0). Outside bouncing the body
            // is held still so only tweens move it.
            rb.velocity = bossYellow.bossYellowData.jewelsRicochetSpeed * bossYellow.bossYellowData.jewelsRicochetHurtSpeedCurve.Evaluate(ricochetHurtCurveTime) * new Vector2(Mathf.Cos(currentJewelDirectionAngle), Mathf.Sin(currentJewelDirectionAngle));
        }
        else rb.velocity = Vector2.zero;
    }

    public void JewelHurt(Collider2D attackerCollider)
    {
        // FMOD jewel impact sound
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowJewels_Impact, transform.position);

        // While bouncing with the ground collider on, a hit only re-aims the jewel away from the
        // attacker's centre and restarts the speed curve.
        if (bossYellow.yellowJewels.jewelsAreBouncing && groundCollider.enabled)
        {
            currentJewelDirectionAngle = Mathf.Atan2(jewelHitbox.HitAndHurtbox.bounds.center.y - attackerCollider.bounds.center.y, jewelHitbox.HitAndHurtbox.bounds.center.x - attackerCollider.bounds.center.x);
            ricochetHurtCurveTime = 0;
        }
        else if (!bossYellow.yellowJewels.jewelsAreBouncing && !groundCollider.enabled)
        {
            // While orbiting, the jewel is instead pushed jewelsHurtMoveDistance straight away
            // from the attacker. Any other pairing of the two flags only plays the sound.
            float angle = Mathf.Atan2(jewelHitbox.HitAndHurtbox.bounds.center.y - attackerCollider.bounds.center.y, jewelHitbox.HitAndHurtbox.bounds.center.x - attackerCollider.bounds.center.x);
            Vector2 point = new Vector2(transform.position.x + (Mathf.Cos(angle) * bossYellow.bossYellowData.jewelsHurtMoveDistance), transform.position.y + (Mathf.Sin(angle) * bossYellow.bossYellowData.jewelsHurtMoveDistance));


            // Detaching first keeps the group's own motion from carrying the jewel during the
            // world-space knockback.
            transform.parent = null;

            KillCurrentTweenIfNotNull();
            currentTween = transform.DOMove(point, bossYellow.bossYellowData.jewelsHurtMovementDuration).SetEase(Ease.OutCirc).OnComplete(() => 
            {
                CancelReturnInvoke();
                // The return waits jewelsHurtDelayToReturn after the knockback ends, and
                // cancelling first keeps a single pending return.
                Invoke("ReturnToPositionAfterHit", bossYellow.bossYellowData.jewelsHurtDelayToReturn);
            });
        }
    }

    public void InvokeReturnToPositionAfterHit(float delay)
    {
        // Invoke works by method name, so the string must match ReturnToPositionAfterHit exactly.
        CancelReturnInvoke();
        Invoke("ReturnToPositionAfterHit", delay);
    }

    public void CancelReturnInvoke()
    {
        CancelInvoke("ReturnToPositionAfterHit");
    }

    public void ReturnToPositionAfterHit()
    {
        bool defaultPos;
        // The charge resets, so a returning jewel has to build it up again.
        jewelSawCurveTime = 0;

        KillCurrentTweenIfNotNull();

        // Re-parenting before DOLocalMove makes the target an offset on the group.
        transform.parent = bossYellow.yellowJewels.transform;
        groundCollider.enabled = false;

        Vector2 target;
        float dur;
        Ease e;
        if (targetPositionIsDefault)
        {
            target = startingLocalPos;
            defaultPos = true;
            if (bossYellow.yellowJewels.accelerateIsActive) e = Ease.InOutSine;
            else e = Ease.OutBack;
        }
        else
        {
            target = accelerateLocalPos;
            defaultPos = false;
            e = Ease.OutBack;
        }

        // Duration grows with distance at 0.3 s per unit: a jewel 2 units away takes 0.6 s, and
        // one already in place finishes at once.
        dur = Vector2.Distance(transform.localPosition, target) * 0.3f;
        currentTween = transform.DOLocalMove(target, dur).SetEase(e).OnComplete(() => 
        {
            // If bouncing started during the return, the jewel is aimed at the centre, detached
            // and its ricochet speed curve restarted.
            if (bossYellow.yellowJewels.jewelsAreBouncing)
            {
                SetJewelPositionAngleToCenter();
                transform.parent = null;
                ricochetHurtCurveTime = 0;
            }
            // defaultPos is captured when the return starts, so if the target flag changes
            // mid-tween, Update catches the mismatch afterwards.
            jewelIsInDefaultPos = defaultPos;
            currentTween = null;
        });
    }

    public void GoToAcceleratePosition()
    {   
        KillCurrentTweenIfNotNull();

        transform.parent = bossYellow.yellowJewels.transform;
        // This clears bouncing on the shared group, which changes Update and FixedUpdate for every
        // jewel, not only this one.
        bossYellow.yellowJewels.jewelsAreBouncing = false;
        CancelReturnInvoke();

        // Two chained tweens run: linear out to the accelerate slot, then InOutSine back to the
        // default slot, and jewelIsInDefaultPos is updated at each arrival.
        currentTween = transform.DOLocalMove(accelerateLocalPos, bossYellow.bossYellowData.jewelsAccelerateCurveDuration).SetEase(Ease.Linear).OnComplete(() =>
        {
            jewelIsInDefaultPos = false;
            KillCurrentTweenIfNotNull();
            currentTween = transform.DOLocalMove(startingLocalPos, bossYellow.bossYellowData.jewelsAccelerateAfterCurveBounceDuration).SetEase(Ease.InOutSine).OnComplete(() => 
            {
                jewelIsInDefaultPos = true;
                currentTween = null;
            });
        });


    }


    private void OnTriggerStay2D(Collider2D collision)
    {
        // Reacts to ground, or to another jewel on the miniboss layer tagged YellowJewelTag, but
        // only while ricocheting detached with the ground collider on.
        if (collision.gameObject.layer == (int)GameMaster.Layers.GroundLayer || (collision.gameObject.layer == (int)GameMaster.Layers.MinibossLayer && collision.gameObject.CompareTag("YellowJewelTag")))
        {
            if (bossYellow.yellowJewels.ricochetIsActive && groundCollider.enabled && transform.parent == null)
            {
                // Against another jewel, the new heading points straight away from that jewel's
                // centre.
                if (collision.gameObject.layer == (int)GameMaster.Layers.MinibossLayer) currentJewelDirectionAngle = Mathf.Atan2(transform.position.y - collision.transform.position.y, transform.position.x - collision.transform.position.x);
                else if(CheckIfBounceAngleIsValid(collision))
                {
                    Vector2 closestPoint = collision.ClosestPoint(transform.position);
                    Vector2 dir = (Vector2)transform.position - closestPoint;
                    float normal;
                    // The surface counts as vertical when horizontal separation dominates, else
                    // horizontal, and reflecting about normal n gives 2n minus the heading. A 30°
                    // heading into a wall on the right becomes 150°; a -30° heading onto a floor
                    // becomes 30°.
                    if (Mathf.Abs(dir.y) < Mathf.Abs(dir.x))
                    {
                        normal = Mathf.PI / 2;
                    }
                    else normal = 0f;

                    currentJewelDirectionAngle = (2f * normal) - currentJewelDirectionAngle;
                }

                // Impact sounds are limited to one per 0.3 s, because this callback fires on every
                // physics step while overlapping.
                if (Time.time >= lastImpactSoundTime + 0.3f)
                {
                    lastImpactSoundTime = Time.time;
                    AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowJewels_Impact, transform.position);
                }
            }
        }
    }

    bool CheckIfBounceAngleIsValid(Collider2D otherCollider)
    {
        Vector2 closestPoint = otherCollider.ClosestPoint(transform.position);
        Vector2 dir = (Vector2)transform.position - closestPoint;
        float normal;
        if (Mathf.Abs(dir.y) < Mathf.Abs(dir.x))
        {
            normal = Mathf.PI / 2;
        }
        else normal = 0f;

        float newAngle = (2f * normal) - currentJewelDirectionAngle;
        // Accepts the reflection only if it lies within 90° of the direction from the contact
        // point to the jewel. After turning to 150° off a right wall (away direction 180°), the
        // next stay would reflect back to 30°, which is 150° off, so it is rejected.
        return Mathf.Abs(Mathf.DeltaAngle(Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg, newAngle * Mathf.Rad2Deg)) < 90f;
    }

    public void KillCurrentTweenIfNotNull()
    {
        if (currentTween != null)
        {
            // Killing and then nulling lets callers start a new tween without the old one still
            // driving the transform.
            currentTween.Kill();
            currentTween = null;
        }
    }

    // FMOD
    private void OnDisable()
    {
        // When the jewel is disabled, both sounds stop immediately with no fade.
        jewelIdleSpinEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        jewelAttackEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
    }

    float lastImpactSoundTime;


    // Static
    public static YellowJewelChildScript attackingJewel;
}
