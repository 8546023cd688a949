using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hub of the Yellow fight. The boss hovers and levitates near the target, idles for the level's
/// idle range (bossYellowIdleArray), then takes one action: the mandala frenzy (once per fight,
/// from mandalaBombMinLvToUse, mandalaFrenzyDelayToUse after the intro), else the blink when it is
/// off cooldown, else one of the unlocked relic skills that is off cooldown and whose relic is
/// free (picked at random; the boss stays here and idles again), else the homing shot. The
/// mirror's reflect and the jewels' orbit run on their own. Mandala bombs left by a blink, and the
/// frenzy's bombs, are cast from here.
/// </summary>
public class BossYellowHubState : BossYellowState
{
    private bool idleLock;
    private float idleLockStartTime;
    private float idleLockDuration;

    private bool frenzyIsRunning;
    private bool frenzyBombsStarted;
    private float frenzyStartTime;

    private readonly List<System.Action> availableRelicSkills = new List<System.Action>();

    public BossYellowHubState(BossYellow bossYellow, BossYellowSM bossYellowSM, BossYellowData bossYellowData, string animBoolName) : base(bossYellow, bossYellowSM, bossYellowData, animBoolName)
    {
    }

    /// <summary>
    /// Lengthens the current idle, e.g. by the mirror's travel time to the radiate position.
    /// </summary>
    public void AddIdleTime(float time)
    {
        idleLockDuration += time;
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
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

        RestartIdle(ReturnRandomIdleDuration());
        // Bombs left by the blink hold the boss here a little longer while they are cast.
        if (bossYellow.RemainingMandalaBombsToCast > 0 && !bossYellow.IsUsingMandalaFrenzy)
        {
            AddIdleTime(bossYellowData.mandalaBombsAfterDashAddedIdle);
        }
    }

