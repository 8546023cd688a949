/*
 * Runs a dash toward the player with shadow clones. The dash ends either when a wall is found
 * ahead or when the animation action event fires, which also flips the boss and sets
 * shouldShortIdle. Exit copies shouldShortIdle into BossRedHubState.skipIdle, so only the
 * action-event ending skips the idle; a wall stop leaves it false.
 */
using UnityEngine;

public class BossRedAttack7 : BossRedState
{
    private bool isDashing;
    private bool shouldShortIdle;

    public BossRedAttack7(BossRed bossRed, BossRedSM bossRedSM, BossRedData bossRedData, string animBoolName) : base(bossRed, bossRedSM, bossRedData, animBoolName)
    {
    }
    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
        isDashing = false;
        shouldShortIdle = true;
        bossRed.Flip();
        // flipX is set after the flip and reset to false in Exit.
        bossRed.SpriteRenderer.flipX = true;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.red_PhantomPush_Push, bossRed.aux.position);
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
        isDashing = true;
        shouldShortIdle = false; 

        bossRed.FacePlayer();
        bossRed.KillCurrentTweenIfNotNull();
        bossRed.ShadowCloneActivate();
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.red_PhantomPush_Start, bossRed.aux.position);
    }

    public override void Exit()
    {
        base.Exit();
        bossRed.Anim.ResetTrigger("trigger");
        bossRed.ShadowCloneDisable();
        bossRed.SpriteRenderer.flipX = false;
        BossRedHubState.skipIdle = shouldShortIdle;
        bossRed.StartShadowMovesDelay();
        BossRed.firstBossRed.ShadowPushCooldownStartTime = Time.time;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
        if (isDashing)
        {
            // The ray runs along transform.right for the configured wall distance against the
            // ground layers; a hit marks the skill done and stops the dash.
            if (Physics2D.Raycast(bossRed.transform.position, bossRed.transform.right,
                bossRedData.shadowPushDistanceFromWallToEnd, bossRedData.whatIsGround))
            {
                isSkillDone = true;
                isDashing = false;
            }
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
        if (isDashing)
        {
            bossRed.SetVelocityX(bossRedData.shadowPushSpeed * bossRed.FacingDirection);
        }
        else
        {
            // Once dashing stops, velocity is zeroed on every physics step until the state exits.
            bossRed.SetVelocityZero();
        }
    }
}
