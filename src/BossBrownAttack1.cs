using UnityEngine;

public class BossBrownAttack1 : BossBrownState
{
    float curveTime;
    float curveDuration;

    /// <summary>
    /// False until the action event fires and again after the dash stops. While false,
    /// PhysicsUpdate holds the boss still.
    /// </summary>
    bool isDashing;

    int playerHealthBeforeAttack;

    float minX;
    float maxX;

    public BossBrownAttack1(BossBrown bossBrown, BossBrownSM bossBrownSM, BossBrownData bossBrownData, string animBoolName) : base(bossBrown, bossBrownSM, bossBrownData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        isDashing = true;

        bossBrown.SetBossPlayerColliderShouldBeTriggerTo(true);

        GameMaster.gameMasterStaticRef.QueueShakeCamera(bossBrown.bossBrownData.crushingClawShakeIntensity, bossBrown.bossBrownData.crushingClawShakeDuration, 1);
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        if (bossBrown.Player.PlayerHealth.PlayerCurrentHealth < playerHealthBeforeAttack)
        {
            bossBrown.ResetFury(true);
        }
        else
        {
            bossBrown.IncreaseFuryStacksMissedAttack();
        }

        isSkillDone = true;
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_CrushingClaw, bossBrown.transform.position);

        // The dash lasts until the time of the curve's last key. This requires the curve to have
        // at least one key.
        curveDuration = bossBrownData.crushingClawCurve.keys[bossBrownData.crushingClawCurve.keys.Length - 1].time;

        bossBrown.BossCurrentDamage = bossBrownData.crushingClawDamage;

        isDashing = false;
        curveTime = 0;

        playerHealthBeforeAttack = bossBrown.Player.PlayerHealth.PlayerCurrentHealth;

        // The limits are absolute x positions. For example, a boss at 0 with the left wall 6 away,
        // the right wall 4 away and a minimum of 1 gives minX -5 and maxX 3.
        minX = bossBrown.transform.position.x - bossBrown.CheckDistanceToWallLeft() + bossBrownData.minDistanceFromWall;
        maxX = bossBrown.transform.position.x + bossBrown.CheckDistanceToWallRight() - bossBrownData.minDistanceFromWall;
    }

    public override void Exit()
    {
        base.Exit();

        // Stamped on leaving the state, whether or not the dash ran to completion.
        bossBrown.CrushingClawStartTime = Time.time;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        if (isDashing)
        {
            curveTime += Time.deltaTime;

            // The curve value is used as a speed and signed by the facing direction.
            bossBrown.SetVelocityX(bossBrownData.crushingClawCurve.Evaluate(curveTime) * bossBrown.FacingDirection);

            // The stop test runs after the velocity is set, so the final step still moves at the
            // curve's speed. Only the wall limit on the facing side is checked.
            if (curveTime >= curveDuration || (bossBrown.FacingDirection == -1 && bossBrown.transform.position.x <= minX) || (bossBrown.FacingDirection == 1 && bossBrown.transform.position.x >= maxX))
            {
                isDashing = false;

                bossBrown.SetBossPlayerColliderShouldBeTriggerTo(false);
            }
        }
        else
        {
            // Before the action event and after the dash ends, the velocity is zeroed every
            // physics step.
            bossBrown.SetVelocityZero();
        }
    }
}
