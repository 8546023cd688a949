/*
 * Runs the boss's arena trap attack as a sequence driven by animation action events. The first
 * event spawns a yell effect. The second stops it, retimes the arena mechanisms, drops every
 * platform and starts the trap clock. The third jumps the boss to the trap position; when it
 * lands, every decoy still alive is sent to its death state. LogicUpdate then spawns disrupting
 * smoke at players who climb high and off-centre, and fires stake volleys on a per-level cooldown
 * until the stake budget is spent. Exit restores the platforms, gravity, colliders and mechanisms.
 */
using DG.Tweening;
using UnityEngine;

public class BossPurpleAttack4 : BossPurpleState
{
    /// <summary>
    /// Set by StartTrap; cleared on Enter, on Exit, and once the stake budget runs out. While true,
    /// LogicUpdate fires stake volleys.
    /// </summary>
    public bool trapAttackHasStarted;

    /// <summary>
    /// Counts the animation action events since Enter and picks which step the next event runs.
    /// </summary>
    private int counter;
    private float trapAttackStartTime;

    /// <summary>
    /// Stake volleys fire once the level's cooldown has passed since this time.
    /// </summary>
    private float lastStakeActivationTime;

    /// <summary>
    /// Enter sets this to the entry time, so the first smoke waits a full cooldown.
    /// </summary>
    private float lastDisruptingSmokeActivation;

    /// <summary>
    /// The first volley places no stakes near the target and uses its own total; later volleys use
    /// the regular near and total counts.
    /// </summary>
    private bool shouldDoFirstStakesActivationPattern;
    /// <summary>
    /// Read from the per-level table on Enter and lowered by one per volley.
    /// </summary>
    private int remainingStakes;

    /// <summary>
    /// Created on the first action event and stopped on the second, so the second event relies on
    /// the first having run.
    /// </summary>
    private GameObject yellEffectRef;
    public BossPurpleAttack4(BossPurple bossPurple, BossPurpleSM bossPurpleSM, BossPurpleData bossPurpleData, string animBoolName) : base(bossPurple, bossPurpleSM, bossPurpleData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (counter == 0)
        {
            // The yell effect is parented to aux, so it follows that point while the boss moves.
            yellEffectRef = bossPurple.ActivateObjectFromPool(bossPurpleData.yellParticles, bossPurple.aux.position, Quaternion.Euler(Vector3.zero), bossPurple.aux);
        }
        else if (counter == 1)
        {
            // desativar particulas de Yell
            ParticleSystem[] yellParticlesArray = yellEffectRef.GetComponentsInChildren<ParticleSystem>();
            // ParticleSystem.Stop with no arguments stops emission and lets particles already
            // alive finish.
            foreach (ParticleSystem particle in yellParticlesArray)
            {
                particle.Stop();
            }
            // recalcular tempo da mecânica
            bossPurple.purpleArenaMechanismsManager.AdjustMechanismsAndChangeSecondary(bossPurpleData.arenaTrapStakesMechanismsMultiplier, bossPurpleData.arenaTrapStakesMechanismsTimeToChange, true);

            // desativar todas as plataformas
            for (int i = 0; i < bossPurple.purpleArenaPlatformScriptArray.Length; i++)
            {
                // Every platform drops; Exit raises them all again.
                bossPurple.purpleArenaPlatformScriptArray[i].DropPlatform();
            }

            // The stake clock starts only after the platforms have dropped.
            StartTrap();
        }
        else if (counter == 2)
        {
            // Third action event: jump to the trap position.
            AudioSingletonScript.Instance.PlayOneShot(bossPurple.fmodEventsData.fmodBossData.purpleArenaTrap_Start, bossPurple.transform.position);
            // Gravity off and trigger colliders let the tween move the boss without physics
            // pulling on it or bodies blocking it.
            bossPurple.RB.gravityScale = 0f;
            bossPurple.DeactivateCloudPlatformIfPossible();
            bossPurple.SetBossPlayerColliderShouldBeTriggerTo(true);
            bossPurple.SetBossMainColliderShouldBeTriggerTo(true);
            bossPurple.KillCurrentTweenIfNotNull();
            FMODUnity.RuntimeManager.AttachInstanceToGameObject(bossPurple.jumpLoopSoundInstance, bossPurple.gameObject, false);
            bossPurple.jumpLoopSoundInstance.start();
            // The configured trap position is clamped into the arena movement bounds before being
            // used as the landing point.
            Vector2 endPosition = bossPurple.ReturnVectorInsideArenaMovementBounds(bossPurpleData.arenaTrapBossPosition);
            float jumpHeight = bossPurpleData.arenaTrapSpringJumpHeight;
            float jumpDuration = bossPurpleData.arenaTrapSpringJumpDuration;


            bossPurple.gameMaster.QueueShakeCamera(bossPurple.bossPurpleData.arenaTrapSpringShakeIntensity, bossPurple.bossPurpleData.arenaTrapSpringShakeDuration);
            bossPurple.jumpSmokeObj.gameObject.SetActive(true);
            // Stored in CurrentTween so that KillCurrentTweenIfNotNull, called here beforehand and
            // again in Exit, can cancel a jump still in flight.
            bossPurple.CurrentTween = bossPurple.transform.DOJump(endPosition, jumpHeight, 1, jumpDuration).SetEase(Ease.InOutQuad)
            .OnComplete(() =>
            {
                AudioSingletonScript.Instance.PlayOneShot(bossPurple.fmodEventsData.fmodBossData.purpleArenaTrap_Start, bossPurple.transform.position);
                bossPurple.jumpLoopSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                bossPurple.jumpSmokeObj.Stop();
                bossPurple.CurrentTween = null;

                bossPurple.Anim.SetTrigger("trigger");
                // After landing the boss always faces +1.
                if (bossPurple.FacingDirection == -1)
                {
                    bossPurple.Flip();
                }

                bossPurple.SetBossMainColliderShouldBeTriggerTo(false);

                // Starts at index 1, so index 0 is left alone. Each later entry not already in its
                // death state is switched to it.
                for (int i = 1; i < bossPurple.bossAndDecoysList.Count; i++)
                {
                    if (bossPurple.bossAndDecoysList[i].BossPurpleSM.CurrentState != bossPurple.bossAndDecoysList[i].BossPurpleDeathState)
                    {
                        bossPurple.bossAndDecoysList[i].BossPurpleSM.ChangeState(bossPurple.bossAndDecoysList[i].BossPurpleDeathState);
                    }
                }
            });


        }

        // Only counter values 0, 1 and 2 run a step, so any fourth or later event does nothing.
        counter++;
    }


