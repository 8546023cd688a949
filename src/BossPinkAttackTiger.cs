/*
 * Runs the tiger attack state. Enter puts the boss below the arena at the target's x, clamped to
 * the stomp range, and starts the tiger transformation on the cat object. The state finishes after
 * a fixed out-of-screen time. Exit starts the tiger cooldown only when the bullet script's static
 * flag says the tiger hit the player.
 */
using UnityEngine;

public class BossPinkAttackTiger : BossPinkState
{
    public BossPinkAttackTiger(BossPink bossPink, BossPinkSM bossPinkSM, BossPinkData bossPinkData, string animBoolName) : base(bossPink, bossPinkSM, bossPinkData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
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

        float workFloat = Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x, bossPinkData.stompMinX, bossPinkData.stompMaxX);

        // The y of -10 keeps the boss out of view while the cat performs the attack.
        bossPink.transform.position = new Vector3(workFloat, -10, bossPink.transform.position.z);
        bossPink.CatReference.TigerTransformation();
    }

    public override void Exit()
    {
        base.Exit();

        // The flag is cleared here so the next tiger attack starts unset. When the player was not
        // hit, the cooldown start time is left unchanged.
        if (BossPinkBasicBulletScript.tigerHasHitPlayer)
        {
            BossPinkBasicBulletScript.tigerHasHitPlayer = false;
            bossPink.TigerCooldownStartTime = Time.time;
        }
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // The state ends purely on time, measured from startTime.
        if (Time.time >= startTime + bossPinkData.tigerOutOfScreenTime)
        {
            isSkillDone = true;
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }
}
