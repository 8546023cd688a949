/*
 * Runs an attack in which the boss leaves the screen and drops pillars near where the target is
 * heading, then teleports back. `Enter` sets how many pillars are due from health state and phase.
 * The action event spawns one inclined pillar, or a crossed pair above health state 0.
 * `LogicUpdate` spawns delayed extra pillars, then ends the attack after a final delay by
 * teleporting the boss to the hub's chosen position. `pillarsSpawned` and `pillarsToSpawn`
 * together decide when it ends.
 */
using UnityEngine;

public class CrimsonAtkScrollingPillars : BossCrimsonState
{
    private int pillarsToSpawn;
    private int pillarsSpawned;

    private bool waitingForPillar;

    private float lastPillarBarrageTime;
    private int direction;
    /// <summary>
    /// Shared by the action event and the delayed third pillar, so the third lands where the first
    /// pair did.
    /// </summary>
    private Vector2 targetPos;

    public CrimsonAtkScrollingPillars(BossCrimson bossCrimson, BossCrimsonSM bossCrimsonSM, BossCrimsonData bossCrimsonData, string animBoolName) : base(bossCrimson, bossCrimsonSM, bossCrimsonData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        // Only y changes, moving the boss to the off-screen height while it keeps its x.
        bossCrimson.transform.position = new Vector2(bossCrimson.transform.position.x, bossCrimsonData.teleportOutOfScreenPositionY);

        var predictAmount = 0f;

        // Prediction applies only when the first enemy target carries the player tag: it moves by
        // 0.1 or more horizontally, or dodge-rolls in place, which counts as heading toward its
        // facing side.
        if (GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag"))
        {
            if (bossCrimson.Player.rb.velocity.x > 0.1f || (bossCrimson.Player.FacingDirection == 1 && bossCrimson.Player.StateMachine.CurrentState == bossCrimson.Player.DodgeRollState && !PlayerDodgeRollState.playerIsMoving))
            {
                predictAmount = bossCrimsonData.pillarBarrageMaxPredictDistance;
            }
            else if (bossCrimson.Player.rb.velocity.x < -0.1f || (bossCrimson.Player.FacingDirection == -1 && bossCrimson.Player.StateMachine.CurrentState == bossCrimson.Player.DodgeRollState && !PlayerDodgeRollState.playerIsMoving))
            {
                predictAmount = -bossCrimsonData.pillarBarrageMaxPredictDistance;
            }
        }

        // `direction` records which half of the arena the predicted position falls in.
        if (GameMaster.CurrentTargetForEnemiesList[0].position.x + predictAmount < 0f)
        {
            direction = -1;
        }
        else
        {
            direction = 1;
        }

        if (bossCrimson.CrimsonCurrentHealthState == 0)
        {
            // The offset moves the pillar back toward the arena centre from the predicted spot;
            // e.g. target x 5, predict +2, offset 3: direction 1, x = 5 - 3 + 2 = 4, then clamped
            // to the allowed range.
            targetPos.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x - bossCrimsonData.pillarBarrageSinglePillarOffsetX * direction + predictAmount, bossCrimsonData.pillarBarrageSpawnHeight);
        }
        else
        {
            targetPos.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x - bossCrimsonData.pillarBarrageMultiplePillarsOffsetX * direction + predictAmount, bossCrimsonData.pillarBarrageSpawnHeight);
        }

        targetPos.Set(Mathf.Clamp(targetPos.x, bossCrimsonData.pillarBarrageMinMaxPositionX.x, bossCrimsonData.pillarBarrageMinMaxPositionX.y), targetPos.y);