    private void StartTrap()
    {
        trapAttackHasStarted = true;
        trapAttackStartTime = Time.time;
        // The first volley waits for the start delay plus the cooldown. Example: a delay of 1 s
        // and a cooldown of 2 s put the first volley 3 s after the trap starts.
        lastStakeActivationTime = Time.time + bossPurpleData.arenaTrapStakesDelayForStakesStart;
        // Sets the shared static last-hit time 99 seconds before the trap starts.
        PurpleArenaStakeScript.lastStakeHitTime = Time.time - 99f;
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

        shouldDoFirstStakesActivationPattern = true;
        counter = 0;
        trapAttackHasStarted = false;
        // BossFightLevel is 1-based, so level 1 reads index 0.
        remainingStakes = bossPurpleData.arenaTrapStakesCountByLv[DataSingleton.BossFightLevel - 1];

        lastDisruptingSmokeActivation = Time.time;

        // Automatic platform drops stay off for the whole attack; Exit turns them back on.
        BossPurple.autoPlatformDropsAreActive = false;

        // Flips the boss to face the trap position. Example: facing -1 with the trap point further
        // right makes it flip.
        if ((bossPurple.FacingDirection == -1 && bossPurple.purpleVirtualPosition.position.x < bossPurpleData.arenaTrapBossPosition.x) ||
        (bossPurple.FacingDirection == 1 && bossPurple.purpleVirtualPosition.position.x > bossPurpleData.arenaTrapBossPosition.x))
        {
            bossPurple.Flip();
        }
    }

