/*
 * Drives one boss attack as a step machine, where each animation action trigger advances a private
 * counter by one step. The boss releases wind and feathers and hides out of screen. It then
 * teleports above or below its target and fires a downward trail and arrow. The last step either
 * jumps away with a tweened landing or hands control to BossCyanAttack9 while
 * BossCyanAttack9.remaningQuickAttacks is above zero. Enter must reset the counter and angle
 * before the first trigger, and Exit restores the gravity that Enter switches off.
 */
using DG.Tweening;
using UnityEngine;

public class BossCyanAttack1 : BossCyanState
{
    /// <summary>
    /// Step index for AnimationActionTrigger, reset to 0 in Enter and raised by one per trigger
    /// until step 6.
    /// </summary>
    int counter;
    /// <summary>
    /// Z rotation shared by the trail and the arrow so both line up; Enter sets it to -90, which
    /// turns the +x axis to point straight down.
    /// </summary>
    private float angle;

    public BossCyanAttack1(BossCyan bossCyan, BossCyanSM bossCyanSM, BossCyanData bossCyanData,string animBoolName) : base(bossCyan, bossCyanSM, bossCyanData,animBoolName)
    {

    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if(counter == 0)
        {
            //Wind On
            CyanWindPrefabsScript.teleport = true;
            // The static teleport flag is set first so it is already in place when the pooled wind
            // object is activated; BossCyanAttack2 sets the same flag to false for its push.
            bossCyan.ActivateObjectFromPool(bossCyanData.windPrefabs, bossCyan.cyanVirtualPosition.position, Quaternion.Euler(0, bossCyan.transform.rotation.eulerAngles.y, 0));
            counter++;
        }
        else if (counter == 1)
        {
            //Feather Fall
            CyanFeatherPrefabsScript.teleport = true;
            bossCyan.ActivateObjectFromPool(bossCyanData.featherPrefabs, bossCyan.cyanVirtualPosition.position, Quaternion.Euler(0, bossCyan.transform.rotation.eulerAngles.y, 0));
            // The boss is parked off screen between the feather step and the teleport step, so it
            // is out of view while hidden.
            bossCyan.SetNewPosition(bossCyanData.outOfScreenPosition.x, bossCyanData.outOfScreenPosition.y);
            counter++;
        }
        else if (counter == 2)
        {
            //Object Off / Teleport

            bossCyan.Anim.SetTrigger("quick_Vertical");
            AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanAppear, bossCyan.transform.position);
            bossCyan.SetBossPlayerColliderShouldBeTriggerTo(true);

            //Checar se o player esta em cima ou em baixo

            float groundDistance;

            // The upper shot height is used when the target is on the upper level or when the
            // player is hanging from a ledge; every other case uses the bottom height.
            if (bossCyan.CheckIfTargetOnUpperLevel() || (GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag") && bossCyan.Player.StateMachine.CurrentState == bossCyan.Player.LedgeGrabState))
            {
                groundDistance = bossCyanData.verticalShotGroundDistanceTop;
            }
            else
            {
                groundDistance = bossCyanData.verticalShotGroundDistanceBottom;
            }

            //Calcular se o player esta parado ou nao, caso esteja, pegar posicao dele
            float horizontalPlayerPredictedPositionValue = 0;

            if (GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag"))
            {
                // The aim is led only when the player is dodge rolling or moving at or above the
                // minimum horizontal speed; otherwise the boss teleports straight over the
                // target's x.
                if ((bossCyan.Player.StateMachine.CurrentState == bossCyan.Player.DodgeRollState) || (Mathf.Abs(bossCyan.Player.rb.velocity.x) >= bossCyanData.verticalShotPredictMinPlayerSpeed))
                {
                    // Example: with a range of (2, 4) and the player facing -1, the offset is
                    // between -2 and -4, so the boss appears 2 to 4 units ahead of the player on
                    // the left.
                    horizontalPlayerPredictedPositionValue = Random.Range(bossCyanData.verticalShotMaxPredictDistance.x, bossCyanData.verticalShotMaxPredictDistance.y) * bossCyan.Player.FacingDirection;                    
                }
            }

            //TP

            bossCyan.SetNewPosition(GameMaster.CurrentTargetForEnemiesList[0].position.x + horizontalPlayerPredictedPositionValue, groundDistance);
            
            counter++;
        }
        else if (counter == 3)
        {
            AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanBowDraw, bossCyan.transform.position);
            counter++;
        }
        else if (counter == 4)
        {
            //Instanciar a trail logo antes do tiro usando um evento do boss

            bossCyan.ActivateObjectFromPool(bossCyanData.arrowTrailPrefab, ReturnTrailAndProjectilePosition(), Quaternion.Euler(0, 0, angle));
            counter++;
        }
        else if (counter == 5)
        {
            //Instanciar a Flecha

            AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanBasicArrow, bossCyan.transform.position);
            bossCyan.ActivateObjectFromPool(bossCyanData.cyanBasicProjectile, ReturnTrailAndProjectilePosition(), Quaternion.Euler(0, 0, angle));
            counter++;
        }
        else
        {
            // While BossCyanAttack9 still has quick attacks left, this state does not jump; it
            // clears BossCyanAttack9.verticalShot and switches straight into that attack instead.
            if (BossCyanAttack9.remaningQuickAttacks <= 0)
            {
                //Olhar pro player
                bossCyan.FacePlayer();

                //Entrar no estado Moving
                bossCyan.Anim.SetBool("isMoving", true);
                bossCyan.BossCyanHubState.SetIsMovingToTrue();

                //Pular na direcao do player
                float yPosition = 0;
                // One random factor between 1 and the data maximum stretches both jump distance
                // and duration, so longer jumps also take longer.
                float jumpTimeMultiplier = Random.Range(1f, bossCyanData.cyanJumpMaxDistanceAndTimeMultiplier);

                float initialJumpDistance = bossCyanData.verticalShotAfterJumpDistance * jumpTimeMultiplier;
                float jumpDuration = bossCyanData.verticalShotAfterJumpDuration * jumpTimeMultiplier;

                // This is the share of the arena width that the jump covers. Example: limits (-10,
                // 10) and a distance of 5 give 0.25. With platformRelative 0.1, a jump to the
                // right lands on the floor below 0.65 and on the platform height below 0.75. Above
                // that the direction is reversed. The left side mirrors these thresholds.
                float limitBasedOnCurrentArenaPosition = Mathf.InverseLerp(bossCyanData.arenaLimitsX.x, bossCyanData.arenaLimitsX.y, bossCyanData.arenaLimitsX.x + initialJumpDistance);

                float jumpDirection = 1;
                if (Random.Range(0, 2) == 0)
                {
                    jumpDirection = -1;
                }
                
                //First Confirmation
                if (jumpDirection == 1)
                {
                    //Right
                    if (bossCyan.CheckBossRelativeArenaPosition() < (1 - (limitBasedOnCurrentArenaPosition + bossCyan.platformRelative)))
                    {
                        yPosition = bossCyanData.arenaFloorHeight;
                    }
                    else if (bossCyan.CheckBossRelativeArenaPosition() < (1 - limitBasedOnCurrentArenaPosition))
                    {
                        yPosition = bossCyanData.cyanPlatformsHeight;
                    }
                    else
                    {
                        // Too close to the right edge, so the jump is reversed to the left and
                        // always lands on the floor.
                        jumpDirection *= -1;
                        yPosition = bossCyanData.arenaFloorHeight;
                    }
                }
                else
                {
                    //Left
                    if (bossCyan.CheckBossRelativeArenaPosition() > 0 + (limitBasedOnCurrentArenaPosition + bossCyan.platformRelative))
                    {
                        yPosition = bossCyanData.arenaFloorHeight;
                    }
                    else if (bossCyan.CheckBossRelativeArenaPosition() > limitBasedOnCurrentArenaPosition)
                    {
                        yPosition = bossCyanData.cyanPlatformsHeight;
                    }
                    else
                    {
                        // Too close to the left edge, so the jump is reversed to the right and
                        // always lands on the floor.
                        jumpDirection *= -1;
                        yPosition = bossCyanData.arenaFloorHeight;
                    }
                }

                //Second Confirmation
                if(jumpDirection == bossCyan.FacingDirection)
                {
                    // Flips only when the facing value equals the jump direction.
                    bossCyan.Flip();
                }

                
                //Duration
                jumpDuration *= (1 + (Mathf.Abs(bossCyan.transform.position.y - yPosition) / initialJumpDistance) * bossCyanData.cyanJumpHeightDifferenteDurationInfluenceMultiplier);

                //Height
                float jumpHeight = Mathf.Clamp(bossCyan.transform.position.y - yPosition, 0, 100) / bossCyanData.cyanJumpPowerVariationsDivider + bossCyanData.cyanJumpHeight;


                //Confirm it all
                Vector3 jumpPosition = new Vector3(bossCyan.transform.position.x + initialJumpDistance * jumpDirection, yPosition, bossCyan.transform.position.z);

                // Duration grows with the vertical gap: a gap of 4 over a distance of 8 with a
                // multiplier of 0.5 gives ×1.25. Only a drop adds arc height, because the upward
                // difference is clamped to 0.
                AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanJump, bossCyan.transform.position);

                bossCyan.Anim.ResetTrigger("landing");

                // The previous tween is killed first so that only one tween moves the transform
                // before CurrentTween is replaced.
                bossCyan.KillCurrentTweenIfNotNull();
                // The anticipation delay runs before the jump starts. The completion callback is
                // the only place in this branch that marks the skill and animation as finished, so
                // the state ends at landing.
                bossCyan.CurrentTween = bossCyan.gameObject.transform.DOJump(jumpPosition, jumpHeight, 1, jumpDuration, false).SetDelay(bossCyanData.cyanJumpAntecipationDuration).SetEase(Ease.InOutSine).OnComplete(() =>
                {
                    bossCyan.SetBossLayerToEnemy();

                    bossCyan.Anim.SetTrigger("landing");
                    isSkillDone = true;
                    isAnimationFinished = true;
                    bossCyan.SetBossPlayerColliderShouldBeTriggerTo(false);               

                    // Landing above floor height counts as the upper level and also activates the
                    // platforms.
                    if (yPosition > bossCyanData.arenaFloorHeight)
                    {
                        bossCyan.PlatformsAreActive(true);
                        bossCyan.BossOnUpperLevel = true;
                    }
                    else
                    {
                        bossCyan.BossOnUpperLevel = false;
                    }

                    // Cleared so that a later KillCurrentTweenIfNotNull does not act on this
                    // finished tween.
                    bossCyan.CurrentTween = null;


                });

            }
            else
            {
                //Force bool to false
                BossCyanAttack9.verticalShot = false;
                //Force the attack
                bossCyan.BossCyanSM.ChangeState(bossCyan.BossCyanAttack9);
            }
            
            
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        // Marks the skill as done at the end of the animation, apart from the jump's own
        // completion callback.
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
        // Zero gravity keeps the boss at each teleported position; Exit restores it with
        // ResetGravity.
        bossCyan.RB.gravityScale = 0;
        angle = -90;
        bossCyan.BossCurrentDamage = 1;

        // The boss turns to the player once on entry; later turns come only from the flips in the
        // jump branch.
        bossCyan.FacePlayer();

        AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanDisappear, bossCyan.transform.position);

    }

    public override void Exit()
    {
        base.Exit();
        bossCyan.ResetGravity();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }

    Vector2 ReturnTrailAndProjectilePosition()
    {

        // The x offset is multiplied by FacingDirection so that the muzzle point mirrors with the
        // boss; the y offset is not mirrored.
        return new Vector2(bossCyan.transform.position.x + bossCyanData.verticalShotProjectileOffsets.x * bossCyan.FacingDirection, bossCyan.transform.position.y + bossCyanData.verticalShotProjectileOffsets.y);
    }
}
