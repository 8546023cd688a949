/*
 * Runs a jumping attack. Entry plays a start sound and resets the per-use flags. The first
 * animation action event launches the boss with an X and Y velocity and starts a jump sound
 * attached to it. The update loops then watch the fall to arm landing, and fire the landing
 * effects once per use. Landing needs counter above zero, so touching ground before the launch
 * event does nothing. Exit stamps the cooldown start time on BossRed.firstBossRed.
 */
using UnityEngine;

public class BossRedAttack3 : BossRedState
{
    private int counter;
    private FMOD.Studio.EventInstance soundInstance;
    private bool landed;

    public BossRedAttack3(BossRed bossRed, BossRedSM bossRedSM, BossRedData bossRedData, string animBoolName) : base(bossRed, bossRedSM, bossRedData, animBoolName)
    {
    }
    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
        // Only the first action event launches; later events in the same use fall through because
        // counter is then 1.
        if(counter == 0)
        {
            // The event instance is created once and reused on later uses; each launch reattaches
            // it to the boss and restarts it.
            if(!soundInstance.isValid())
            {
                soundInstance = AudioSingletonScript.Instance.CreateEventInstance(bossRed.fmodEventsData.fmodBossData.redDeathJump_Jump);
            }

            FMODUnity.RuntimeManager.AttachInstanceToGameObject(soundInstance, bossRed.gameObject);
            soundInstance.start();

            bossRed.SetBossPlayerColliderShouldBeTriggerTo(true);
            ApplyMovement();
            counter++;
        }
    }
    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();
        AudioSingletonScript.Instance.PlayOneShot(bossRed.fmodEventsData.fmodBossData.redDeathJump_Start, bossRed.transform.position);

        counter = 0;
        isGrounded = false;
        canBeGrounded = false;
        landed = false;
        bossRed.AttackDirection = bossRed.FacingDirection;

        bossRed.BossCurrentDamage = bossRedData.redDeathWheelDamage;
    }

    public override void Exit()
    {
        base.Exit();
        BossRed.firstBossRed.DeathWheelCooldownStartTime = Time.time;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
        // Once vertical velocity drops to the configured fall speed or below, the animator trigger
        // fires and canBeGrounded is set, so this check runs only once per use.
        if (!canBeGrounded)
        {
            if (bossRed.RB.velocity.y <= bossRedData.redDeathWheelMinFallSpeedToLand)
            {
                bossRed.Anim.SetTrigger("trigger");
                canBeGrounded = true;
            }
        }
        if (isGrounded)
        {
            // landed limits this block to one run per use: it restores the solid collider, queues
            // a camera shake and spawns the landing effect.
            if (counter > 0 && !landed)
            {
                landed = true;
                bossRed.SetBossPlayerColliderShouldBeTriggerTo(false);
                bossRed.gameMaster.QueueShakeCamera(bossRedData.redDeathWheelShakeIntensity, bossRedData.redDeathWheelShakeDuration);
                RedVfxScript.redVfxState = 0;
                // The X offset is mirrored by facing; for example, an offset of 1.5 with
                // FacingDirection -1 spawns the effect 1.5 units left of the boss.
                Vector3 vec = new Vector3(bossRed.transform.position.x + (bossRedData.redDeathWheelParticlesOffsets.x * bossRed.FacingDirection), bossRed.transform.position.y + bossRedData.redDeathWheelParticlesOffsets.y);
                BossRed.firstBossRed.ActivateObjectFromPool(bossRedData.redVfxObj, vec, 
                    Quaternion.Euler(0f, bossRed.transform.eulerAngles.y, 0f));
            }
        }
    }
    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
        // Velocity is zeroed only while grounded and while the vertical speed is under 0.1 in
        // either direction.
        if(isGrounded && Mathf.Abs(bossRed.RB.velocity.y) < 0.1f)
        {
            bossRed.SetVelocityZero();
        }

    }

    private void ApplyMovement()
    {
        bossRed.SetVelocityXAndY(bossRedData.redDeathWheelImpulseX * bossRed.FacingDirection, bossRedData.redDeathWheelImpulseY);
    }

    public override void PhantomStepTrigger()
    {
        base.PhantomStepTrigger();

        if (BossRed.shadowCloneActive)
        {
            bossRed.EndShadowClones();
        }
    }
}
