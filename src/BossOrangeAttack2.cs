/*
 * Runs the shield-press attack as two chained DOTween tweens: a jump forward, then a timed drop to
 * the floor. Enter resets the counter, removes the shield, sets damage to 2 and clears the shared
 * water hit flag. The first action event makes the boss-player collider a trigger, disables
 * gravity, spawns a jump splash and starts the jump. Completing the jump arms the player push and
 * calls StartSecondTween; completing the fall restores gravity and the collider and spawns the
 * impact wave, particles and optional collapse. Exit repeats those resets, so leaving mid-press
 * also restores normal physics.
 */
using UnityEngine;
using DG.Tweening;

public class BossOrangeAttack2 : BossOrangeState
{
    /// <summary>
    /// Zero means the jump has not started in this entry; any later action event takes the
    /// step-shake branch instead.
    /// </summary>
    private int counter;

    public BossOrangeAttack2(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName)
        : base(bossOrange, bossOrangeSM, bossOrangeData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
        if (counter == 0)
        {
            counter++;

            this.bossOrange.SetBossPlayerColliderShouldBeTriggerTo(true);
            this.bossOrange.DeactivateShield();
            this.bossOrange.HittingWithShield = true;

            // This is the unsigned horizontal distance from aux to the first entry of the shared
            // target list. The direction comes from FacingDirection when pos is built.
            float targetXOffset = Mathf.Abs(GameMaster.CurrentTargetForEnemiesList[0].position.x - this.bossOrange.aux.position.x);
            // This is the space left before the wall after keeping the configured minimum gap; it
            // can be negative when the boss is already close to the wall.
            float remainingDistance = bossOrange.CheckDistanceToWall() - bossOrangeData.shieldPressMinDistanceFromWall;

            // The jump distance is capped by both the wall room and the maximum forward rise. For
            // example, target 8, wall 6 and gap 1 give remaining 5; with a max of 4 the cap is 4,
            // so the offset is 4. A negative remaining value gives cap 0, and the boss rises
            // straight up.
            targetXOffset = Mathf.Clamp(targetXOffset, 0f, Mathf.Clamp(remainingDistance, 0f, bossOrangeData.shieldPressRiseMaxDistanceForward));

            // The target height is absolute (floor height plus rise height), not relative to the
            // boss's current y.
            var pos = new Vector3(this.bossOrange.transform.position.x + targetXOffset * this.bossOrange.FacingDirection, this.bossOrangeData.floorHeight + bossOrangeData.shieldPressRiseHeight, 0f);
            // Gravity is switched off so the rigidbody does not pull against the tweened transform
            // during the jump and hover.
            this.bossOrange.RB.gravityScale = 0f;

            var jumpWaterPos = new Vector3(this.bossOrange.aux.position.x + bossOrangeData.orangeShieldPressJumpWaterOffsets.x, this.bossOrange.aux.position.y + bossOrangeData.orangeShieldPressJumpWaterOffsets.y, 0f);
            OrangeWaterObjScript.staticState = OrangeWaterObjScript.States.JumpShieldPress;
            bossOrange.ActivateObjectFromPool(bossOrangeData.vfxOrangeWaterObj, jumpWaterPos, Quaternion.Euler(0f, this.bossOrange.transform.rotation.eulerAngles.y, 0f));

            // Any previous tween is stopped before CurrentTween is replaced, so only one tween
            // drives the transform.
            this.bossOrange.KillCurrentTweenIfNotNull();
            // This is a single jump with the configured arc height over the rise time, eased
            // OutSine.
            this.bossOrange.CurrentTween = (this.bossOrange.transform.DOJump(pos, bossOrangeData.shieldPressRiseArcHeight, 1, bossOrangeData.shieldPressRiseTime).SetEase(Ease.OutSine)).OnComplete
                (() =>
                {
                    AudioSingletonScript.Instance.PlayOneShot(this.bossOrange.fmodEventsData.fmodBossData.orangeShieldPress_Fall, this.bossOrange.transform.position);

                    this.bossOrange.ShouldPushPlayer = true;
                    this.bossOrange.CurrentPushSpeed = bossOrangeData.shieldPressPushSpeed;
                    this.bossOrange.CurrentPushDuration = bossOrangeData.shieldPressPushDuration;

                    // The fall is started from the completion callback, so it always begins from
                    // the apex the jump actually reached.
                    StartSecondTween();
                });
        }
        else
        {
            // Action events after the jump only shake the camera and play the shield-kick sound.
            this.bossOrange.gameMaster.QueueShakeCamera(bossOrangeData.stepShakeIntensity, bossOrangeData.stepShakeDuration, 1);
            AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeShieldPress_ShieldKick, this.bossOrange.transform.position);
        }
    }

    public void StartSecondTween()
    {
        this.bossOrange.KillCurrentTweenIfNotNull();

        // The current x is kept, so the fall is purely vertical to the floor height.
        var pos = new Vector3(this.bossOrange.transform.position.x, bossOrangeData.floorHeight, 0f);
        // SetDelay makes the boss hover at the top for the wait time before falling linearly over
        // the fall time.
        this.bossOrange.CurrentTween = (this.bossOrange.transform.DOMove(pos, bossOrangeData.shieldPressFallTime).SetDelay(bossOrangeData.shieldPressWaitTimeToFall).SetEase(Ease.Linear)).OnComplete
            (() =>
            {
                AudioSingletonScript.Instance.PlayOneShot(this.bossOrange.fmodEventsData.fmodBossData.orangeShieldPress_Impact, this.bossOrange.transform.position);

                this.bossOrange.gameMaster.QueueShakeCamera(bossOrangeData.orangeShieldPressScreenShakeIntensity, bossOrangeData.orangeShieldPressScreenShakeDuration, 1);

                // Gravity and the solid collider come back only on landing here; Exit does the
                // same if the press is left earlier.
                this.bossOrange.ResetGravity();
                this.bossOrange.SetBossPlayerColliderShouldBeTriggerTo(false);

                // The impact wave state is AttackShieldPress, whose OnEnable pre-marks the wall as
                // hit, so this wave never runs the wall-splash branch.
                var wavePos = new Vector3(this.bossOrange.aux.position.x + bossOrangeData.orangeShieldPressWaveOffsets.x, this.bossOrange.aux.position.y + bossOrangeData.orangeShieldPressWaveOffsets.y, 0f);
                OrangeWaterObjScript.staticState = OrangeWaterObjScript.States.AttackShieldPress;
                bossOrange.ActivateObjectFromPool(bossOrangeData.vfxOrangeWaterObj, wavePos, Quaternion.Euler(0f, this.bossOrange.transform.rotation.eulerAngles.y, 0f));

                this.bossOrange.ActivateRoofDustParticles();
                this.bossOrange.ActivateRoofRockParticles();

                wavePos.Set(this.bossOrange.aux.transform.position.x + bossOrangeData.shieldPressParticlesOffsets.x, this.bossOrange.aux.transform.position.y + bossOrangeData.shieldPressParticlesOffsets.y, 0f);
                BossOrangeParticlesObjScript.currentParticleType = BossOrangeParticlesObjScript.OrangeParticleType.shieldPress;
                bossOrange.ActivateObjectFromPool(bossOrangeData.particlesParentObj, wavePos, Quaternion.Euler(0f, this.bossOrange.transform.rotation.eulerAngles.y, 0f));

                // This uses the same level and already-spawning gate as the stomp, with
                // shield-press rock counts and offsets.
                if (DataSingleton.BossFightLevel >= bossOrangeData.passiveCollapseMinLvToUse && !bossOrange.IsSpawningCollapseProjectiles)
                {
                    bossOrange.SpawnAddedAttackRocks((int)bossOrangeData.shieldPressCollapseMinAndMaxRocks.x, (int)bossOrangeData.shieldPressCollapseMinAndMaxRocks.y);

                    wavePos.Set(this.bossOrange.transform.position.x + bossOrangeData.shieldPressCollapseWaveOffsets.x * this.bossOrange.FacingDirection, this.bossOrange.transform.position.y + bossOrangeData.shieldPressCollapseWaveOffsets.y, 0f);
                    AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orange_PassiveCollapse, wavePos);
                    bossOrange.ActivateObjectFromPool(bossOrangeData.collapseWaveObj, wavePos, Quaternion.Euler(0f, this.bossOrange.transform.rotation.eulerAngles.y, 0f));
                }
            });
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        // This only marks the skill as finished; the next state is not chosen here.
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

        this.bossOrange.DeactivateShield();
        this.bossOrange.BossCurrentDamage = 2;

        // The flag is cleared once per press, not per spawned wave. After a player hit registers
        // from any water object, the others skip the player until the flag is cleared again.
        OrangeWaterObjScript.waterObjAlreadyHit = false;

        AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orangeShieldPress_Start, this.bossOrange.transform.position);
    }

    public override void Exit()
    {
        base.Exit();

        this.bossOrange.ShowShield();
        // The cooldown is stamped on every exit, including one that interrupts the jump.
        this.bossOrange.ShieldPressCooldownStartTime = Time.time;

        // Tween, gravity and collider are reset here as well as in the landing callback, so
        // leaving mid-press still restores normal physics.
        this.bossOrange.KillCurrentTweenIfNotNull();
        this.bossOrange.ResetGravity();

        this.bossOrange.SetBossPlayerColliderShouldBeTriggerTo(false);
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
