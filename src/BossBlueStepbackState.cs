/*
 * Runs the boss's backstep: Enter sets a shared flag and plays a start sound, and the animation's
 * action event hops the boss backward with a DOTween jump. During the hop, gravity is zeroed and
 * the boss-player collider is a trigger. When the tween completes, it plays a finish sound, clears
 * the tween reference and fires the animator "trigger". The finish event marks the skill done, and
 * Exit stops any running hop and restores gravity.
 */
using DG.Tweening;
using UnityEngine;

public class BossBlueStepbackState : BossBlueState
{
    private Vector3 targetPosition;
    /// <summary>
    /// Static, so every instance reads the same value; it sets both the hop length and its
    /// duration.
    /// </summary>
    public static float stepBackDistance;
    /// <summary>
    /// Set true on every Enter; nothing in this file sets it back to false.
    /// </summary>
    public static bool alreadyStepbacked = false;

    public BossBlueStepbackState(BossBlue bossBlue, BossBlueSM bossBlueSM, BossBlueData bossBlueData, string animBoolName)
        : base(bossBlue, bossBlueSM, bossBlueData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        bossBlue.KillCurrentTweenIfNotNull();

        // Moves against the facing direction: x = 10, distance 3 and facing 1 gives 7; facing -1
        // gives 13.
        targetPosition.Set(bossBlue.transform.position.x - stepBackDistance * bossBlue.FacingDirection, bossBlue.transform.position.y, bossBlue.transform.position.z);

        // Keeps the rigidbody from pulling the boss down while the tween drives the position; Exit
        // restores it.
        bossBlue.RB.gravityScale = 0;

        bossBlue.SetBossPlayerColliderShouldBeTriggerTo(true);
        // Duration grows with distance: for example, base 0.2 + 3 × 0.1 gives 0.5 seconds.
        bossBlue.CurrentTween = bossBlue.transform.DOJump(targetPosition, jumpPower: 0.5f, numJumps: 1, duration: bossBlueData.stepBackBaseDuration + stepBackDistance * bossBlueData.stepBackDurationDistanceMultiplier).SetEase(Ease.OutSine).OnComplete(() =>
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.blueBackstep_Finish, bossBlue.blueVirtualPosition.position);

            // Cleared before the trigger so a later kill call does not act on the finished tween.
            bossBlue.CurrentTween = null;
            bossBlue.Anim.SetTrigger("trigger");
        });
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

        alreadyStepbacked = true;

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.blueBackstep_Start, bossBlue.blueVirtualPosition.position);
    }

    public override void Exit()
    {
        base.Exit();

        // Leaving mid-hop stops the tween so it cannot keep moving the boss in the next state.
        bossBlue.KillCurrentTweenIfNotNull();
        bossBlue.ResetGravity();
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
