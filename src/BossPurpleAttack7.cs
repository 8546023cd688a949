/*
 * Moves the boss next to the current target and punches, with steps driven by animation action
 * events. The first event makes the boss unhittable and spawns vanish particles. The second moves
 * it beside the target on the target's centre side, with trigger colliders, foreground sorting and
 * appear particles. The third makes it hittable again, and any later event spawns wind particles.
 * Gravity is off and velocity is zeroed on every physics step, so the boss holds still between
 * moves. The animation's finish event ends the skill.
 */
using DG.Tweening;
using UnityEngine;

public class BossPurpleAttack7 : BossPurpleState
{
    private int counter;
    public BossPurpleAttack7(BossPurple bossPurple, BossPurpleSM bossPurpleSM, BossPurpleData bossPurpleData, string animBoolName) : base(bossPurple, bossPurpleSM, bossPurpleData, animBoolName)
    {

    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
        if (counter == 0)
        {
            bossPurple.CanTakeHit = false;
            BossPurple.mainBossPurple.ActivateObjectFromPool(bossPurpleData.jetPistolDisappearParticles, bossPurple.transform.position, Quaternion.Euler(0f, bossPurple.transform.rotation.eulerAngles.y, 0f));
        }
        else if (counter == 1)
        {
            bossPurple.DeactivateCloudPlatformIfPossible();

            int direction;
            // The boss lands on the side of the target nearer x = 0. Example: target x 3 with an x
            // offset of 2 places the boss at x 1.
            if (GameMaster.CurrentTargetForEnemiesList[0].position.x >= 0f)
            {
                direction = -1;
            }
            else
            {
                direction = 1;
            }
            Vector2 pos = new Vector2(GameMaster.CurrentTargetForEnemiesList[0].position.x + bossPurpleData.jetPistolOffsetsFromTarget.x * direction,
            GameMaster.CurrentTargetForEnemiesList[0].position.y + bossPurpleData.jetPistolOffsetsFromTarget.y);
            bossPurple.SpriteRenderer.sortingLayerName = "Foreground";
            bossPurple.SetBossPlayerColliderShouldBeTriggerTo(true);
            bossPurple.SetBossMainColliderShouldBeTriggerTo(true);
            // The boss moves by setting its position directly, not with a tween.
            bossPurple.transform.position = pos;
            bossPurple.FacePlayer();

            BossPurple.mainBossPurple.ActivateObjectFromPool(bossPurpleData.jetPistolAppearParticles, bossPurple.transform.position, Quaternion.Euler(0f, bossPurple.transform.rotation.eulerAngles.y, 0f));
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.purpleJetPistol_Punch, bossPurple.aux.position);

        }
        else if (counter == 2)
        {
            // brilho para o player desviar
            bossPurple.CanTakeHit = true;

        }
        else
        {
            // particles de vento
            BossPurple.mainBossPurple.ActivateObjectFromPool(bossPurpleData.jetPistolWindParticles, bossPurple.transform.position, Quaternion.Euler(0f, bossPurple.transform.rotation.eulerAngles.y, 0f));
        }

        counter++;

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
        counter = 0;
        bossPurple.BossCurrentDamage = bossPurpleData.jetPistolDamage;
        bossPurple.RB.gravityScale = 0f;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.purpleJetPistol_Start, bossPurple.aux.position);
    }

    public override void Exit()
    {
        base.Exit();
        bossPurple.CanTakeHit = true;
        bossPurple.ResetGravity();
        bossPurple.SetBossMainColliderShouldBeTriggerTo(false);
        // On exit the falling animation is set and the boss is marked ungrounded, so it drops from
        // wherever the teleport left it.
        bossPurple.Anim.SetBool("isFalling", true);
        bossPurple.IsGrounded = false;
        bossPurple.ResetGravity();
        bossPurple.DeactivateCloudPlatformIfPossible();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (counter == 0 && !isExitingState)
        {
            bossPurple.CreateCloudPlatformIfNotGrounded();
        }

        // Written every frame on the main boss, so the cooldown counts from the last frame of this
        // state.
        BossPurple.mainBossPurple.Attack7CooldownStartTime = Time.time;
    }
    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        // Zeroed each physics step so the boss keeps its position without gravity or leftover
        // velocity.
        bossPurple.SetVelocityZero();
    }
}
