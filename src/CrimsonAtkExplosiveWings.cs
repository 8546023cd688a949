/*
 * Runs the boss's pillar-summoning phase change as a state. Enter raises the health state up to 2,
 * or once it is 2 turns on the fourth phase if the fight level is high enough. Unless the
 * fight-start flag is set, Enter also freezes time and shakes the camera, and it turns off
 * gravity. Each animation action trigger then advances a counter: the first summons a central
 * pillar, the next two add side pillar pairs only at health state 2, the fourth adds a fixed
 * pillar only in the fourth phase, and the fifth updates the health gems. Exit writes the health
 * state to the animator, back-dates three other attacks' cooldowns and drops the boss to the floor
 * if airborne.
 */
using UnityEngine;
using DG.Tweening;

public class CrimsonAtkExplosiveWings : BossCrimsonState
{
    private int counter;
    private Tween hudTween;

    public CrimsonAtkExplosiveWings(BossCrimson bossCrimson, BossCrimsonSM bossCrimsonSM, BossCrimsonData bossCrimsonData, string animBoolName) : base(bossCrimson, bossCrimsonSM, bossCrimsonData, animBoolName)
    {
    }
    
    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        //Central Fire Pillar Projectile
        if (counter == 0)
        {
            // Spawns at the boss's x but at the configured pillar height, carrying the boss's
            // facing in the y rotation.
            Vector2 fireFromAbovePosition = new Vector2(bossCrimson.transform.position.x, bossCrimsonData.firePillarHeight);
            BossCrimsonBasicProjectileScript.staticProjectileModifier = BossCrimsonBasicProjectileScript.JadeProjectileState.explosiveWings;
            bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, fireFromAbovePosition, Quaternion.Euler(0, bossCrimson.transform.eulerAngles.y, 0));

            if (bossCrimson.FourthPhaseIsActive)
            {
                AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jade_FourthPhase, bossCrimson.transform.position);
                
                // The HUD is snapped to the start height on local y, then tweened on its anchored
                // y to the end height, and hudTween clears itself on completion.
                bossCrimson.jadeFourthPhaseHud.gameObject.SetActive(true);
                bossCrimson.jadeFourthPhaseHud.localPosition = new Vector3(bossCrimson.jadeFourthPhaseHud.localPosition.x, bossCrimsonData.fourthPhaseHudStartAndEndHeight.x, bossCrimson.jadeFourthPhaseHud.localPosition.z);
                
