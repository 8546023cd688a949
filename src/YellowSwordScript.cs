/*
 * Drives the yellow boss's flying sword. Public calls from the boss start a slash, thrust or
 * flurry, Update decides each frame when the approach turns into the attack animation, and
 * FixedUpdate sets the Rigidbody2D velocity to currentVelocity times directionVector. That speed
 * comes, in order of priority, from the hurt curve while YellowSwordHurtboxScript.swordIsHurting
 * is set, from a fixed escape speed while touching ground, or from the slash travel and slowdown
 * curves while approaching. DOTween moves held in CurrentSwordTween handle the thrust, unsticking
 * and intro. FinishAttack resets the shared state and stamps the boss cooldowns.
 */
using System.Collections.Generic;
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using Random = UnityEngine.Random;

public class YellowSwordScript : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem thrustAntecipationParticles = default;
    [SerializeField]
    private SpriteRenderer swordSpriteRenderer = default;
    [SerializeField]
    public Transform auxTransform = default;
    [SerializeField]
    private Collider2D thisCollider = default;
    /// <summary>
    /// Ground colliders the idle sword overlaps; any entry makes Update steer it away from the
    /// first one.
    /// </summary>
    private readonly List<Collider2D> groundColliderList = new List<Collider2D>();
    public BossYellow bossYellow;
    public Animator anim;
    /// <summary>
    /// curveTime counts seconds since the current travel or slowdown phase began; currentVelocity
    /// is the speed along directionVector.
    /// </summary>
    private float curveTime, currentVelocity;
    private bool isSlashing, isThrusting, isFlurrying, isAimingThrust, thrustHasStarted;
    private Vector2 directionVector;
    private Vector3 currentTarget;
    private Rigidbody2D rb;
    private UnityEngine.ParticleSystem.MainModule mainModule;
    public bool isApproachingTarget;
    public bool NewAttackWithHitbox { get; set; }
    public DG.Tweening.Tween CurrentSwordTween { get; set; }
    public bool IsStuck { get; private set; }
    public bool IsGettingAwayFromGround { get; private set; }
    public bool IsDecelerating { get; private set; }
    public float SwordHurtCurveTime { get; set; }
    private int currentBossFightIndex;
    /// <summary>
    /// currentSwordMoveAngle is in radians; facingDirection is 1 or -1 and changes only through
    /// Flip.
    /// </summary>
    private float currentSwordMoveAngle, swordHurtCurveDuration, facingDirection;
    private EventInstance thrustEventInstance, slashEventInstance, flurryEventInstance;
    /// <summary>
    /// Index of the next flurry cut; position and angleInDegrees carry the previous cut's values
    /// into the next one.
    /// </summary>
    private int flurryCounter;
    private Vector2 position;
    private float angleInDegrees;

    private void Awake()
    {
        this.rb = GetComponent<Rigidbody2D>();
        this.anim = GetComponent<Animator>();
        this.bossYellow = FindObjectOfType<BossYellow>();
        this.NewAttackWithHitbox = false;
        this.isSlashing = false;
        this.isThrusting = false;
        this.facingDirection = 1f;
        this.IsDecelerating = false;
        this.isApproachingTarget = false;
        this.thrustHasStarted = false;
        this.currentBossFightIndex = DataSingleton.BossFightLevel - 1;
        // swordHurtCurve must have keys; its last key's time is how long the hurt knockback lasts.
        Keyframe auxKeyframe = this.bossYellow.bossYellowData.swordHurtCurve[this.bossYellow.bossYellowData.swordHurtCurve.length - 1];
        this.swordHurtCurveDuration = auxKeyframe.time;
    }

    private void Start()
    {
        // Each FMOD instance is created once and reused. set3DAttributes only places it at
        // creation, so the attack code attaches it to this object before each start.
        if (!this.thrustEventInstance.isValid())
        {
            this.thrustEventInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowSword_Thrust);
            this.thrustEventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(this.gameObject.transform));
        }
        if (!this.flurryEventInstance.isValid())
        {
            this.flurryEventInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowSwordFlurry_Swing);
            this.flurryEventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(this.gameObject.transform));
        }
        if (!this.slashEventInstance.isValid())
        {
            this.slashEventInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowSword_Slash);
            this.slashEventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(this.gameObject.transform));
        }
    }

    private void Update()
    {
        if (!GameMaster.IsFightingBoss)
        {
            // Outside a boss fight the sword hides itself and skips every other step.
            gameObject.SetActive(false);
            return;
        }
        if (this.groundColliderList.Count > 0)
        {
            this.IsGettingAwayFromGround = true;
            // Only the first overlapping ground collider is used.
            Vector2 closestPoint = this.groundColliderList[0].ClosestPoint(transform.position);
            float angleToGetAwayFromGround;
            // A closest point on top of the sword means its center is inside the collider, where
            // no away direction exists, so it heads for mandalaFrenzyReturnPosition instead.
            if (Vector2.Distance(closestPoint, transform.position) <= 0.01f)
            {
                closestPoint = this.bossYellow.bossYellowData.mandalaFrenzyReturnPosition;
                angleToGetAwayFromGround = Mathf.Atan2(closestPoint.y - transform.position.y, closestPoint.x - transform.position.x);
            }
            else
            {
                // Points from the ground's closest point to the sword, straight away from the
                // surface.
                angleToGetAwayFromGround = Mathf.Atan2(transform.position.y - closestPoint.y, transform.position.x - closestPoint.x);
            }
            this.SetSwordMoveAngle(angleToGetAwayFromGround);
        }
        else if (this.IsGettingAwayFromGround)
        {
            this.IsGettingAwayFromGround = false;
        }
        // Attack flurry
        if (this.isFlurrying && !this.IsDecelerating)
        {
            // The flurry switches from approach to swing once the sword is within
            // swordFlurryMinDistance of the target fixed by the last UpdateTarget; IsDecelerating
            // then keeps this from firing again.
            if (Vector2.Distance(this.transform.position, this.currentTarget) <= this.bossYellow.bossYellowData.swordFlurryMinDistance)
            {
                FMODUnity.RuntimeManager.AttachInstanceToGameObject(this.flurryEventInstance, this.gameObject);
                this.flurryEventInstance.start();
                this.anim.SetBool("flurry", true);
                this.IsDecelerating = true;
                this.curveTime = 0f;
            }
        }
        // Attack slash
        if (this.isSlashing && !this.IsDecelerating && this.currentVelocity >= this.bossYellow.bossYellowData.swordSlashMinVelocityToAttack)
        {
            // The slash fires when the aux point is within the configured x and y distances of the
            // target, or when travel has lasted swordSlashMaxTravelTime. Either way the speed must
            // first have reached swordSlashMinVelocityToAttack.
            if ((Mathf.Abs(this.auxTransform.position.x - this.currentTarget.x) <= this.bossYellow.bossYellowData.swordSlashDistanceFromPlayerToAtk.x &&
                Mathf.Abs(this.auxTransform.position.y - this.currentTarget.y) <= this.bossYellow.bossYellowData.swordSlashDistanceFromPlayerToAtk.y) ||
                this.curveTime >= this.bossYellow.bossYellowData.swordSlashMaxTravelTime)
            {
                // Play slash sound
                FMODUnity.RuntimeManager.AttachInstanceToGameObject(this.slashEventInstance, this.gameObject);
                this.slashEventInstance.start();

                this.anim.SetBool("slash", true);
                this.IsDecelerating = true;
                // Resetting curveTime restarts the clock that swordSlashSlowdownCurve is sampled
                // on in FixedUpdate.
                this.curveTime = 0f;
                // Rotates the sword so it always faces the opposite direction to the target
                this.FaceTarget();
            }
        }
        // Thrust aiming
        if (isAimingThrust)
        {
            this.UpdateTarget();
            // While aiming, the target and move direction are refreshed every frame.
            this.currentSwordMoveAngle = Mathf.Atan2(this.currentTarget.y - transform.position.y, this.currentTarget.x - transform.position.x);
            this.directionVector.Set(Mathf.Cos(this.currentSwordMoveAngle), Mathf.Sin(this.currentSwordMoveAngle));
            // Get target direction
            Vector3 vectorToTarget = (this.currentTarget - transform.position).normalized;
            // Get target angle
            Quaternion q = Quaternion.LookRotation(Vector3.forward, vectorToTarget);
            // Add aim angle
            Quaternion quaternionToFaceTarget = Quaternion.Euler(0, 0, q.eulerAngles.z + bossYellow.bossYellowData.swordThrustAimAddedAngle);
            // Rotate sword to find the target
            Quaternion finalQuaternion = Quaternion.RotateTowards(transform.rotation, quaternionToFaceTarget, bossYellow.bossYellowData.swordThrustAimSpeed * Time.deltaTime);
            // Rotation goes through the Rigidbody2D. RotateTowards caps each frame at
            // swordThrustAimSpeed times deltaTime degrees, so a speed of 180 at 60 fps turns 3
            // degrees per frame.
            this.rb.SetRotation(finalQuaternion);
        }
        else if (this.isThrusting && !this.thrustHasStarted)
        {
            // When sword is close to target, activate thrust
            if (Vector2.Distance(transform.position, this.currentTarget) <= bossYellow.bossYellowData.swordThrustMinDistance)
            {
                anim.SetBool("thrust", true);
                this.IsDecelerating = true;
                // thrustHasStarted keeps this block from running again until Thrust resets it.
                this.thrustHasStarted = true;
                this.curveTime = 0f;
                this.thrustAntecipationParticles.gameObject.SetActive(true);
                FMODUnity.RuntimeManager.AttachInstanceToGameObject(this.thrustEventInstance, this.gameObject);
                this.thrustEventInstance.start();
            }
        }
    }

    private void Flip()
    {
        // Turning 180 degrees about Y mirrors the sword; facingDirection records the result.
        this.facingDirection *= -1;
        transform.Rotate(0f, 180f, 0f);
    }

    // Method to rotate the sword so it always faces the opposite direction to the target
    public void FaceTarget()
    {
        // Flips when the first enemy target lies on the side the sword faces, so facing 1 with the
        // target to its left switches to -1. The shared target list must not be empty.
        if ((this.facingDirection == 1f && GameMaster.CurrentTargetForEnemiesList[0].position.x < transform.position.x) ||
            (this.facingDirection == -1f && GameMaster.CurrentTargetForEnemiesList[0].position.x > transform.position.x))
        {
            Flip();
        }
    }

    private void UpdateTarget()
    {
        // Element 0 of the shared target list is the target for every attack in this class.
        this.currentTarget = GameMaster.CurrentTargetForEnemiesList[0].position;
    }

    private void FixedUpdate()
    {
        if (YellowSwordHurtboxScript.swordIsHurting)
        {
            // Hurt speed follows swordHurtCurve over time. Once that time reaches the last key's
            // time, the flag clears and normal movement resumes on the next step.
            this.SwordHurtCurveTime += Time.deltaTime;
            this.currentVelocity = this.bossYellow.bossYellowData.swordHurtCurve.Evaluate(SwordHurtCurveTime);
            if (this.SwordHurtCurveTime >= this.swordHurtCurveDuration)
            {
                YellowSwordHurtboxScript.swordIsHurting = false;
                this.SwordHurtCurveTime = 0;
            }
        }
        else
        {
            if (this.IsGettingAwayFromGround)
            {
                // The ground escape uses a fixed speed along the angle Update set.
                this.currentVelocity = this.bossYellow.bossYellowData.swordGetAwayFromGroundSpeed;
            }
            else if (this.isApproachingTarget)
            {
                this.curveTime += Time.deltaTime;
                if (this.IsDecelerating)
                {
                    // Multiplying on every step compounds: a curve value of 0.9 cuts the speed by
                    // 10 percent per step. Below 0.05 the approach ends, and the next step sets
                    // the velocity to 0.
                    this.currentVelocity *= this.bossYellow.bossYellowData.swordSlashSlowdownCurve.Evaluate(this.curveTime);
                    if (this.currentVelocity <= 0.05f)
                    {
                        this.isApproachingTarget = false;
                    }
                }
                else
                {
                    // Move sword towards player
                    this.UpdateTarget();
                    // Travel aims at the target raised by swordSlashTravelAddedYDistance and then
                    // turned by swordSlashRotationIncreaseInRadians. The speed follows
                    // swordSlashTravelCurve from the start of the approach.
                    this.currentSwordMoveAngle = Mathf.Atan2(this.currentTarget.y + this.bossYellow.bossYellowData.swordSlashTravelAddedYDistance - transform.position.y, this.currentTarget.x - transform.position.x)
                        + this.bossYellow.bossYellowData.swordSlashRotationIncreaseInRadians;
                    this.directionVector.Set(Mathf.Cos(this.currentSwordMoveAngle), Mathf.Sin(this.currentSwordMoveAngle));
                    this.currentVelocity = bossYellow.bossYellowData.swordSlashTravelCurve.Evaluate(curveTime);
                }
            }
            else
            {
                // With no hurt, escape or approach, the sword holds still.
                this.currentVelocity = 0;
            }
        }
        this.rb.velocity = this.currentVelocity * this.directionVector;
    }
    public void SwordSlash()
    {
        // Calls made while a slash is already running are ignored.
        if (!isSlashing)
        {
            // Pushes the cooldown start 99 s ahead while the slash runs; FinishAttack then sets it
            // to the current time.
            this.bossYellow.SlashCooldownStartTime = Time.time + 99f;
            this.curveTime = 0;
            this.isSlashing = true;
            this.IsDecelerating = false;
            this.UpdateTarget();
            this.isApproachingTarget = true;
            this.currentSwordMoveAngle = Mathf.Atan2(this.currentTarget.y + this.bossYellow.bossYellowData.swordSlashTravelAddedYDistance - transform.position.y, this.currentTarget.x - transform.position.x)
                + this.bossYellow.bossYellowData.swordSlashRotationIncreaseInRadians;
            this.directionVector.Set(Mathf.Cos(this.currentSwordMoveAngle), Mathf.Sin(this.currentSwordMoveAngle));
        }
    }

    public void Thrust()
    {
        if (!this.isThrusting)
        {
            // The thrust starts level and uses the slash's approach path, including its added
            // height and angle offset.
            this.transform.rotation = Quaternion.Euler(Vector3.zero);
            this.bossYellow.ThrustCooldownStartTime = Time.time + 99f;
            this.curveTime = 0;
            this.isThrusting = true;
            this.thrustHasStarted = false;
            this.IsDecelerating = false;
            this.UpdateTarget();
            this.isApproachingTarget = true;
            this.currentSwordMoveAngle = Mathf.Atan2(this.currentTarget.y + this.bossYellow.bossYellowData.swordSlashTravelAddedYDistance - transform.position.y, this.currentTarget.x - transform.position.x)
                + this.bossYellow.bossYellowData.swordSlashRotationIncreaseInRadians;
            this.directionVector.Set(Mathf.Cos(this.currentSwordMoveAngle), Mathf.Sin(this.currentSwordMoveAngle));
        }
    }

    public void SetAimThrustTrue()
    {
        this.isAimingThrust = true;
    }

    public void SetAimThrustFalse()
    {
        this.isAimingThrust = false;
        // Ending the aim also hides the anticipation particles.
        this.thrustAntecipationParticles.gameObject.SetActive(false);
    }

    public void AttackThrust()
    {
        int layerMask = this.bossYellow.bossYellowData.whatIsGround;

        // Casts from the aux point along the sword's local down, up to 30 units, against the
        // whatIsGround layers only.
        var auxHit = Physics2D.Raycast(this.auxTransform.position, -this.transform.up, 30f, layerMask, 0f, float.MaxValue);

        Vector3 targetPosition = auxHit.point;
        // Degrees from the impact point back to the sword; subtracting 90 turns the particles' up
        // axis toward the sword.
        float thrustAngle = Mathf.Atan2(this.transform.position.y - targetPosition.y, this.transform.position.x - targetPosition.x) * Mathf.Rad2Deg;
        // Duration scales with distance: a multiplier of 0.05 and 10 units to the hit point gives
        // 0.5 s.
        float time = this.bossYellow.bossYellowData.swordThrustTimeMultiplier * Vector2.Distance(this.transform.position, targetPosition);

        // Any running tween is killed first so only this move drives the transform.
        this.KillCurrentTweenIfNotNull();
        this.CurrentSwordTween = this.transform.DOMove(targetPosition, time).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            this.thrustEventInstance.keyOff();
            this.bossYellow.ActivateObjectFromPool(this.bossYellow.bossYellowData.swordThrustHitGroundParticles, targetPosition, Quaternion.Euler(0, 0, thrustAngle - 90));
            // The sword stays stuck until UnstuckSword runs, and hurt knockback is skipped while
            // stuck.
            this.IsStuck = true;
            this.CurrentSwordTween = null;
            this.FinishAttack();
            this.anim.SetBool("thrust", false);
            this.anim.SetTrigger("trigger");
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowSword_ThrustImpact, this.transform.position);
        });
    }

    public void UnstuckSword()
    {
        this.KillCurrentTweenIfNotNull();
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowSword_ThrustRemove, transform.position);
        // Pulls the sword to its aux point in 0.3 s, then levels its Z tilt over 0.5 s while
        // keeping its Y facing. IsStuck clears only when both tweens finish.
        this.CurrentSwordTween = this.transform.DOMove(this.auxTransform.position, 0.3f).SetEase(Ease.OutCirc).OnComplete(() =>
        {
            this.CurrentSwordTween = this.transform.DORotate(new Vector3(0, this.transform.rotation.eulerAngles.y, 0), 0.5f).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                this.IsStuck = false;
                this.anim.SetTrigger("trigger");
                this.CurrentSwordTween = null;
                // Stops the thrust sound, which was only keyed off at impact.
                thrustEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            });
        });
    }

    public void SwordFlurry()
    {
        if (!this.isFlurrying)
        {
            // The flurry starts with the normal approach travel; Update switches to the swing once
            // the sword is close.
            this.UpdateTarget();
            this.isApproachingTarget = true;
            this.isFlurrying = true;
            this.flurryCounter = 0;
        }
    }

    public void SpawnFlurryCut()
    {
        if (this.flurryCounter == 0)
        {
            // The first cut resets the shared hit flag so the new flurry can hit again, and fixes
            // the spot at the player's position.
            YellowFlurryCutScript.flurryCutAlreadyHitPlayer = false;
            this.angleInDegrees = Random.Range(-15f, 15f);
            this.position = GameMaster.CurrentTargetForEnemiesList[0].position;
        }
        else if (this.flurryCounter == 1)
        {
            // The second cut is rotated 50 to 140 degrees from the first: a first angle of -10
            // gives 40 to 130.
            this.angleInDegrees = Random.Range(this.angleInDegrees + 50f, this.angleInDegrees + 140f);
        }
        else if (this.flurryCounter == 2)
        {
            // The third cut takes a fresh angle and moves the spot by a unit-length offset in a
            // random direction.
            this.angleInDegrees = Random.Range(-160f, -20f);
            float addedDistanceAngle = Random.Range(0f, 360f);
            Vector2 finalCutDistance = new Vector2(Mathf.Cos(addedDistanceAngle), Mathf.Sin(addedDistanceAngle));
            this.position.Set(this.position.x + finalCutDistance.x, this.position.y + finalCutDistance.y);
        }

        // Counters above 2 match no branch and reuse the last angle and spot.
        this.bossYellow.ActivateObjectFromPool(this.bossYellow.bossYellowData.swordFlurryCutObj, this.position, Quaternion.Euler(0, 0, this.angleInDegrees));
        this.flurryCounter++;
    }

    public void SetNewAttackWithHitboxTrue()
    {
        this.NewAttackWithHitbox = true;
    }

    public void SetNewAttackWithHitboxFalse()
    {
        this.NewAttackWithHitbox = false;
    }

    public bool CheckIfSwordIsUsingAttack()
    {
        // True while any of the three attacks runs, including its approach phase.
        return this.isSlashing || this.isThrusting || this.isFlurrying;
    }

    public void FinishAttack()
    {
        // Only the first active attack, checked in slash, thrust, flurry order, is ended and has
        // its cooldown stamped; the resets below always run.
        if (this.isSlashing)
        {
            this.bossYellow.SlashCooldownStartTime = Time.time;
            this.isSlashing = false;
            this.slashEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
        else if (this.isThrusting)
        {
            this.bossYellow.ThrustCooldownStartTime = Time.time;
            this.isThrusting = false;
            this.thrustEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
        else if (this.isFlurrying)
        {
            this.bossYellow.FlurryCooldownStartTime = Time.time;
            this.isFlurrying = false;
            this.flurryEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }

        this.thrustAntecipationParticles.gameObject.SetActive(false);
        this.anim.SetBool("slash", false);
        this.anim.SetBool("thrust", false);
        this.anim.SetBool("flurry", false);
        this.anim.SetBool("stuck", false);
        this.anim.ResetTrigger("trigger");
        // Clearing this blocks further player hits until an attack sets it again.
        this.SetNewAttackWithHitboxFalse();
        this.curveTime = 0;
        this.isApproachingTarget = false;
        this.IsDecelerating = false;
        this.isAimingThrust = false;
    }

    // Used by the boss intro
    public void MoveSwordToIntroPosition()
    {
        this.KillCurrentTweenIfNotNull();

        int playerSide;
        // Mirrors the intro spot to the player's side: with swordAfterIntroPosition (4, 2) and the
        // player at x = -3, the sword goes to (-4, 2). A player at x = 0 counts as left.
        if (this.bossYellow.Player.playerPositionVirtual.position.x > 0)
        {
            playerSide = 1;
        }
        else
        {
            playerSide = -1;
        }

        Vector2 auxPositionVec = new Vector2(this.bossYellow.bossYellowData.swordAfterIntroPosition.x * playerSide, this.bossYellow.bossYellowData.swordAfterIntroPosition.y);

        this.CurrentSwordTween = transform.DOMove(auxPositionVec, 1f).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            this.CurrentSwordTween = null;
        });
    }

    /// <summary>
    /// Takes the angle in radians and stores its unit vector, which FixedUpdate scales by
    /// currentVelocity.
    /// </summary>
    public void SetSwordMoveAngle(float angle)
    {
        this.currentSwordMoveAngle = angle;
        this.directionVector.Set(Mathf.Cos(this.currentSwordMoveAngle), Mathf.Sin(this.currentSwordMoveAngle));
    }

    public void KillCurrentTweenIfNotNull()
    {
        if (this.CurrentSwordTween != null)
        {
            // Kill doesn't clear the reference, so it is nulled here to mark that no tween is
            // running.
            this.CurrentSwordTween.Kill();
            this.CurrentSwordTween = null;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Bounces only during hurt knockback, while no attack or approach is running.
        if (this.bossYellow.RelicsAreActive && !this.isApproachingTarget)
        {
            if (YellowSwordHurtboxScript.swordIsHurting && !this.CheckIfSwordIsUsingAttack() && collision.gameObject.CompareTag("GroundTag"))
            {
                float auxOffset = 0;
                // If the ground's closest point is within 0.2 vertically, auxOffset becomes 1.5.
                // Otherwise the angle just flips sign, mirroring the vertical part of the motion,
                // so 0.5 rad becomes -0.5.
                if (Mathf.Abs(collision.ClosestPoint(transform.position).y - transform.position.y) < 0.2f)
                {
                    auxOffset = 1.5f;
                }
                // With auxOffset 1.5 the angle becomes 3 minus itself, so 0.5 rad becomes 2.5.
                this.currentSwordMoveAngle = (2 * auxOffset) - this.currentSwordMoveAngle;
                this.directionVector.Set(Mathf.Cos(this.currentSwordMoveAngle), Mathf.Sin(this.currentSwordMoveAngle));
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Ground is collected only while the sword is idle and not stuck, so attacks and the
        // thrust impact don't start the escape.
        if (this.bossYellow.RelicsAreActive && !this.isApproachingTarget && !this.CheckIfSwordIsUsingAttack() && !this.IsStuck)
        {
            if (collision.gameObject.CompareTag("GroundTag") && !this.groundColliderList.Contains(collision))
            {
                this.groundColliderList.Add(collision);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Removed on exit when the collider is on the ground layer; once the list is empty, Update
        // ends the escape.
        if (collision.gameObject.layer == (int)GameMaster.Layers.GroundLayer && this.groundColliderList.Contains(collision))
        {
            this.groundColliderList.Remove(collision);
        }
    }
}
