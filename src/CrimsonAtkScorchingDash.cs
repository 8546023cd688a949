/*
 * Runs a dash across the arena toward the far side, optionally leaving a timed sequence of fire
 * pillars. `Enter` turns the boss to face away from its nearer side wall. The first action event
 * starts the dash tween and the first pillar. `LogicUpdate` then fires the animator trigger
 * partway through the dash and spawns the remaining pillars at the health state's interval. The
 * second action event surges the ground fire.
 */
using UnityEngine;
using DG.Tweening;

public class CrimsonAtkScorchingDash : BossCrimsonState
{
    private float dashStartTime;
    /// <summary>
    /// Dash duration times the interruption multiplier; e.g. 1.2 s × 0.75 fires the animator
    /// trigger 0.9 s after the dash starts.
    /// </summary>
    private float currentDashDurationUntilTrigger;
    private bool dashHasStarted;

    private float lastScorchingDashFirePillarTime;
    private bool spawningFirePillars;
    /// <summary>
    /// Index of the next pillar position; pillars are spawned from the last array element down to
    /// index 0.
    /// </summary>
    private int numberOfFirePillarsToSpawn;
    private Vector2 firePillarPositionVector;

    private int counter;

    public CrimsonAtkScorchingDash(BossCrimson bossCrimson, BossCrimsonSM bossCrimsonSM, BossCrimsonData bossCrimsonData, string animBoolName) : base(bossCrimson, bossCrimsonSM, bossCrimsonData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (counter == 0)
        {
            bossCrimson.groundFireScript.Fade();
            bossCrimson.SetBossPlayerColliderShouldBeTriggerTo(true);

            float dashDuration = bossCrimsonData.scorchingDashDuration;
            currentDashDurationUntilTrigger = dashDuration * bossCrimsonData.scorchingDashInterruptionMultiplier;
            dashStartTime = Time.time;
            dashHasStarted = true;

            AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeScorchingDash_Dash, bossCrimson.transform.position);
            bossCrimson.GameMaster.QueueShakeCamera(bossCrimsonData.scorchingDashShakeIntensity, bossCrimsonData.scorchingDashShakeDuration);
            bossCrimson.scorchingDashEffectsObj.SetActive(true);

            bossCrimson.KillCurrentTweenIfNotNull();
            // Destination x is the data's `y` component mirrored by facing, so a value of 8 sends
            // the boss to x 8 facing right or -8 facing left; the collider becomes solid again
            // only when the tween completes.
            bossCrimson.currentTween = bossCrimson.transform.DOMoveX(bossCrimsonData.scorchingDashSpawnPositionsX.y * bossCrimson.FacingDirection, dashDuration).SetEase(Ease.OutSine).OnComplete(() =>
            {
                bossCrimson.SetBossPlayerColliderShouldBeTriggerTo(false);
                bossCrimson.currentTween = null;
            });

            // Health state 0 spawns no pillars; the else branch treats any other non-1 value as
            // state 2.
            if (bossCrimson.CrimsonCurrentHealthState != 0)
            {
                spawningFirePillars = true;
                lastScorchingDashFirePillarTime = Time.time;

                if (bossCrimson.CrimsonCurrentHealthState == 1)
                {
                    // The first pillar comes from the last element; e.g. with four positions index
                    // 3 is spawned here and the update loop spawns 2, 1 and 0.
                    numberOfFirePillarsToSpawn = bossCrimsonData.scorchingDashFirePillarsPositions1.Length - 1;
                    firePillarPositionVector.Set(bossCrimsonData.scorchingDashFirePillarsPositions1[numberOfFirePillarsToSpawn] * bossCrimson.FacingDirection, bossCrimsonData.firePillarHeight);
                }
                else //CrimsonCurrentHealthState is 2
                {
                    numberOfFirePillarsToSpawn = bossCrimsonData.scorchingDashFirePillarsPositions2.Length - 1;
                    firePillarPositionVector.Set(bossCrimsonData.scorchingDashFirePillarsPositions2[numberOfFirePillarsToSpawn] * bossCrimson.FacingDirection, bossCrimsonData.firePillarHeight);
                }

                BossCrimsonBasicProjectileScript.staticProjectileModifier = BossCrimsonBasicProjectileScript.JadeProjectileState.firePillars;
                bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, firePillarPositionVector, Quaternion.Euler(0f, bossCrimson.transform.eulerAngles.y, 0f));

                numberOfFirePillarsToSpawn--;
            }