    public override void Exit()
    {
        base.Exit();

        bossYellow.KillCurrentMovementTweenIfNotNull();
        bossYellow.ReturnYellowChildObjToZeroHeight();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        if (isExitingState)
        {
            return;
        }

        // During the frenzy the boss is off screen and BossYellow moves it.
        if (!bossYellow.IsUsingMandalaFrenzy)
        {
            bossYellow.FacePlayer();
            bossYellow.Hover();
            bossYellow.Levitate();
        }

        UpdateMandalaFrenzy();
        CastMandalaBombs();

        if (idleLock && Time.time >= idleLockStartTime + idleLockDuration)
        {
            idleLock = false;
        }

        if (GameMaster.IsFightingBoss && BossRedExecutionMarkScript.currentExecutionState != BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted && !idleLock && !bossYellow.IsUsingMandalaFrenzy)
        {
            ChooseNextAction();
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        // Hovering is done by tweens, so the body keeps no velocity of its own.
        bossYellow.SetVelocityZero();
    }

    private void ChooseNextAction()
    {
        if (DataSingleton.BossFightLevel >= bossYellowData.mandalaBombMinLvToUse && !bossYellow.AlreadyUsedMandalaFrenzy && Time.time >= bossYellow.FightStartTime + ReturnMandalaFrenzyDelay())
        {
            StartMandalaFrenzy();
        }
        else if (bossYellow.CheckBlinkCooldown())
        {
            bossYellowSM.ChangeState(bossYellow.YellowAtkBlink);
        }
        else if (!UseRandomRelicSkill())
        {
            bossYellowSM.ChangeState(bossYellow.YellowAtkHomingShot);
        }
    }

    /// <summary>
    /// Returns false when no relic skill can be used now.
    /// </summary>
    private bool UseRandomRelicSkill()
    {
        availableRelicSkills.Clear();

        bool mirrorIsFree = !bossYellow.yellowMirror.CheckIfMirrorIsUsingSkill();
        if (bossYellow.UnlockedMirrorLaser && mirrorIsFree && bossYellow.CheckLaserBeamCooldown())
        {
            availableRelicSkills.Add(bossYellow.yellowMirror.Laser);
        }
        if (bossYellow.UnlockedMirrorRadiate && mirrorIsFree && bossYellow.CheckRadiateCooldown())
        {
            // The longer idle is set first; the mirror then adds its travel time to it.
            availableRelicSkills.Add(() =>
            {
                idleLockDuration *= bossYellowData.mirrorRadiateIdleTimeMultiplier;
                bossYellow.yellowMirror.Radiate();
            });
        }

        bool swordIsFree = !bossYellow.yellowSword.CheckIfSwordIsUsingAttack() && !bossYellow.yellowSword.IsStuck;
        if (bossYellow.UnlockedSwordSlash && swordIsFree && bossYellow.CheckSlashCooldown())
        {
            availableRelicSkills.Add(bossYellow.yellowSword.SwordSlash);
        }
        if (bossYellow.UnlockedSwordThrust && swordIsFree && bossYellow.CheckThrustCooldown())
        {
            availableRelicSkills.Add(bossYellow.yellowSword.Thrust);
        }
        if (bossYellow.UnlockedSwordFlurry && swordIsFree && bossYellow.CheckFlurryCooldown())
        {
            availableRelicSkills.Add(bossYellow.yellowSword.SwordFlurry);
        }

        bool jewelsAreFree = !bossYellow.yellowJewels.CheckIfJewelsIsAttacking();
        if (bossYellow.UnlockedJewelsAccelerate && jewelsAreFree && bossYellow.CheckAccelerateCooldown() &&
            Vector2.Distance(bossYellow.transform.position, GameMaster.CurrentTargetForEnemiesList[0].position) >= bossYellowData.jewelsAccelerateMinDistanceToUse)
        {
            availableRelicSkills.Add(bossYellow.yellowJewels.Accelerate);
        }
        if (bossYellow.UnlockedJewelsRicochet && jewelsAreFree && bossYellow.CheckRicochet3Cooldown())
        {
            availableRelicSkills.Add(() =>
            {
                bossYellow.yellowJewels.Ricochet();
                AddIdleTime(bossYellowData.jewelsRicochetCastIdleIncrease);
            });
        }

        if (availableRelicSkills.Count == 0)
        {
            return false;
        }

        RestartIdle(ReturnRandomIdleDuration());
        availableRelicSkills[Random.Range(0, availableRelicSkills.Count)]();
        return true;
    }

    #region Mandala bombs
    /// <summary>
    /// In hard mode the delay is shortened by mandalaFrenzyDelayReduceByLvUnder10 for each kami
    /// short of 9 defeated, as BossRed does with its lost souls.
    /// </summary>
    private float ReturnMandalaFrenzyDelay()
    {
        float delay = bossYellowData.mandalaFrenzyDelayToUse;
        if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode)
        {
            delay -= (9 - DataSingleton.defeatedKamiList.Count) * bossYellowData.mandalaFrenzyDelayReduceByLvUnder10;
        }
        return delay;
    }

    /// <summary>
    /// The big mandala goes off at the boss, which BossYellow then sends off screen and follows
    /// with the moon explosion; the frenzy bombs start with the explosion and their cast delay
    /// shortens over mandalaFrenzyDuration, after which the closing big mandala brings the boss
    /// back and BossYellow ends the frenzy.
    /// </summary>
    private void StartMandalaFrenzy()
    {
        bossYellow.AlreadyUsedMandalaFrenzy = true;
        bossYellow.IsUsingMandalaFrenzy = true;
        frenzyIsRunning = true;
        frenzyBombsStarted = false;
        frenzyStartTime = Time.time;
        bossYellow.RemainingMandalaBombsToCast = 0;
        bossYellow.KillCurrentMovementTweenIfNotNull();
        bossYellow.SpawnBigMandalaBomb();
    }

