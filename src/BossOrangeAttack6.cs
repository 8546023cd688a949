/*
 * Runs the boss's frenzy attack. Entering plays a scream with particles, and the first animation
 * action event adds camera shake to that scream. Every later action event is a stomp: it sends
 * water shockwaves to both sides, shakes the camera, drops roof dust and rocks and, from a set
 * fight level, adds collapse rocks and a collapse wave. The boss is held still throughout, and
 * when the animation finishes it moves to the shield-in state. Leaving hides the shield, clears
 * the frenzy flag and sets the player collider back to non-trigger.
 */
using DG.Tweening;
using UnityEngine;

public class BossOrangeAttack6 : BossOrangeState
{
    /// <summary>
    /// Cleared on every exit of this state, through the boss's BossOrangeAttack6 reference.
    /// </summary>
    public bool ShouldFrenzy { get; set; }

    /// <summary>
    /// Counts animation action events since Enter; zero picks the scream shake and any higher value
    /// a stomp.
    /// </summary>
    private int counter;
    /// <summary>
    /// Scratch position shared by every spawn point, so each spawn sets it immediately before use.
    /// </summary>
    private Vector2 pos;

    public BossOrangeAttack6(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName) : base(bossOrange, bossOrangeSM, bossOrangeData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if(counter == 0)
        {
            bossOrange.gameMaster.QueueShakeCamera(bossOrangeData.frenzyScreamShakeIntensityAndDuration.x, bossOrangeData.frenzyScreamShakeIntensityAndDuration.y, GameMaster.ShakeImportance.Medium);
        }
        else
        {
            bossOrange.SetBossPlayerColliderShouldBeTriggerTo(false);
            bossOrange.NewAttackWithHitbox = true;
            
            AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeShockwave_Stomp, bossOrange.transform.position);

            // These fields are static, so every instance of that script shares them; they are set
            // before the two water objects below are activated.
            OrangeWaterObjScript.waterObjAlreadyHit = false;
            OrangeWaterObjScript.staticState = OrangeWaterObjScript.States.Shockwave;

            // The two water objects mirror each other around the aux point and ignore facing: with
            // aux x 10 and offset x 2, one appears at 8 turned 180 degrees and the other at 12
            // unturned.
            pos.Set(bossOrange.aux.position.x + bossOrangeData.orangeShockwaveAuxOffsets.x * -1, bossOrange.aux.position.y + bossOrangeData.orangeShockwaveAuxOffsets.y);
            bossOrange.ActivateObjectFromPool(bossOrangeData.vfxOrangeWaterObj, pos, Quaternion.Euler(0, 180f, 0f));

            pos.Set(bossOrange.aux.position.x + bossOrangeData.orangeShockwaveAuxOffsets.x, bossOrange.aux.position.y + bossOrangeData.orangeShockwaveAuxOffsets.y);
            bossOrange.ActivateObjectFromPool(bossOrangeData.vfxOrangeWaterObj, pos, Quaternion.Euler(0, 0f, 0f));

            bossOrange.gameMaster.QueueShakeCamera(bossOrangeData.orangeShockwaveScreenShakeIntensity, bossOrangeData.orangeShockwaveScreenShakeDuration, GameMaster.ShakeImportance.Medium);

            bossOrange.ActivateRoofDustParticles();
            bossOrange.ActivateRoofRockParticles();
            
            pos.Set(bossOrange.aux.transform.position.x + bossOrangeData.frenzyJumpParticlesOffsets.x, bossOrange.aux.transform.position.y + bossOrangeData.frenzyJumpParticlesOffsets.y);
            // Set just before activation, since the same pooled particles object serves both the
            // scream and the jump effects in this state.
            BossOrangeParticlesObjScript.currentParticleType = BossOrangeParticlesObjScript.OrangeParticleType.frenzyJump;
            bossOrange.ActivateObjectFromPool(bossOrangeData.particlesParentObj, pos, Quaternion.Euler(0f, bossOrange.transform.rotation.eulerAngles.y, 0));

            // The collapse follow-up is skipped below the configured fight level or while collapse
            // projectiles are already being spawned; both rock arguments get the same count.
            if(DataSingleton.BossFightLevel >= bossOrangeData.passiveCollapseMinLvToUse && !bossOrange.IsSpawningCollapseProjectiles)
            {
                bossOrange.SpawnAddedAttackRocks(bossOrangeData.frenzyCollapseNumberOfRocks, bossOrangeData.frenzyCollapseNumberOfRocks);

                // Unlike the water waves, the collapse wave offset is flipped by facing, so it
                // lands in front of the boss.
                pos = new Vector2(bossOrange.transform.position.x + (bossOrangeData.frenzyCollapseWaveOffsets.x * bossOrange.FacingDirection), bossOrange.transform.position.y + bossOrangeData.frenzyCollapseWaveOffsets.y);

                AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orange_PassiveCollapse, pos);
                bossOrange.ActivateObjectFromPool(bossOrangeData.collapseWaveObj, pos, Quaternion.Euler(0f, bossOrange.transform.rotation.eulerAngles.y, 0));
            }
        }

        counter++;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        if (!isExitingState)
        {
            bossOrange.BossOrangeSM.ChangeState(bossOrange.BossOrangeShieldIn);
        }
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeFrenzy_Scream, bossOrange.transform.position);

        bossOrange.BossCurrentDamage = bossOrangeData.orangeShockwaveProjectileDamage;

        counter = 0;

        pos.Set(bossOrange.aux.transform.position.x + (bossOrangeData.frenzyScreamParticlesOffsets.x * bossOrange.FacingDirection), bossOrange.aux.transform.position.y + bossOrangeData.frenzyScreamParticlesOffsets.y);
        BossOrangeParticlesObjScript.currentParticleType = BossOrangeParticlesObjScript.OrangeParticleType.frenzyScream;
        bossOrange.ActivateObjectFromPool(bossOrangeData.particlesParentObj, pos, Quaternion.Euler(0f, bossOrange.transform.rotation.eulerAngles.y, 0));
    }

    public override void Exit()
    {
        base.Exit();
        bossOrange.HideShield();
        bossOrange.BossOrangeAttack6.ShouldFrenzy = false;
        bossOrange.SetBossPlayerColliderShouldBeTriggerTo(false);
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
}