            counter++;
        }
        else if (counter == 1) //Dash End
        {
            bossCrimson.groundFireScript.Surge();
            counter++;
        }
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
        spawningFirePillars = false;

        AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeScorchingDash_Start, bossCrimson.transform.position);

        CrimsonTeleportState.scorchingDashTeleport = false;
        dashHasStarted = false;
        // Dash contact damage replaces the boss's current damage for this attack.
        bossCrimson.BossCurrentDamage = bossCrimsonData.scorchingDashDamage;

        // Flips when the boss faces the wall on its own side of x = 0, so the dash always crosses
        // toward the other side.
        if ((bossCrimson.transform.position.x < 0f && bossCrimson.FacingDirection == -1) || (bossCrimson.transform.position.x > 0f && bossCrimson.FacingDirection == 1))
        {
            bossCrimson.Flip();
        }

        counter = 0;
    }

    public override void Exit()
    {
        base.Exit();

        spawningFirePillars = false;
        bossCrimson.scorchingDashEffectsObj.SetActive(false);
        bossCrimson.ScorchingDashCooldownStartTime = Time.time;
        // Killing the tween skips its completion callback, so a dash cut short does not clear
        // `currentTween` or restore the solid collider here.
        bossCrimson.KillCurrentTweenIfNotNull();

        // Sets the hub's static flag to skip pillars after this dash.
        BossCrimsonHubState.skipPillars = true;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // `dashHasStarted` is cleared so the animator trigger fires once per dash.
        if (dashHasStarted && Time.time >= dashStartTime + currentDashDurationUntilTrigger)
        {
            dashHasStarted = false;
            bossCrimson.Anim.SetTrigger("trigger");
        }

        // The interval array is indexed by health state, and spawning stops once the index drops
        // below 0.
        if (spawningFirePillars && numberOfFirePillarsToSpawn >= 0 && Time.time >= lastScorchingDashFirePillarTime + bossCrimsonData.scorchingDashFirePillarsIntervals[bossCrimson.CrimsonCurrentHealthState])
        {
            lastScorchingDashFirePillarTime = Time.time;

            if (bossCrimson.CrimsonCurrentHealthState == 1)
            {
                firePillarPositionVector.Set(bossCrimsonData.scorchingDashFirePillarsPositions1[numberOfFirePillarsToSpawn] * bossCrimson.FacingDirection, bossCrimsonData.firePillarHeight);
            }
            else //CrimsonCurrentHealthState is 2
            {
                firePillarPositionVector.Set(bossCrimsonData.scorchingDashFirePillarsPositions2[numberOfFirePillarsToSpawn] * bossCrimson.FacingDirection, bossCrimsonData.firePillarHeight);
            }

            BossCrimsonBasicProjectileScript.staticProjectileModifier = BossCrimsonBasicProjectileScript.JadeProjectileState.firePillars;
            bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, firePillarPositionVector, Quaternion.Euler(0f, bossCrimson.transform.eulerAngles.y, 0f));

            numberOfFirePillarsToSpawn--;

            // In the fourth phase one extra pillar, turned 90° about z at a fixed position, is
            // added when the update loop's decrement reaches 2, i.e. right after index 3 is
            // spawned here; the first pillar's decrement in the action event is not checked.
            if (numberOfFirePillarsToSpawn == 2 && bossCrimson.FourthPhaseIsActive)
            {
                BossCrimsonBasicProjectileScript.currentJadeProjectileLayerOrder = bossCrimsonData.jadeProjectileMinLayerOrder + 1;
                firePillarPositionVector = bossCrimsonData.scorchingDashFourthPhasePillarPosition;
                bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, firePillarPositionVector, Quaternion.Euler(0f, bossCrimson.transform.eulerAngles.y, 90f));
            }
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }
}