    private void UpdateMandalaFrenzy()
    {
        if (!frenzyIsRunning)
        {
            return;
        }

        if (!bossYellow.IsUsingMandalaFrenzy)
        {
            frenzyIsRunning = false;
            RestartIdle(bossYellowData.mandalaFrenzyDelayToEndIdle);
        }
        else if (!frenzyBombsStarted)
        {
            if (Time.time >= frenzyStartTime + bossYellowData.mandalaBigDelayForBossReturn + bossYellowData.mandalaFrenzyDelayForMoonExplosion)
            {
                frenzyBombsStarted = true;
                bossYellow.StartMandalaFrenzyBombs();
            }
        }
        else if (bossYellow.RemainingMandalaBombsToCast > 0)
        {
            float progress = (Time.time - bossYellow.MandalaFrenzyBombsStartTime) / bossYellowData.mandalaFrenzyDuration;
            bossYellow.CurrentMandalaBombCastDelay = Mathf.Lerp(bossYellowData.mandalaFrenzyMaxAndMinCastDelay.x, bossYellowData.mandalaFrenzyMaxAndMinCastDelay.y, progress);
            if (progress >= 1f)
            {
                bossYellow.RemainingMandalaBombsToCast = 0;
                bossYellow.SpawnBigMandalaBomb();
            }
        }
    }

    /// <summary>
    /// One bomb per cast delay. The first of a series lands on the target, clamped to the limits;
    /// later ones take a random spot at least mandalaBombMinDistanceFromOthers from the bombs still
    /// out, and after 50 rejected spots the cast is used up without a bomb.
    /// </summary>
    private void CastMandalaBombs()
    {
        if (bossYellow.RemainingMandalaBombsToCast <= 0 || Time.time < bossYellow.LastMandalaBombCastTime + bossYellow.CurrentMandalaBombCastDelay)
        {
            return;
        }
        bossYellow.LastMandalaBombCastTime = Time.time;

        Vector2 position = Vector2.zero;
        bool canSpawn = false;
        if (bossYellow.mandalaBombsList.Count == 0)
        {
            canSpawn = true;
            position.Set(Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x, bossYellowData.mandalaBombArenaLimitsX.x, bossYellowData.mandalaBombArenaLimitsX.y),
                         Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.y, bossYellowData.mandalaBombArenaLimitsY.x, bossYellowData.mandalaBombArenaLimitsY.y));
        }
        else
        {
            for (int tries = 0; tries < 50 && !canSpawn; tries++)
            {
                position.Set(Random.Range(bossYellowData.mandalaBombArenaLimitsX.x, bossYellowData.mandalaBombArenaLimitsX.y), Random.Range(bossYellowData.mandalaBombArenaLimitsY.x, bossYellowData.mandalaBombArenaLimitsY.y));
                canSpawn = true;
                for (int i = 0; i < bossYellow.mandalaBombsList.Count; i++)
                {
                    if (Vector2.Distance(bossYellow.mandalaBombsList[i].transform.position, position) < bossYellowData.mandalaBombMinDistanceFromOthers)
                    {
                        canSpawn = false;
                        break;
                    }
                }
            }
        }

        if (canSpawn)
        {
            BossYellowMandalaBomb.bigMandala = false;
            bossYellow.mandalaBombsList.Add(bossYellow.ActivateObjectFromPool(bossYellowData.mandalaBombObj, position, Quaternion.Euler(0f, 0f, 0f)));
        }
        bossYellow.RemainingMandalaBombsToCast--;
    }
    #endregion

    private void RestartIdle(float duration)
    {
        idleLock = true;
        idleLockStartTime = Time.time;
        idleLockDuration = duration;
    }

    /// <summary>
    /// Float Random.Range includes both ends of the level's (min, max) pair.
    /// </summary>
    private float ReturnRandomIdleDuration()
    {
        Vector2 idleRange = bossYellowData.bossYellowIdleArray[DataSingleton.BossFightLevel - 1];
        return Random.Range(idleRange.x, idleRange.y);
    }
}
