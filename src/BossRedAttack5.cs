/*
 * Runs a backward step: the boss moves opposite its facing, with shadow clones and an after-image.
 * When the animation finishes, the next attack is picked from the horizontal distance to the first
 * enemy target. Exit stops movement, disables the clones, restores the collider, turns toward the
 * player and stamps the step cooldown.
 */
using UnityEngine;

public class BossRedAttack5 : BossRedState
{
    private FMOD.Studio.EventInstance soundInstance;

    public BossRedAttack5(BossRed bossRed, BossRedSM bossRedSM, BossRedData bossRedData, string animBoolName) : base(bossRed, bossRedSM, bossRedData, animBoolName)
    {
    }
    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        isSkillDone = true;

        // Distance bands: 3 or less goes to BossRedAttack0 and increments SlashCounter, and over 6
        // goes to BossRedAttack2. Anything between is the medium case. The two farther cases reset
        // SlashCounter to 0.
        if (Mathf.Abs(GameMaster.CurrentTargetForEnemiesList[0].position.x - bossRed.RB.position.x) <= 3f)
        {
            //Close
            bossRedSM.ChangeState(bossRed.BossRedAttack0);
            bossRed.BossRedHubState.SlashCounter++;
        }
        else if (Mathf.Abs(GameMaster.CurrentTargetForEnemiesList[0].position.x - bossRed.RB.position.x) > 6f)
        {
            //Far
            bossRedSM.ChangeState(bossRed.BossRedAttack2);
            bossRed.BossRedHubState.SlashCounter = 0;
        }
        else
        {
            // Random.Range(0, 4) returns 0 to 3, so this picks BossRedAttack3 three times in four,
            // or always while the player is in its shield state. A distance of 4.5, for example,
            // lands here.
            if(Random.Range(0, 4) < 3 || bossRed.Player.StateMachine.CurrentState == bossRed.Player.ShieldState)
            {
                //Medium
                bossRedSM.ChangeState(bossRed.BossRedAttack3);
            }
            else
            {
                //Far
                bossRedSM.ChangeState(bossRed.BossRedAttack2);
            }
            bossRed.BossRedHubState.SlashCounter = 0;
        }
    }
    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        bossRed.ShadowCloneActivate();

        // The ray points along -FacingDirection, the same way ApplyMovement moves. If ground is
        // closer than the wall check distance, the boss flips first so the step goes the other
        // way. A miss returns a hit with distance 0, which also passes this test.
        if (Physics2D.Raycast(bossRed.transform.position, Vector2.left * bossRed.FacingDirection,
            99f, bossRedData.whatIsGround).distance < bossRedData.phantomStepDistanceToCheckWall)
        {
            bossRed.Flip();
        }

        // The after-image is spawned at the starting position before any velocity is applied.
        BossRed.firstBossRed.ActivateObjectFromPool(bossRedData.afterImagePrefab, bossRed.transform.position,
            Quaternion.Euler(0f, bossRed.transform.rotation.eulerAngles.y, 0f));
        bossRed.SetBossPlayerColliderShouldBeTriggerTo(true);

        ApplyMovement();
        bossRed.AttackDirection = bossRed.FacingDirection;

        if (!soundInstance.isValid())
        {
            soundInstance = AudioSingletonScript.Instance.CreateEventInstance(bossRed.fmodEventsData.fmodBossData.redPhantomStep);
        }
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(soundInstance, bossRed.gameObject);
        soundInstance.start();

    }

    public override void Exit()
    {
        base.Exit();

        bossRed.ShadowCloneDisable();
        bossRed.SetVelocityZero();
        bossRed.SetBossPlayerColliderShouldBeTriggerTo(false);
        bossRed.FacePlayer();
        bossRed.StartShadowMovesDelay();
        BossRed.firstBossRed.ShadowStepCooldownStartTime = Time.time;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }

    private void ApplyMovement()
    {
        bossRed.SetVelocityX(bossRedData.redPhantomStepImpulseX * bossRed.FacingDirection * -1f);
    }

}
