using UnityEngine;

/// <summary>
/// Fight intro, entered from BossYellow.StartYellowFight once the relics are chosen: the boss
/// rises to its start height while the player walks in and points the sword. After
/// bossIntroDelayToSetRelics the relics come alive (the sword flies to its place beside the player
/// and the jewels start spinning), and the intro's action event lets the player's intro finish.
/// The fight starts once the relics are set and gameplay inputs are back, which also covers a
/// retry of the same kami, where the player has no intro.
/// </summary>
public class BossYellowIntroState : BossYellowState
{
    private bool relicsAreSet;

    public BossYellowIntroState(BossYellow bossYellow, BossYellowSM bossYellowSM, BossYellowData bossYellowData, string animBoolName) : base(bossYellow, bossYellowSM, bossYellowData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        PlayerIntroState.canTransitionAnimation = true;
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

        relicsAreSet = false;
        bossYellow.MoveBossToStartPosition();
    }

    public override void Exit()
    {
        base.Exit();

        bossYellow.FightStartTime = Time.time;

        if (Object.FindObjectOfType<MusicManagerScript>() != null)
        {
            Object.FindObjectOfType<MusicManagerScript>().StartMusic();
        }
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (!relicsAreSet && Time.time >= startTime + bossYellowData.bossIntroDelayToSetRelics)
        {
            relicsAreSet = true;
            SetRelics();
        }

        // StartYellowFight and the walk-in turn the inputs off; the player's intro (or, on a
        // retry, the end of the walk-in) turns them back on.
        if (relicsAreSet && !bossYellow.IsMoving && GameMaster.GameplayInputsAreActive && !isExitingState)
        {
            isSkillDone = true;
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        bossYellow.SetVelocityZero();
    }

    private void SetRelics()
    {
        bossYellow.RelicsAreActive = true;

        if (bossYellow.UnlockedSwordSlash)
        {
            bossYellow.yellowSword.MoveSwordToIntroPosition();
        }
        if (bossYellow.UnlockedJewelsOrbit)
        {
            bossYellow.yellowJewels.SetAllJewelsPositionsToDefault();
        }
    }
}
