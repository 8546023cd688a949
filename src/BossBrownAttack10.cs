/*
 * Runs a rage blast while the boss stands in place facing the player. Each AnimationActionTrigger
 * call advances a counter: the first call spawns a warning object, and later calls spawn the blast
 * with a camera shake. Enter snapshots the player's health. AnimationFinishTrigger then resets
 * fury if that health dropped, adds a missed-attack stack otherwise, and marks the skill done.
 */
using UnityEngine;

public class BossBrownAttack10 : BossBrownState
{
    private int playerHealthBeforeAttack;
    /// <summary>
    /// Counts action triggers since Enter. A value of 0 selects the anticipation spawn and any
    /// higher value selects the blast, so a third trigger would spawn another blast.
    /// </summary>
    private int counter;
    public BossBrownAttack10(BossBrown bossBrown, BossBrownSM bossBrownSM, BossBrownData bossBrownData, string animBoolName) : base(bossBrown, bossBrownSM, bossBrownData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
        if (counter == 0)
        {
            // Both spawns use the aux point and keep only the boss's yaw, so the effect faces the
            // same way as the boss.
            bossBrown.ActivateObjectFromPool(bossBrownData.rageBlastAntecipationObj, bossBrown.aux.position, Quaternion.Euler(0, bossBrown.transform.rotation.eulerAngles.y, 0));
        }
        else
        {
            bossBrown.ActivateObjectFromPool(bossBrownData.rageBlastObj, bossBrown.aux.position, Quaternion.Euler(0, bossBrown.transform.rotation.eulerAngles.y, 0));

            bossBrown.gameMaster.QueueShakeCamera(bossBrownData.rageBlastReleaseShakeIntensityAndDuration.x, bossBrownData.rageBlastReleaseShakeIntensityAndDuration.y, CameraShakeController.ShakeTween.StartsAndEndsInThephase);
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
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_RageBurst, bossBrown.orangeVirtualPosition.position);
        // The counter has to be cleared here, or a re-entered state would skip straight to the
        // blast.
        counter = 0;
        bossBrown.FacePlayer();
        playerHealthBeforeAttack = bossBrown.Player.PlayerHealth.PlayerCurrentHealth;

        bossBrown.gameMaster.QueueShakeCamera(bossBrownData.rageBlastStartShakeIntensityAndDuration.x, bossBrownData.rageBlastStartShakeIntensityAndDuration.y, CameraShakeController.ShakeTween.StartsAndEndsInThephase,false);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
        // Zeroed every physics step so the boss holds its position for the whole attack.
        bossBrown.SetVelocityZero();
    }
}
