/*
 * Handles death for the boss, with work beyond the base state done only for a decoy. On Enter a
 * decoy plays its death sound, and its gravity and velocity are zeroed. It stops taking hits, its
 * tween is stopped, its colliders are turned off, and smoke is spawned from the main boss's pool.
 * The next animation action event then returns the decoy to its pool.
 */
using UnityEngine;
public class BossPurpleDeathState : BossPurpleState
{

    #region CONSTRUCTOR
    public BossPurpleDeathState(BossPurple bossPurple, BossPurpleSM bossPurpleSM, BossPurpleData bossPurpleData, string animBoolName) : base(bossPurple, bossPurpleSM, bossPurpleData, animBoolName)
    {
    }
    #endregion

    #region BossState Functions
    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (bossPurple.isDecoy)
        {
            // Happens on the action event rather than at once, so the death animation can play up
            // to that point.
            PurpleDecoyScript.ReturnDecoyToPool(bossPurple);
        }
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

        if (bossPurple.isDecoy)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.purpleDecoyDeath, bossPurple.transform.position);
            bossPurple.RB.gravityScale = 0;
            bossPurple.SetVelocityZero();
            bossPurple.CanTakeHit = false;
            bossPurple.KillCurrentTweenIfNotNull();

            // Switched to a trigger and then disabled, so the dying decoy no longer blocks or
            // pushes the player.
            bossPurple.SetBossPlayerColliderShouldBeTriggerTo(true);

            bossPurple.BossCollider.enabled = false;
            bossPurple.bossPlayerColliderScript.bossPlayerCollider.enabled = false;

            // Pooled through mainBossPurple, not the decoy itself, which goes back to its pool
            // soon after.
            BossPurple.mainBossPurple.ActivateObjectFromPool(bossPurpleData.decoyDeathSmoke, bossPurple.transform.position,
                    Quaternion.Euler(0f, bossPurple.transform.rotation.eulerAngles.y, 0f));
        }
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }
    #endregion
}
