/*
 * Runs the sheathing step that releases phantom cuts. Enter plays a sound and, when mark stacks
 * exist, shows phantom-cut particles and plays a pre-finish sound. The action event spawns a
 * phantom cut when stacks remain and sets the HUD animator modifier to 3. Each logic tick turns
 * the boss to the player, and the finish event marks the skill done.
 */
using UnityEngine;

public class BossBlueSwordOutState : BossBlueState
{

    public BossBlueSwordOutState(BossBlue bossBlue, BossBlueSM bossBlueSM, BossBlueData bossBlueData, string animBoolName)
        : base(bossBlue, bossBlueSM, bossBlueData, animBoolName)
    {

    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        // Stacks are read again here rather than reusing Enter's check, so the spawn depends on
        // the count when the event fires.
        if (BossBlueMarkScript.instance.BlueMarkStacks > 0)
        {
            bossBlue.phantomCutsHudAnimator.SetInteger("modifier", 3);
            BossBlueMarkScript.instance.SpawnPhantomCut(true);
        }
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

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.blueSwordOut, bossBlue.blueVirtualPosition.position);

        if (BossBlueMarkScript.instance.BlueMarkStacks > 0)
        {
            bossBlue.swordInPhantomCutsParticles.SetActive(true);
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.bluePhantomCutsPreFinish, bossBlue.blueVirtualPosition.position);
        }
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // Runs every logic tick, so the boss keeps tracking the player for the whole state.
        bossBlue.FacePlayer();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }

}
