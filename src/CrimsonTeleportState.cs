using UnityEngine;

/// <summary>
/// Teleport between hub visits: the boss vanishes, reappears on the arena floor at the spot the hub
/// picks (UpdateTeleportTargetPosition), and goes back to the hub marked as already teleported, so
/// the hub then chooses an attack. When the hub has set scorchingDashTeleport, the boss reappears
/// at one of the two scorching dash start positions instead, and the hub follows with the dash.
/// </summary>
public class CrimsonTeleportState : BossCrimsonState
{
    /// <summary>
    /// Static, set by the hub before a teleport that leads to the scorching dash, and cleared by the
    /// dash and by the attacks that must not be followed by it.
    /// </summary>
    public static bool scorchingDashTeleport;

    private int counter;

    public CrimsonTeleportState(BossCrimson bossCrimson, BossCrimsonSM bossCrimsonSM, BossCrimsonData bossCrimsonData, string animBoolName) : base(bossCrimson, bossCrimsonSM, bossCrimsonData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (counter == 0)
        {
            Vector2 targetPosition;
            if (scorchingDashTeleport)
            {
                float dashStartX = Random.Range(0, 2) == 0 ? bossCrimsonData.scorchingDashSpawnPositionsX.x : bossCrimsonData.scorchingDashSpawnPositionsX.y;
                targetPosition = new Vector2(dashStartX, bossCrimsonData.crimsonArenaFloorHeight);
            }
            else
            {
                targetPosition = bossCrimson.BossCrimsonHubState.UpdateTeleportTargetPosition();
            }

            bossCrimson.transform.position = targetPosition;
            AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeTeleport_Teleport, bossCrimson.transform.position);
            bossCrimson.FacePlayer();
            bossCrimson.groundFireScript.TeleportOut();
        }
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

        counter = 0;
        bossCrimson.SetVelocityZero();
        AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeTeleport_Start, bossCrimson.transform.position);
        bossCrimson.groundFireScript.TeleportIn();
    }

    public override void Exit()
    {
        base.Exit();

        // The hub's Exit cleared this flag when it sent the boss here.
        BossCrimsonHubState.alreadyTeleported = true;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }
}
