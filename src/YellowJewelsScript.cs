/*
 * Drives the ring of jewels orbiting the yellow boss. FixedUpdate spins this parent at
 * currentOrbitVelocity, and the Accelerate and Ricochet attacks change that velocity with DOTween
 * before acting on the child jewels. Both attacks share startTime and the single orbit-velocity
 * tween. Update ends whichever attack is active once its total duration has passed, and
 * EndJewelSkill sets the boss cooldown start times and eases the velocity back to the resting
 * value. The static YellowJewelChildScript.targetPositionIsDefault flag tells the child jewels
 * whether to use their default or attack positions.
 */
using DG.Tweening;
using UnityEngine;

public class YellowJewelsScript : MonoBehaviour
{
    [SerializeField] YellowJewelChildScript[] jewels;
    BossYellow bossYellow;
    public bool accelerateIsActive;
    /// <summary>
    /// Degrees per second fed to transform.Rotate each physics step. It starts at the data's
    /// resting velocity and is changed only by the tweens below; the previous tween is killed
    /// first, so only one writes it at a time.
    /// </summary>
    float currentOrbitVelocity;
    Tween currentTransformTween;
    Tween currentOrbitVelocityTween;
    public bool ricochetIsActive;
    public bool jewelsAreBouncing;
    /// <summary>
    /// Time.time when the current attack began, compared in Update against that attack's total
    /// duration.
    /// </summary>
    float startTime;
    private void Awake()
    {
        bossYellow = FindObjectOfType<BossYellow>();
        accelerateIsActive = false;
        ricochetIsActive = false;
        // Reads the boss data here, so a BossYellow must already exist when this object wakes.
        currentOrbitVelocity = bossYellow.bossYellowData.jewelsOrbitRotationVelocity;
    }
    private void Start()
    {
        SetTargetPosToDefault();
    }
    void Update()
    {
        if (GameMaster.IsFightingBoss)
        {
            // && binds tighter than ||, so each flag is paired with its own duration. For example,
            // an accelerate started at 10 with a total duration of 4 ends on the first frame where
            // Time.time >= 14.
            if (accelerateIsActive && Time.time >= startTime + bossYellow.bossYellowData.jewelsAccelerateTotalDuration ||
                ricochetIsActive && Time.time >= startTime + bossYellow.bossYellowData.jewelsRicochetTotalDuration)
            {
                EndJewelSkill();
            }
        }
        else
        {
            // Disabling the ring outside a boss fight also runs OnDisable, which hides every
            // jewel.
            gameObject.SetActive(false);
        }
    }
    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the turn per second
        // matches the velocity.
        transform.Rotate(0, 0, currentOrbitVelocity * Time.deltaTime);
    }
    public bool CheckIfJewelsIsAttacking()
    {
        return accelerateIsActive || ricochetIsActive;
    }
    public void Ricochet()
    {
        if (!ricochetIsActive)
        {
            ricochetIsActive = true;
            for (int i = 0; i < jewels.Length; i++)
            {
                jewels[i].GoToAcceleratePosition();
            }
            YellowJewelChildScript.targetPositionIsDefault = false;
            startTime = Time.time;
            // Stops any running velocity tween so two tweens never write currentOrbitVelocity at
            // once.
            KillCurrentOrbitVelocityTweenIfNotNull();
            // Ricochet slows the orbit to 0 with OutCirc over the accelerate curve duration; the
            // jewels are released only after the ring has stopped.
            currentOrbitVelocityTween = DOTween.To(
            () => { return currentOrbitVelocity; },
            x => { currentOrbitVelocity = x; },
            0, bossYellow.bossYellowData.jewelsAccelerateCurveDuration).
            SetEase(Ease.OutCirc).OnComplete(() =>
            {
                currentOrbitVelocityTween = null;
                for (int i = 0; i < jewels.Length; i++)
                {
                    jewels[i].CancelReturnInvoke();
                    jewels[i].KillCurrentTweenIfNotNull();
                    jewels[i].SetJewelPositionAngleToCenter();
                    jewels[i].ricochetHurtCurveTime = 0;
                    // Unparenting frees each jewel from the ring's rotation and movement so it can
                    // bounce on its own.
                    jewels[i].transform.parent = null;
                }
                jewelsAreBouncing = true;
                if (bossYellow.CheckBlinkCooldown())
                {
                    // Leaves the blink cooldown with one second to go: with a level cooldown C,
                    // start = now − C + 1, so now − start = C − 1. Level 1 reads index 0.
                    bossYellow.BlinkCooldownStartTime = Time.time - bossYellow.bossYellowData.blinkCooldownArray[DataSingleton.BossFightLevel - 1] + 1;
                }
            });
        }
    }
    public void Accelerate()
    {
        if (!accelerateIsActive)
        {
            for (int i = 0; i < jewels.Length; i++)
            {
                jewels[i].GoToAcceleratePosition();
            }
            startTime = Time.time;
            accelerateIsActive = true;
            YellowJewelChildScript.targetPositionIsDefault = false;
            KillCurrentOrbitVelocityTweenIfNotNull();
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowJewels_Accelerate,transform.position);
            // Accelerate ramps the velocity up with InSine. On completion the children go back to
            // their default targets while the ring keeps spinning fast until Update ends the
            // skill.
            currentOrbitVelocityTween = DOTween.To(
            () => { return currentOrbitVelocity; },
            x => { currentOrbitVelocity = x; },
            bossYellow.bossYellowData.jewelsAccelerateOrbitVelocity, bossYellow.bossYellowData.jewelsAccelerateCurveDuration)
            .SetEase(Ease.InSine).OnComplete(() =>
            {
                currentOrbitVelocityTween = null;
                SetTargetPosToDefault();
                if (bossYellow.CheckBlinkCooldown())
                {
                    bossYellow.BlinkCooldownStartTime = Time.time - bossYellow.bossYellowData.blinkCooldownArray[DataSingleton.BossFightLevel - 1] + 1;
                }
            });
        }
    }
    /// <summary>
    /// Accelerate is checked first, so if both flags are set, only accelerateIsActive is cleared on
    /// this call.
    /// </summary>
    void EndJewelSkill()
    {
        KillCurrentOrbitVelocityTweenIfNotNull();
        if (accelerateIsActive)
        {
            accelerateIsActive = false;
            bossYellow.AccelerateCooldownStartTime = Time.time;
        }
        else if (ricochetIsActive)
        {
            ricochetIsActive = false;
            bossYellow.RicochetCooldownStartTime = Time.time;
            YellowJewelChildScript.targetPositionIsDefault = true;
            for (int i = 0; i < jewels.Length; i++)
            {
                // Marks each jewel as out of its default position so it travels back there.
                jewels[i].jewelIsInDefaultPos = false;
            }
            jewelsAreBouncing = false;
            if (bossYellow.CheckAccelerateCooldown())
            {
                // Same formula as the blink cooldown, but it leaves the accelerate cooldown with
                // two seconds remaining.
                bossYellow.AccelerateCooldownStartTime = Time.time - bossYellow.bossYellowData.jewelsAccelerateCooldownArray[DataSingleton.BossFightLevel - 1] + 2;
            }
        }

        // Runs for both branches and eases the velocity back to the resting orbit speed over the
        // return duration.
        currentOrbitVelocityTween = DOTween.To(
        () => { return currentOrbitVelocity; },
        x => { currentOrbitVelocity = x; },
        bossYellow.bossYellowData.jewelsOrbitRotationVelocity, bossYellow.bossYellowData.jewelsAccelerateOrbitReturnDuration)
        .SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentOrbitVelocityTween = null;
        });
    }
    public void SetTargetPosToDefault()
    {
        YellowJewelChildScript.targetPositionIsDefault = true;
    }
    public void DetachJewelsFromBossParent()
    {
        transform.parent = null;
    }
    public void SetAllJewelsPositionsToDefault()
    {
        for (int i = 0; i < jewels.Length; i++)
        {
            jewels[i].CancelReturnInvoke();
            jewels[i].ReturnToPositionAfterHit();
            jewels[i].StartJewelSpin();
        }
    }
    public void AttachJewelsToBossParent()
    {
        KillCurrentTransformTweenIfNotNull();
        transform.parent = bossYellow.yellowVirtualPosition;
        // Parenting comes first so that local zero is the boss's virtual position. The duration
        // scales with distance: a multiplier of 0.2 over 10 units gives 2 seconds.
        currentTransformTween = transform.DOLocalMove(Vector2.zero,
        bossYellow.bossYellowData.jewelsReattachTimeMultiplier * Vector2.Distance(transform.position, bossYellow.yellowVirtualPosition.position)).
        SetEase(Ease.InOutSine).OnComplete(() =>
        {
            currentTransformTween = null;
        });
    }
    void KillCurrentTransformTweenIfNotNull()
    {
        if (currentTransformTween != null)
        {
            currentTransformTween.Kill();
            currentTransformTween = null;
        }
    }
    void KillCurrentOrbitVelocityTweenIfNotNull()
    {
        if (currentOrbitVelocityTween != null)
        {
            currentOrbitVelocityTween.Kill();
            currentOrbitVelocityTween = null;
        }
    }
    void OnDisable()
    {
        for (int i = 0; i < jewels.Length; i++)
        {
            // Unity's overloaded != treats destroyed objects as null, so those entries are
            // skipped.
            if (jewels[i] != null)
                jewels[i].gameObject.SetActive(false);
        }
    }
}