    public override void Exit()
    {
        base.Exit();
        trapAttackHasStarted = false;
        // The flag passed is whether the current level is below the overclock minimum level.
        bossPurple.purpleArenaMechanismsManager.SetMechanismsToDefault(DataSingleton.BossFightLevel < bossPurpleData.overclockMinLvToUse);

        // Restarts the static drop timer, so automatic drops count from the end of this attack.
        PurpleArenaPlatformScript.lastPlatformDropTime = Time.time;
        BossPurple.autoPlatformDropsAreActive = true;

        // recoloca as plataformas
        for (int i = 0; i < bossPurple.purpleArenaPlatformScriptArray.Length; i++)
        {
            bossPurple.purpleArenaPlatformScriptArray[i].RisePlatform();
        }

        bossPurple.RB.gravityScale = bossPurpleData.baseGravityScale;

        bossPurple.Attack4CooldownStartTime = Time.time;
        bossPurple.DeactivateCloudPlatformIfPossible();
        bossPurple.KillCurrentTweenIfNotNull();
        bossPurple.SetBossMainColliderShouldBeTriggerTo(false);
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // Cloud platforms are made only until the third action event has run. The smoke branch
        // runs after that, or while exiting once two events have run.
        if (!isExitingState && counter < 3)
        {
            bossPurple.CreateCloudPlatformIfNotGrounded();
        }
        else if (counter >= 2)
        {
            // ativar Smoke de desmotivação
            if (Time.time >= lastDisruptingSmokeActivation + bossPurpleData.purpleDisruptingSmokeCooldown && 
                bossPurple.Player.transform.position.y >= bossPurpleData.purpleDisruptingSmokeMinHeightToActivate)
            {
                // The player must stand at least the minimum distance from x = 0. Example: with 3,
                // x = -4 qualifies and x = 2 does not.
                if (bossPurple.Player.transform.position.x <= -bossPurpleData.purpleDisruptingSmokeMinCenterDistance ||
                bossPurple.Player.transform.position.x >= bossPurpleData.purpleDisruptingSmokeMinCenterDistance)
                {
                    lastDisruptingSmokeActivation = Time.time;

                    int smokeSpawnSide;
                    if (bossPurple.Player.transform.position.x > 0)
                        smokeSpawnSide = 1; // right
                    else
                        smokeSpawnSide = -1; // left
                    // The smoke appears at a fixed x on the player's side, at the player's height
                    // plus an offset.
                    Vector2 smokeSpawnPos = new Vector2(bossPurpleData.purpleDisruptingSmokeSpawnX * smokeSpawnSide, bossPurple.Player.transform.position.y + bossPurpleData.purpleDisruptingSmokeYOffsetFromPlayer);
                    // The y rotation is 0 for the right side (90 - 90) and 180 for the left side
                    // (90 + 90).
                    BossPurple.mainBossPurple.ActivateObjectFromPool(bossPurpleData.purpleDisruptingSmokeObj, smokeSpawnPos, Quaternion.Euler(0f, 90f - (90f * smokeSpawnSide), 0f));

                }

            }
        }

        if (trapAttackHasStarted)
        {
            // Per-level cooldown table, indexed by level minus one.
            if (Time.time >= lastStakeActivationTime + bossPurpleData.arenaTrapStakesActivationCooldownArray[DataSingleton.BossFightLevel - 1])
            {
                if (remainingStakes > 0)
                {
                    lastStakeActivationTime = Time.time;
                    // The camera shake is delayed by the same base delay handed to the stake
                    // anticipation.
                    bossPurple.Invoke("TrapStakesCameraShake", bossPurpleData.arenaTrapStakesAttackBaseDelay);

                    if (shouldDoFirstStakesActivationPattern)
                    {
                        shouldDoFirstStakesActivationPattern = false;
                        bossPurple.purpleArenaStakesManager.StartStakesAntecipation(bossPurple.Player.playerPositionVirtual.position.x, bossPurpleData.arenaTrapStakesAttackBaseDelay, bossPurpleData.arenaTrapStakesMaxNearDistance, 0, bossPurpleData.arenaTrapStakesTotalNumberOfStakesFirstActivation);
                    }
                    else
                    {
                        bossPurple.purpleArenaStakesManager.StartStakesAntecipation(bossPurple.Player.playerPositionVirtual.position.x, bossPurpleData.arenaTrapStakesAttackBaseDelay, bossPurpleData.arenaTrapStakesMaxNearDistance, bossPurpleData.arenaTrapStakesTotalNumberOfStakesNearTarget, bossPurpleData.arenaTrapStakesTotalNumberOfStakes);

                    }
                    // Example: a budget of 3 gives three volleys; at the fourth cooldown the trap
                    // stops and the skill is done.
                    remainingStakes--;
                }
                else
                {
                    trapAttackHasStarted = false;
                    isSkillDone = true;
                }
            }
        }

    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }


}