        BossCrimsonBasicProjectileScript.currentJadeProjectileLayerOrder = bossCrimsonData.jadeProjectileMinLayerOrder;
        BossCrimsonBasicProjectileScript.staticProjectileModifier = BossCrimsonBasicProjectileScript.JadeProjectileState.firePillars;
        bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, targetPos, Quaternion.Euler(0f, 0f, bossCrimsonData.pillarBarrageInclinedAngle * direction));

        pillarsSpawned++;

        if (bossCrimson.CrimsonCurrentHealthState > 0)
        {
            BossCrimsonBasicProjectileScript.currentJadeProjectileLayerOrder = bossCrimsonData.jadeProjectileMinLayerOrder + 1;
            // The second pillar leans the opposite way and is drawn one layer above the first,
            // forming a cross.
            bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, targetPos, Quaternion.Euler(0f, 0f, bossCrimsonData.pillarBarrageInclinedAngle * -direction));
            pillarsSpawned++;

            if (bossCrimson.CrimsonCurrentHealthState > 1)
            {
                // Above health state 1 a third pillar is queued for `LogicUpdate` after the
                // third-pillar delay.
                waitingForPillar = true;
            }
        }

        lastPillarBarrageTime = Time.time;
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

        if (bossCrimson.FourthPhaseIsActive)
        {
            // E.g. health state 2 gives three pillars, or four in the fourth phase: two from the
            // action event, then the vertical third and the horizontal fourth.
            pillarsToSpawn = bossCrimson.CrimsonCurrentHealthState + 2;
        }
        else
        {
            pillarsToSpawn = bossCrimson.CrimsonCurrentHealthState + 1;
        }

        pillarsSpawned = 0;

        bossCrimson.RB.gravityScale = 0;

        AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeTeleport_Start, bossCrimson.transform.position);

        bossCrimson.Anim.SetBool("teleportExplosion", false);
        bossCrimson.groundFireScript.TeleportIn();
        BossCrimsonHubState.skipTeleport = true;
        BossCrimsonHubState.skipPillars = true;
    }

    public override void Exit()
    {
        base.Exit();
        bossCrimson.ScrollingPillarsCooldownStartTime = Time.time;
        bossCrimson.SetCanTakeHitToTrue();
        bossCrimson.ResetGravity();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // The third pillar stands vertical at `targetPos`, two layers up; in the fourth phase
        // `waitingForPillar` stays set so that, once three are out, the next pass spawns the fixed
        // horizontal pillar three layers up and stops.
        if (waitingForPillar && Time.time >= lastPillarBarrageTime + bossCrimsonData.pillarBarrageThirdPillarDelay)
        {
            BossCrimsonBasicProjectileScript.staticProjectileModifier = BossCrimsonBasicProjectileScript.JadeProjectileState.firePillars;

            if (pillarsSpawned == 3)
            {
                BossCrimsonBasicProjectileScript.currentJadeProjectileLayerOrder = bossCrimsonData.jadeProjectileMinLayerOrder + 3;
                targetPos = bossCrimsonData.scorchingDashFourthPhasePillarPosition;
                bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, targetPos, Quaternion.Euler(0f, 0f, 90f));
                waitingForPillar = false;
            }
            else
            {
                BossCrimsonBasicProjectileScript.currentJadeProjectileLayerOrder = bossCrimsonData.jadeProjectileMinLayerOrder + 2;
                bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, targetPos, Quaternion.Euler(0f, 0f, 0f));

                if (!bossCrimson.FourthPhaseIsActive)
                {
                    waitingForPillar = false;
                }
            }

            lastPillarBarrageTime = Time.time;
            pillarsSpawned++;
        }
        else if (pillarsSpawned == pillarsToSpawn && Time.time >= lastPillarBarrageTime + bossCrimsonData.pillarBarrageDelayAfterLastPillarToEnd)
        {
            bossCrimson.Anim.SetTrigger("trigger");

            // The boss is placed straight at the hub's teleport target, then turned toward the
            // player.
            bossCrimson.transform.position = bossCrimson.BossCrimsonHubState.UpdateTeleportTargetPosition();

            AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeTeleport_Teleport, bossCrimson.transform.position);

            bossCrimson.FacePlayer();
            bossCrimson.groundFireScript.TeleportOut();
            // Zeroing the target count makes it unequal to the nonzero spawn count, so the end
            // sequence runs once.
            pillarsToSpawn = 0;
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }
}