                hudTween = bossCrimson.jadeFourthPhaseHud.DOAnchorPosY(bossCrimsonData.fourthPhaseHudStartAndEndHeight.y, bossCrimsonData.fourthPhaseHudMoveDuration).SetEase(Ease.OutCirc).OnComplete(delegate
                {
                    hudTween = null;
                });
            }
            else
            {
                AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadePillar_SummonPillar1, bossCrimson.transform.position);
            }
        }
        //Side Fire Pillar Projectiles
        else if (counter < 3 && bossCrimson.CrimsonCurrentHealthState == 2)
        {
            // counter is 1 or 2 here, so it selects entries 0 and 1 of the offsets array. Each
            // entry yields one pillar to the right of the boss and a mirrored one to the left.
            var fireFromAboveXPosition = bossCrimson.transform.position.x + bossCrimsonData.secondExplosiveWingsPillarsPositions[counter - 1];
            Vector2 fireFromAbovePosition1 = new Vector2(fireFromAboveXPosition, bossCrimsonData.firePillarHeight);
            BossCrimsonBasicProjectileScript.staticProjectileModifier = BossCrimsonBasicProjectileScript.JadeProjectileState.firePillars;
            bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, fireFromAbovePosition1, Quaternion.Euler(0, bossCrimson.transform.eulerAngles.y, 0));
            
            fireFromAboveXPosition = bossCrimson.transform.position.x - bossCrimsonData.secondExplosiveWingsPillarsPositions[counter - 1];
            fireFromAbovePosition1.Set(fireFromAboveXPosition, bossCrimsonData.firePillarHeight);
            BossCrimsonBasicProjectileScript.staticProjectileModifier = BossCrimsonBasicProjectileScript.JadeProjectileState.firePillars;
            bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, fireFromAbovePosition1, Quaternion.Euler(0, bossCrimson.transform.eulerAngles.y, 0));
        }
        else if (counter == 3 && bossCrimson.FourthPhaseIsActive)
        {
            // Layer order is set one above the minimum before this activation, and the pillar goes
            // to a fixed arena position, turned 90 degrees about z.
            BossCrimsonBasicProjectileScript.currentJadeProjectileLayerOrder = bossCrimsonData.jadeProjectileMinLayerOrder + 1;
            BossCrimsonBasicProjectileScript.staticProjectileModifier = BossCrimsonBasicProjectileScript.JadeProjectileState.firePillars;
            bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, bossCrimsonData.scorchingDashFourthPhasePillarPosition, Quaternion.Euler(0, bossCrimson.transform.eulerAngles.y, 90));
        }
        else if (counter == 4)
        {
            bossCrimson.SetCanTakeHitToFalse();
            bossCrimson.SetBossLayerOrderToFront();
            
            // Gem i is shown when i is at most the health state, and the last gem is also shown in
            // the fourth phase. Example with 4 gems: health state 1 shows gems 0 and 1, while
            // state 2 with the fourth phase shows all four.
            for (int i = 0; i < bossCrimson.jadeBarGemsArray.Length; i++)
            {
                bool enableGem;
                
                if (i == bossCrimson.jadeBarGemsArray.Length - 1 && bossCrimson.FourthPhaseIsActive)
                {
                    enableGem = true;
                }
                else if (i > bossCrimson.CrimsonCurrentHealthState)
                {
                    enableGem = false;
                }
                else
                {
                    enableGem = true;
                }

                bossCrimson.jadeBarGemsArray[i].SetActive(enableGem);
            }
        }

        // counter advances on every trigger, even when no branch ran, so each trigger number maps
        // to a fixed step whatever the health state.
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

        bossCrimson.KillCurrentTweenIfNotNull();
        CrimsonTeleportState.scorchingDashTeleport = false;
        counter = 0;
    
        //fightStartTransition to make it so that Crimson stays in place for this animation during the fight's start.
        if (!bossCrimson.Anim.GetBool("fightStartTransition"))
        {
            bossCrimson.healthPhaseTransitionHitObj.SetActive(true);
            AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadePillar_Start, bossCrimson.transform.position);
            bossCrimson.GameMaster.SlowGameTimeScaleForDuration(0f, bossCrimsonData.explosiveWingsFreezeDuration);
            bossCrimson.GameMaster.QueueShakeCamera(bossCrimsonData.explosiveWingsFirstShakeIntensity, bossCrimsonData.explosiveWingsFirstShakeDuration, 1, false);
        }
        
        if (bossCrimson.groundFireScript.GroundFireIsActive)
        {
            bossCrimson.groundFireScript.Fade();
        }

        bossCrimson.FacePlayer();
        
        // Gravity stays off for the whole animation. Exit restores it directly when grounded, or
        // after the fall tween otherwise.
        bossCrimson.RB.gravityScale = 0;

        //Final damage is the base for the ground pillars.
        bossCrimson.BossCurrentDamage = bossCrimsonData.explosiveWingsDamage;

        //Pillar pattern after health decreasing.
        if (bossCrimson.CrimsonCurrentHealthState < 2)
        {
            // Each use raises the health state by one up to 2, and on reaching 2 every fire pillar
            // still active is triggered. When the state is already 2, this use instead turns on
            // the fourth phase if the fight level meets the minimum.
            bossCrimson.CrimsonCurrentHealthState++;
            
            if (bossCrimson.CrimsonCurrentHealthState == 2 && BossCrimsonBasicProjectileScript.currentActiveFirePillars != null && BossCrimsonBasicProjectileScript.currentActiveFirePillars.Count > 0)
            {
                for (int i = 0; i < BossCrimsonBasicProjectileScript.currentActiveFirePillars.Count; i++)
                {
                    BossCrimsonBasicProjectileScript.currentActiveFirePillars[i].SetTrigger();
                }
            }
        }
        else if (DataSingleton.BossFightLevel >= bossCrimsonData.fourthPhaseMinLvToUse)
        {
            bossCrimson.FourthPhaseIsActive = true;
        }
    }

    public override void Exit()
    {
        BossCrimsonHubState.skipPillars = true;
        // The animator receives the health state as it was changed in Enter.
        bossCrimson.Anim.SetInteger("healthModifier", bossCrimson.CrimsonCurrentHealthState);
        bossCrimson.Anim.SetBool("fightStartTransition", false);
        bossCrimson.healthPhaseTransitionHitObj.SetActive(false);
        bossCrimson.SetCanTakeHitToTrue();
        bossCrimson.SetBossLayerOrderToBack();
        // Start times are back-dated by 99 seconds, so a start-plus-cooldown comparison treats any
        // of these cooldowns under 99 seconds as already over.
        bossCrimson.CrimsonCometCooldownStartTime = Time.time - 99f;
        bossCrimson.ScorchingDashCooldownStartTime = Time.time - 99f;
        bossCrimson.FireFromAboveCooldownStartTime = Time.time - 99f;

        // When airborne, the boss is tweened down to the floor height, and gravity and the solid
        // player collider return only when that tween completes. Killing any prior tween first
        // keeps two moves from fighting over the position.
        if (!isGrounded)
        {
            bossCrimson.KillCurrentTweenIfNotNull();
            bossCrimson.currentTween = bossCrimson.transform.DOMoveY(bossCrimsonData.crimsonArenaFloorHeight, bossCrimsonData.fireFromAboveFallDuration).SetEase(Ease.InOutSine).OnComplete(delegate
            {
                bossCrimson.ResetGravity();
                bossCrimson.SetBossPlayerColliderShouldBeTriggerTo(false);
                bossCrimson.currentTween = null;
            });
        }
        else
        {
            bossCrimson.ResetGravity();
        }

        base.Exit();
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
