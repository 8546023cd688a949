/*
 * Runs a blackout attack: `Enter` places the blackout object above the target's x, clamped to the
 * boss movement range, and shows it. The animation action event activates the debuff, and
 * `activated` records whether that happened before the state left. `Exit` applies a full cooldown
 * after a success, or reports failure and refunds part of the cooldown.
 */
using UnityEngine;

public class CrimsonAtkSearingSpears : BossCrimsonState
{
    private bool activated;

    public CrimsonAtkSearingSpears(BossCrimson bossCrimson, BossCrimsonSM bossCrimsonSM, BossCrimsonData bossCrimsonData, string animBoolName) : base(bossCrimson, bossCrimsonSM, bossCrimsonData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        activated = true;
        bossCrimson.playerJadeBlackout.DebuffActivation();
        // The data vector packs shake intensity in x and duration in y.
        bossCrimson.GameMaster.QueueShakeCamera(bossCrimsonData.blackoutShakeIntensityAndDuration.x, bossCrimsonData.blackoutShakeIntensityAndDuration.y);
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
        activated = false;
        bossCrimson.playerJadeBlackout.transform.position = new Vector2(Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x, bossCrimsonData.crimsonArenaMinWidthForBossMovement, bossCrimsonData.crimsonArenaMaxWidthForBossMovement), bossCrimsonData.blackoutAntecipationHeight);
        bossCrimson.playerJadeBlackout.gameObject.SetActive(true);
    }

    public override void Exit()
    {
        base.Exit();

        // The hub skips its idle time after this attack whether or not the blackout landed.
        BossCrimsonHubState.ignoreIdleTime = true;

        if (activated)
        {
            bossCrimson.AddDelayToDebuffs();
            bossCrimson.BlackoutCooldownStartTime = Time.time;
        }
        else
        {
            bossCrimson.playerJadeBlackout.DebuffFailed();
            // E.g. a 12 s level cooldown with a 0.5 refund multiplier backdates the start by 6 s;
            // the array is indexed by fight level minus one.
            bossCrimson.BlackoutCooldownStartTime = Time.time - bossCrimsonData.searingSpearsCooldownArray[DataSingleton.BossFightLevel - 1] * bossCrimsonData.blackoutFailedCooldownRefundMultiplier; //refund cooldown
        }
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
