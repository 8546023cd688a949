/*
 * Runs the boss's rush. Entering sets rush damage, player push values and shield hits while the
 * boss stands still. The animation action event then starts the charge, makes the player collider
 * a trigger and starts a looping rush sound. Each physics step drives the boss at rush speed in
 * its facing direction until it comes within the minimum distance of a wall. That switches to the
 * shield-break state and, from a set fight level, adds collapse rocks and a wave.
 */
using FMOD.Studio;
using UnityEngine;

public class BossOrangeAttack7 : BossOrangeState
{
    /// <summary>
    /// False from Enter until the action event, so during the wind-up the boss is held in place.
    /// </summary>
    private bool isMoving;
    /// <summary>
    /// Kept across entries: it is created only when not already valid, and on exit it is stopped
    /// rather than released, so later rushes reuse it.
    /// </summary>
    private EventInstance rushSoundLoopInstance;

    public BossOrangeAttack7(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName) : base(bossOrange, bossOrangeSM, bossOrangeData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        isMoving = true;
        bossOrange.SetBossPlayerColliderShouldBeTriggerTo(true);

        if (!rushSoundLoopInstance.isValid())
        {
            rushSoundLoopInstance = AudioSingletonScript.Instance.CreateEventInstance(bossOrange.fmodEventsData.fmodBossData.orange_Rush_Loop);
        }

        FMODUnity.RuntimeManager.AttachInstanceToGameObject(rushSoundLoopInstance, bossOrange.gameObject);

        rushSoundLoopInstance.start();
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        isMoving = false;


        bossOrange.BossCurrentDamage = bossOrangeData.rushDamage;
        bossOrange.ShouldPushPlayer = true;
        bossOrange.CurrentPushSpeed = bossOrangeData.rushPushSpeed;
        bossOrange.CurrentPushDuration = bossOrangeData.rushPushDuration;
        bossOrange.HittingWithShield = true;

        AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orange_Rush_Start, bossOrange.orangeVirtualPosition.position);
    }

    public override void Exit()
    {
        base.Exit();
        bossOrange.SetBossPlayerColliderShouldBeTriggerTo(false);

        if (rushSoundLoopInstance.isValid())
        {
            rushSoundLoopInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // Once a state change has begun, the wall check stops firing.
        if (!isExitingState)
        {
            if (bossOrange.CheckDistanceToWall() < bossOrangeData.minDistanceFromWalls)
            {
                bossOrange.BossOrangeSM.ChangeState(bossOrange.BossOrangeShieldBreakState);

                // This still runs after ChangeState within the same call, so the collapse spawns
                // as the shield break begins; the rock range from data is truncated to int, so 2.9
                // becomes 2.
                if (DataSingleton.BossFightLevel >= bossOrangeData.passiveCollapseMinLvToUse && !bossOrange.IsSpawningCollapseProjectiles)
                {
                    bossOrange.SpawnAddedAttackRocks((int)bossOrangeData.RushCollapseMinAndMaxRocks.x, (int)bossOrangeData.RushCollapseMinAndMaxRocks.y);

                    Vector2 pos = new Vector2(bossOrange.transform.position.x + (bossOrangeData.rushCollapseWaveOffsets.x * bossOrange.FacingDirection), bossOrange.transform.position.y + bossOrangeData.rushCollapseWaveOffsets.y);

                    AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orange_PassiveCollapse, pos);
                    bossOrange.ActivateObjectFromPool(bossOrangeData.collapseWaveObj, pos, Quaternion.Euler(0f, bossOrange.transform.rotation.eulerAngles.y, 0));
                }
            }
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        if (isMoving)
        {
            // With rush speed 12 and facing -1 the X velocity is -12, moving left.
            bossOrange.SetVelocityX(bossOrangeData.rushSpeed * bossOrange.FacingDirection);
        }
        else
        {
            bossOrange.SetVelocityZero();
        }
    }
}
