/*
 * Runs the stomp shockwave attack. Each animation action event plays a stomp sound and clears the
 * shared water hit flag. It spawns two pooled water shockwaves and two rock objects, mirrored left
 * and right of the aux point, then shakes the camera, triggers roof dust and rocks, and spawns
 * shockwave particles. At or above a configured fight level, and only while collapse projectiles
 * are not already spawning, it also drops extra rocks and a collapse wave. The finish event
 * switches to BossOrangeShieldIn, and Exit stamps the shockwave cooldown start.
 */
using UnityEngine;

public class BossOrangeAttack1 : BossOrangeState
{
    public BossOrangeAttack1(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName)
        : base(bossOrange, bossOrangeSM, bossOrangeData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeShockwave_Stomp, this.bossOrange.transform.position);

        // The flag is static and shared by all water objects. Clearing it lets these new waves
        // damage the player again, and a player hit from either wave then blocks the other one.
        OrangeWaterObjScript.waterObjAlreadyHit = false;
        OrangeWaterObjScript.staticState = OrangeWaterObjScript.States.Shockwave;
        // The left wave negates the x offset and uses y rotation 180, so its transform.right
        // points left and StartToMove sends it that way. For example, aux x 10 and offset x 2 give
        // 8 here and 12 for the right wave.
        Vector2 position = new Vector2(this.bossOrange.aux.position.x + bossOrangeData.orangeShockwaveAuxOffsets.x * -1, this.bossOrange.aux.position.y + bossOrangeData.orangeShockwaveAuxOffsets.y);
        this.bossOrange.ActivateObjectFromPool(bossOrangeData.vfxOrangeWaterObj, position, Quaternion.Euler(0f, 180f, 0f));
        position.Set(this.bossOrange.aux.position.x + bossOrangeData.orangeShockwaveAuxOffsets.x, this.bossOrange.aux.position.y + bossOrangeData.orangeShockwaveAuxOffsets.y);
        this.bossOrange.ActivateObjectFromPool(bossOrangeData.vfxOrangeWaterObj, position, Quaternion.Euler(0f, 0f, 0f));

        // Rocks use the same left/right mirroring and rotations as the waves, but with their own
        // offsets.
        position.Set(this.bossOrange.aux.position.x + bossOrangeData.orangeShockwaveRocksOffsets.x * -1, this.bossOrange.aux.position.y + bossOrangeData.orangeShockwaveRocksOffsets.y);
        this.bossOrange.ActivateObjectFromPool(bossOrangeData.orangeRockObjs, position, Quaternion.Euler(0f, 180f, 0f));
        position.Set(this.bossOrange.aux.position.x + bossOrangeData.orangeShockwaveRocksOffsets.x, this.bossOrange.aux.position.y + bossOrangeData.orangeShockwaveRocksOffsets.y);
        this.bossOrange.ActivateObjectFromPool(bossOrangeData.orangeRockObjs, position, Quaternion.Euler(0f, 0f, 0f));

        bossOrange.gameMaster.QueueShakeCamera(bossOrangeData.orangeShockwaveScreenShakeIntensity, bossOrangeData.orangeShockwaveScreenShakeDuration, 1);

        bossOrange.ActivateRoofDustParticles();
        bossOrange.ActivateRoofRockParticles();

        // The particle object reads this static type when it is activated, so the type is set
        // before the pool call.
        position.Set(this.bossOrange.aux.transform.position.x + bossOrangeData.shockwaveParticlesOffsets.x, this.bossOrange.aux.transform.position.y + bossOrangeData.shockwaveParticlesOffsets.y);
        BossOrangeParticlesObjScript.currentParticleType = BossOrangeParticlesObjScript.OrangeParticleType.shockwave;
        bossOrange.ActivateObjectFromPool(bossOrangeData.particlesParentObj, position, Quaternion.Euler(0f, this.bossOrange.transform.rotation.eulerAngles.y, 0f));

        // Both conditions must hold: the fight level has reached the configured minimum, and no
        // collapse spawning (started by the collapse attack) is in progress.
        if (DataSingleton.BossFightLevel >= bossOrangeData.passiveCollapseMinLvToUse  && !bossOrange.IsSpawningCollapseProjectiles)
        {
            // Min and max rock counts are stored in a Vector2 and truncated by the int cast. For
            // example, (3.9, 6.2) becomes 3 and 6.
            bossOrange.SpawnAddedAttackRocks((int)bossOrangeData.shockwaveCollapseMinAndMaxRocks.x, (int)bossOrangeData.shockwaveCollapseMinAndMaxRocks.y);

            // Unlike the waves, the collapse wave is positioned from the boss transform, not aux,
            // and its x offset is mirrored by FacingDirection.
            position.Set(this.bossOrange.transform.position.x + bossOrangeData.shockwaveCollapseWaveOffsets.x * this.bossOrange.FacingDirection, this.bossOrange.transform.position.y + bossOrangeData.shockwaveCollapseWaveOffsets.y);
            AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orange_PassiveCollapse, position);
            bossOrange.ActivateObjectFromPool(bossOrangeData.collapseWaveObj, position, Quaternion.Euler(0f, this.bossOrange.transform.rotation.eulerAngles.y, 0f));
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        // The isExitingState check keeps a late finish event from starting another state change
        // after this state has already been left.
        if (!this.isExitingState)
        {
            this.bossOrange.BossOrangeSM.ChangeState(bossOrange.BossOrangeShieldIn);
        }
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();
        this.bossOrange.SetVelocityZero();
        this.bossOrange.BossCurrentDamage = 1;

        AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeShockwave_Start, this.bossOrange.transform.position);
    }

    public override void Exit()
    {
        base.Exit();
        // Because the timestamp is written in Exit, the cooldown starts on any way out of the
        // state, including an interruption before the stomp.
        this.bossOrange.ShockwaveCooldownStartTime = Time.time;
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
