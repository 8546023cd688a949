/*
 * Runs the boss's teleport-explosion attack as one state of its state machine. Enter turns off
 * gravity and starts the teleport sound and ground fire. Each animation action event moves one
 * step through the attack, tracked by a counter. LogicUpdate brings the boss back to the floor
 * once a fixed time has passed. Exit restores gravity and starts the attack's cooldown.
 */
using DG.Tweening;
using UnityEngine;

public class CrimsonAtkTeleportExplosion : BossCrimsonState
{
    /// <summary>
    /// Set once the boss has come back, so the return in LogicUpdate runs only once per entry.
    /// </summary>
    bool returned;
    /// <summary>
    /// Spawn position shared between the action triggers and the return in LogicUpdate. Its x is
    /// whatever the latest action trigger stored.
    /// </summary>
    Vector2 pos;
    /// <summary>
    /// Counts animation action events since Enter. Only the first two events do anything.
    /// </summary>
    int counter;
    public CrimsonAtkTeleportExplosion(BossCrimson bossCrimson, BossCrimsonSM bossCrimsonSM, BossCrimsonData bossCrimsonData, string animBoolName)
        : base(bossCrimson, bossCrimsonSM, bossCrimsonData, animBoolName)
    {
    }
    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        // First event: the boss moves off-screen vertically, and a projectile spawns above the
        // first target. Its x is clamped to the arena, so a target past the max edge gets the max
        // width.
        if (counter == 0)
        {
            bossCrimson.transform.position = new Vector2(bossCrimson.transform.position.x, bossCrimsonData.teleportOutOfScreenPositionY);

            pos.Set(Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x, bossCrimsonData.crimsonArenaMinWidthForBossMovement, bossCrimsonData.crimsonArenaMaxWidthForBossMovement), bossCrimsonData.teleportExplosionObjHeight);
            // The projectile modifier is a static shared by every projectile, so it has to be set
            // before this spawn.
            BossCrimsonBasicProjectileScript.staticProjectileModifier = BossCrimsonBasicProjectileScript.JadeProjectileState.teleportExplosion;
            bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, pos, Quaternion.Euler(0, 0, 0)).GetComponent<BossCrimsonBasicProjectileScript>();
        }
        else if (counter == 1)
        {
            // Second event: the effects spawn at the boss's virtual x and current y. This also
            // overwrites pos.x, which the return uses later.
            pos.Set(bossCrimson.bossVirtualPosition.position.x, bossCrimson.transform.position.y);
            bossCrimson.ActivateObjectFromPool(bossCrimsonData.teleportExplosionEffects, pos, Quaternion.Euler(0, 0, 0));

            bossCrimson.GameMaster.QueueShakeCamera(bossCrimsonData.teleportExplosionShakeIntensityAndDuration.x, bossCrimsonData.teleportExplosionShakeIntensityAndDuration.y, 1);

        }
        // Increments on every event, so events after the second fall through without doing
        // anything.
        counter++;
    }
    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }
    public override void DoChecks()
    {
        base.DoChecks();
    }
    public override void Enter()
    {
        base.Enter();

        // Reset on each entry so a repeated attack starts again from the first event and can
        // return again.
        counter = 0;
        returned = false;

        // Gravity is zero so the boss does not fall while off-screen. Exit restores it.
        bossCrimson.RB.gravityScale = 0;

        AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeTeleport_Start, bossCrimson.transform.position);
        bossCrimson.groundFireScript.TeleportIn();
    }

    public override void Exit()
    {
        base.Exit();

        bossCrimson.ResetGravity();
        bossCrimson.TeleportExplosionCooldownStartTime = Time.time;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // Measured from startTime. If teleportExplosionBossTimeToReturn passes before the second
        // event, the boss lands at the target-based x instead of the virtual x.
        if (!returned && Time.time >= startTime + bossCrimsonData.teleportExplosionBossTimeToReturn)
        {
            returned = true;
            bossCrimson.Anim.SetTrigger("trigger");

            pos.Set(pos.x, bossCrimsonData.crimsonArenaFloorHeight);
            bossCrimson.transform.position = pos;

            AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeTeleport_Teleport, bossCrimson.transform.position);
            bossCrimson.FacePlayer();
            bossCrimson.groundFireScript.TeleportOut();
            // Static flag read by the hub state, so the boss's next teleport is skipped after this
            // one.
            BossCrimsonHubState.skipTeleport = true;
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }
}
