/*
 * Runs the quick kick. Enter sets the kick damage, snapshots the player's health and plays the
 * kick sound, and the action trigger shakes the camera. The finish trigger resets fury on a hit or
 * adds a miss stack, then marks the skill done.
 */
using UnityEngine;

public class BossBrownAttack4 : BossBrownState
{
    private int playerHealthBeforeAttack;
    public BossBrownAttack4(BossBrown bossBrown, BossBrownSM bossBrownSM, BossBrownData bossBrownData, string animBoolName) : base(bossBrown, bossBrownSM, bossBrownData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
        GameMaster.gameMasterStaticRef.QueueShakeCamera(bossBrown.bossBrownData.quickKickShakeIntensity, bossBrown.bossBrownData.quickKickShakeDuration, CameraShakeController.ShakeTween.StartsInThephase);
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
        bossBrown.BossCurrentDamage = bossBrownData.quickKickDamage;
        playerHealthBeforeAttack = bossBrown.Player.PlayerHealth.PlayerCurrentHealth;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_Kick, bossBrown.transform.position);
    }

    public override void Exit()
    {
        base.Exit();
        bossBrown.QuickKickStartTime = Time.time;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }

    /// <summary>
    /// Casts a 2D ray from the boss along transform.right for the configured length against the
    /// ground layers. The hit result converts to true only when a collider was hit, so a wall
    /// within range in front of the boss counts as near.
    /// </summary>
    public bool CheckIfNearWall()
    {
        return Physics2D.Raycast(bossBrown.transform.position, bossBrown.transform.right, bossBrownData.quickKickNearWallCheckLength, bossBrownData.whatIsGround);
    }
}
