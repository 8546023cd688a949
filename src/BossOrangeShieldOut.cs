using UnityEngine;

/// <summary>
/// Lowers the shield before an attack made without it. The hub comes here when one of those attacks
/// is wanted; when the animation ends, ChangeToAppropriateShieldOutAttack picks which one.
/// </summary>
public class BossOrangeShieldOut : BossOrangeState
{
    public BossOrangeShieldOut(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName) : base(bossOrange, bossOrangeSM, bossOrangeData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        if (!isExitingState)
        {
            bossOrange.HideShield();
            ChangeToAppropriateShieldOutAttack();
        }
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        bossOrange.DeactivateShield();
        bossOrange.PlayShieldFadeSound();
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

        bossOrange.SetVelocityZero();
    }

    /// <summary>
    /// Picks the shield-out attack with the hub's own conditions, in the hub's order: collapse
    /// (health below collapseBossHealthMultiplierToUse), devour (after the lick, with the stacks
    /// ready), parry (from parryMinLvToUse, with the target at least parryMinPlayerDistanceToUse away,
    /// never twice in a row), whiskers (from whiskersMinLvToUse, with the hub's roll for the
    /// target's range), and the shockwave otherwise. The hub's RandomFactor still holds the roll that
    /// sent the boss here.
    /// </summary>
    public void ChangeToAppropriateShieldOutAttack()
    {
        int level = DataSingleton.BossFightLevel;
        float distance = GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossOrange.transform.position.x);
        int randomFactor = bossOrange.BossOrangeHubState.RandomFactor;
        bool closeRange = distance <= 2.5f || bossOrange.CheckDistanceToWall() <= bossOrangeData.shieldPressMinDistanceFromWall + 0.01f;

        if (level >= bossOrangeData.collapseMinLvToUse && BossBarScript.BossCurrentHP <= BossBarScript.BossMaxHealth * bossOrangeData.collapseBossHealthMultiplierToUse && bossOrange.CheckCollapseCooldown())
        {
            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack4);
        }
        else if (BossOrangeLickState.alreadyLicked && bossOrange.PlayerDevourStacks >= bossOrangeData.devourStacksToReady && bossOrange.CheckDevourCooldown())
        {
            bossOrangeSM.ChangeState(bossOrange.BossOrangeDevour);
        }
        else if (level >= bossOrangeData.parryMinLvToUse && bossOrangeSM.CurrentState != bossOrange.BossOrangeParry && bossOrange.CheckParryCooldown() && distance >= bossOrangeData.parryMinPlayerDistanceToUse)
        {
            bossOrangeSM.ChangeState(bossOrange.BossOrangeParry);
        }
        else if (level >= bossOrangeData.whiskersMinLvToUse && bossOrange.CheckWhiskersCooldown() && ((closeRange && randomFactor <= 50) || (!closeRange && distance <= 4.5f && randomFactor > 50)))
        {
            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack3);
        }
        else
        {
            bossOrangeSM.ChangeState(bossOrange.BossOrangeAttack1);
        }
    }
}
