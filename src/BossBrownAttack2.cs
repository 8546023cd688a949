/*
 * Runs the seismic impact. The first action trigger warns with dust, an anticipation object and a
 * shake. LogicUpdate then waits and fires the animator trigger that leads to the second action,
 * which activates the hit object with a release shake. The wait ends at a random delay chosen in
 * Enter, or earlier once the player is falling, stunned or shield-broken, but never before the
 * minimum delay. Finish compares the player's health with the Enter snapshot to reset fury or add
 * a miss stack.
 */
using UnityEngine;

public class BossBrownAttack2 : BossBrownState
{
    private int playerHealthBeforeAttack;
    private int counter;
    private float antecipationTime;
    private bool isAntecipating;
    /// <summary>
    /// Random wait picked in Enter between the data's minimum and maximum release delays.
    /// </summary>
    private float currentReleaseDelay;
    public BossBrownAttack2(BossBrown bossBrown, BossBrownSM bossBrownSM, BossBrownData bossBrownData, string animBoolName) : base(bossBrown, bossBrownSM, bossBrownData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
        if (counter == 0)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_FloorRocks_Dust, bossBrown.Player.transform.position);
            bossBrown.seismicImpactAntecipationObj.SetActive(true);

            bossBrown.gameMaster.QueueShakeCamera(bossBrownData.seismicFirstShakeIntensity, bossBrownData.seismicFirstShakeDuration, CameraShakeController.ShakeTween.StartsInThephase);

            antecipationTime = Time.time;
            isAntecipating = true;
        }
        else
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_BigBuild_Release, bossBrown.transform.position);
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_FloorRocks_Surge, bossBrown.Player.transform.position);
            bossBrown.seismicImpactHitObj.SetActive(true);

            bossBrown.gameMaster.QueueShakeCamera(bossBrownData.seismicSecondShakeIntensity, bossBrownData.seismicSecondShakeDuration, CameraShakeController.ShakeTween.EndsInThephase);
        }
        counter++;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        if (bossBrown.Player.PlayerHealth.PlayerCurrentHealth < playerHealthBeforeAttack)
        {
            bossBrown.ResetFury(true);
        }
        else
        {
            bossBrown.IncreaseFuryStacksMissedAttack();
        }

        isSkillDone = true;
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();
        isAntecipating = false;
        counter = 0;
        playerHealthBeforeAttack = bossBrown.Player.PlayerHealth.PlayerCurrentHealth;
        currentReleaseDelay = Random.Range(bossBrownData.seismicImpactMinReleaseDelay, bossBrownData.seismicImpactMaxReleaseDelay);
        bossBrown.AddDelayToCastAttacks();
    }

    public override void Exit()
    {
        base.Exit();
        bossBrown.SeismicImpactStartTime = Time.time;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
        if (isAntecipating)
        {
            // Fires when the random delay has passed, or when the first enemy target is tagged
            // PlayerTag and the player is falling in the air, stunned or shield-broken. In either
            // case the minimum delay must also have passed. Example: with a minimum of 0.5 and a
            // chosen delay of 1.5, a player who starts falling at 0.3 s still waits until 0.5 s.
            if ((Time.time >= antecipationTime + currentReleaseDelay ||
                ((bossBrown.Player.StateMachine.CurrentState == bossBrown.Player.InAirState && bossBrown.Player.rb.velocity.y < 0) ||
                (bossBrown.Player.CurrentStunTime > 0f || bossBrown.Player.ShieldState.currentShieldModifier == PlayerShieldState.ShieldModifier.shieldBreak))
                && GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag")) &&
                Time.time >= antecipationTime + bossBrownData.seismicImpactMinReleaseDelay)
            {
                // Cleared first so the trigger is set only once per anticipation.
                isAntecipating = false;
                bossBrown.Anim.SetTrigger("trigger");
            }
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }
}
