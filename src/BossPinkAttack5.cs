/*
 * Runs the dash attack state. Enter teleports the boss to the ground at LastTeleportPosX and
 * starts a looping sound. The animation action event starts the dash. PhysicsUpdate then sets
 * horizontal speed from rasenganCurve until the curve's last key time. At buffed levels,
 * LogicUpdate drops trail bullets at fixed spacing along the path. The finish event stores the end
 * x and starts the cooldown.
 */
using FMODUnity;
using UnityEngine;

public class BossPinkAttack5 : BossPinkState
{
    /// <summary>
    /// Set by the action event and cleared when the curve runs out. PhysicsUpdate and LogicUpdate
    /// both read it.
    /// </summary>
    bool isDashing;
    float curveTime;
    /// <summary>
    /// Total dash length in curve time, taken from the last key.
    /// </summary>
    float curveDuration;
    /// <summary>
    /// X of the most recent trail spawn. Each new trail is placed one spacing further in the facing
    /// direction.
    /// </summary>
    float lastTrailSpawnPositionX;

    Vector2 workVector;

    FMOD.Studio.EventInstance soundLoop;

    public BossPinkAttack5(BossPink bossPink, BossPinkSM bossPinkSM, BossPinkData bossPinkData, string animBoolName) : base(bossPink, bossPinkSM, bossPinkData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        // Starts one spacing behind the boss, so the very first LogicUpdate check passes and the
        // first trail spawns at the dash start point.
        lastTrailSpawnPositionX = bossPink.transform.position.x - bossPinkData.buffRasenganMinDistanceToSpawnTrail * bossPink.FacingDirection;
        isDashing = true;

        // The boss is a trigger to the player during the dash; the end of the curve or Exit resets
        // this.
        bossPink.SetBossPlayerColliderShouldBeTriggerTo(true);

        //dash
        if (DataSingleton.BossFightLevel >= bossPinkData.buffRasenganMinLv)
        {
            bossPink.gameMaster.QueueShakeCamera(bossPinkData.bulletCastShakeIntensity, bossPinkData.bulletCastShakeDuration);
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        bossPink.LastTeleportPosX = bossPink.transform.position.x;
        bossPink.Attack5CooldownStartTime = Time.time;
        isSkillDone = true;
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        // Reads the last key of the curve, so the curve must have at least one key.
        curveDuration = bossPinkData.rasenganCurve.keys[bossPinkData.rasenganCurve.keys.Length - 1].time;
        curveTime = 0;
        isDashing = false;
        bossPink.BossCurrentDamage = bossPinkData.rasenganDamage;
        bossPink.transform.position = new Vector3(bossPink.LastTeleportPosX, bossPinkData.teleportGroundHeight, bossPink.transform.position.z);
        bossPink.FacePlayer();
        // trail (disappear) particles
        bossPink.TeleportOutParticles();

        if (DataSingleton.BossFightLevel >= bossPinkData.buffRasenganMinLv)
        {
            soundLoop = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_Rasengan_Buffed);
        }
        else
        {
            soundLoop = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_Rasengan);
        }

        RuntimeManager.AttachInstanceToGameObject(soundLoop, bossPink.gameObject);
        soundLoop.start();
    }

    public override void Exit()
    {
        base.Exit();

        AudioSingletonScript.Instance.StopAndReleaseEventInstance(soundLoop);
        bossPink.SetBossPlayerColliderShouldBeTriggerTo(false);
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // Trails are only dropped while dashing and at levels at or above the buff threshold.
        if (isDashing && DataSingleton.BossFightLevel >= bossPinkData.buffRasenganMinLv)
        {
            // trail attack
            if (Mathf.Abs(bossPink.transform.position.x - lastTrailSpawnPositionX) >= bossPinkData.buffRasenganMinDistanceToSpawnTrail)
            {
                lastTrailSpawnPositionX += bossPinkData.buffRasenganMinDistanceToSpawnTrail * bossPink.FacingDirection;

                workVector.Set(lastTrailSpawnPositionX, bossPinkData.buffRasenganTrailSpawnHeight);
                BossPinkBasicBulletScript.currentStaticBulletType = BossPinkBasicBulletScript.pinkBulletType.BuffedRasenganTrail;
                bossPink.ActivateObjectFromPool(bossPinkData.basicBulletObj, workVector, Quaternion.Euler(0, 0, 0));
            }
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        if (isDashing)
        {
            curveTime += Time.deltaTime;
            // Curve value times facing gives signed x speed. A value of 12 while facing left gives
            // -12.
            bossPink.SetVelocityX(bossPinkData.rasenganCurve.Evaluate(curveTime) * bossPink.FacingDirection);

            if (curveTime >= curveDuration)
            {
                isDashing = false;
                bossPink.SetBossPlayerColliderShouldBeTriggerTo(false);
            }
        }
        else
        {
            // Keeps the boss still before the dash starts and after it ends.
            bossPink.SetVelocityZero();
        }
    }

    public bool CheckIfValidTeleportPosition()
    {
        // The target distance is passed as both the minimum and the maximum, so the spot lies at
        // exactly that distance from the target, within the arena teleport bounds.
        return bossPink.TryGetValidTeleportX(bossPink.LastTeleportPosX, GameMaster.CurrentTargetForEnemiesList[0].position.x, bossPinkData.minArenaTeleportX, bossPinkData.maxArenaTeleportX, bossPinkData.minTeleportDistanceFromPrevious, bossPinkData.rasenganDistanceFromTargetX, bossPinkData.rasenganDistanceFromTargetX, true);
    }
}
