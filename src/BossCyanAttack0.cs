/*
 * A boss state that plays a teleporting quick shot as a sequence of steps. Each animation action
 * event advances a counter through those steps: wind and feather effects, a move out of view, a
 * reappearance beside the first enemy target at floor or platform height, a bow draw, then a trail
 * and a projectile. After the last step the state either hands over to BossCyanAttack9 while its
 * static remaining-quick-attack count is positive, or makes a tweened jump whose completion
 * callback ends the skill. Enter resets the counter and zeroes gravity, and Exit restores the
 * collider and gravity.
 */
using UnityEngine;
using DG.Tweening; 

public class BossCyanAttack0 : BossCyanState
{
    private float angle;
    /// <summary>
    /// Step index for AnimationActionTrigger, reset to 0 in Enter. Steps advance in the order the
    /// animation fires its action events.
    /// </summary>
    private int counter ;
    private float yTeleport;
    
    public BossCyanAttack0(BossCyan bossCyan, BossCyanSM bossCyanSM, BossCyanData bossCyanData, 
        string animBoolName) : base(bossCyan, bossCyanSM, bossCyanData, animBoolName)
    {
    }
    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        // Each step raises the counter by one, so the animation must fire one action event per
        // step. Events after the sixth reach the final else branch.
        if(counter == 0)
        {
            // The static flag is set before activation because the wind object reads it in
            // OnEnable to choose its animation.
            CyanWindPrefabsScript.teleport = true;
            bossCyan.ActivateObjectFromPool(bossCyanData.windPrefabs,bossCyan.cyanVirtualPosition.position, Quaternion.Euler(0f,bossCyan.transform.rotation.eulerAngles.y,0f));
            counter++;
        }
        else if (counter ==1)
        {
            // The boss collider stays a trigger from here until the jump lands or the state exits.
            bossCyan.BossCollider.isTrigger = true;
            CyanFeatherPrefabsScript.teleport = true;
            bossCyan.ActivateObjectFromPool(bossCyanData.featherPrefabs,bossCyan.cyanVirtualPosition.position, Quaternion.Euler(0f,bossCyan.transform.rotation.eulerAngles.y,0f));
            bossCyan.SetNewPosition(bossCyanData.outOfScreenPosition.x, bossCyanData.outOfScreenPosition.y);
            counter++;
        }
        else if(counter == 2)
        {
            bossCyan.Anim.SetTrigger("quick_Horizontal");
            AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanAppear, bossCyan.transform.position);
            bossCyan.SetBossPlayerColliderShouldBeTriggerTo(true);
            // A player in the ledge grab state counts as being on the upper level. Both checks
            // read the first entry of CurrentTargetForEnemiesList.
            if(bossCyan.CheckIfTargetOnUpperLevel() || (GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag") && bossCyan.Player.StateMachine.CurrentState == bossCyan.Player.LedgeGrabState))
            {
                yTeleport = bossCyanData.cyanPlatformsHeight + bossCyanData.quickShotTeleportOffsetFloor;
            }
            else
            {
                yTeleport = bossCyanData.arenaFloorHeight + bossCyanData.quickShotTeleportOffsetFloor;
            }
            // Example: with a distance of 3, a target at x 10 and a relative arena position of
            // 0.7, CheckTargetPosition returns -1 and the boss appears at x 7.
            bossCyan.SetNewPosition(GameMaster.CurrentTargetForEnemiesList[0].position.x + (bossCyanData.quickShotDistanceFromPlayer * CheckTargetPosition()), yTeleport );
            bossCyan.FacePlayer();
            counter++;
        }
        else if(counter == 3)
        {
            UpdateArrowAngle();
            AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanBowDraw, bossCyan.transform.position);
            counter++;
        }
        else if(counter == 4)
        {
            // The trail and the projectile spawn at the same offset point with the same z rotation
            // taken from angle.
            bossCyan.ActivateObjectFromPool(bossCyanData.arrowTrailPrefab,ReturnTrailAndProjectilePosition(), Quaternion.Euler(0f,0f,angle));
            counter++;
        }
        else if(counter == 5)
        {
            AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanBasicArrow, bossCyan.transform.position);
            bossCyan.ActivateObjectFromPool(bossCyanData.cyanBasicProjectile,ReturnTrailAndProjectilePosition(), Quaternion.Euler(0f,0f,angle));
            counter++;
        }
        else 
        {
            // Static state shared with BossCyanAttack9: while quick attacks remain, this state
            // chains into a vertical shot instead of jumping.
            if(BossCyanAttack9.remaningQuickAttacks > 0)
            {
                BossCyanAttack9.verticalShot = true;
                bossCyan.BossCyanSM.ChangeState(bossCyan.BossCyanAttack9);
            }else 
            {
                bossCyan.Anim.SetBool("isMoving", true);
                bossCyan.BossCyanHubState.SetIsMovingToTrue();
                
                float finalHeight = 0f;
                // The jump distance is held in a variable named moveDuration. The jump moves that
                // far along x, opposite to FacingDirection.
                float moveDuration = bossCyanData.cyanJumpDistance;
                float jumpDuration = bossCyanData.cyanJumpDuration;


                // Picks the landing height from the boss's relative arena position. Example: with
                // ReturnDashRelative(1) at 0.2 and platformRelative at 0.1, a boss facing -1 lands
                // on the floor below 0.7, and a boss facing +1 lands on the floor above 0.3.
                // Otherwise it lands at platform height.
                if (bossCyan.FacingDirection == -1)
                {
                    if (bossCyan.CheckBossRelativeArenaPosition() < 1-(bossCyan.ReturnDashRelative(1)+ bossCyan.platformRelative))
                    {
                        finalHeight = bossCyanData.arenaFloorHeight;
                    }
                    else
                    {
                        finalHeight = bossCyanData.cyanPlatformsHeight;
                    }

                }
                else
                {
                    if (bossCyan.CheckBossRelativeArenaPosition() > 0+(bossCyan.ReturnDashRelative(1)+ bossCyan.platformRelative))
                    {
                        finalHeight = bossCyanData.arenaFloorHeight;
                    }
                    else
                    {
                        finalHeight = bossCyanData.cyanPlatformsHeight;
                    }
                }
                
                // Height difference lengthens the jump. Example: a base duration of 1, a drop of
                // 4, a distance of 8 and a multiplier of 0.5 give 1 × (1 + 4/8 × 0.5) = 1.25.
                jumpDuration *= 1+Mathf.Abs(bossCyan.transform.position.y - finalHeight)/moveDuration*bossCyanData.cyanJumpHeightDifferenteDurationInfluenceMultiplier;
                

                // Only a drop adds height, because a boss below the landing height clamps to 0 and
                // gets the base jump height. Example: y 6, landing at 2, divider 2 and base 3 give
                // 4/2 + 3 = 5.
                float jumpHeight = Mathf.Clamp(bossCyan.transform.position.y - finalHeight,0f,100f)/bossCyanData.cyanJumpPowerVariationsDivider +bossCyanData.cyanJumpHeight;
                Vector3 jumpPosition = new Vector3((bossCyan.transform.position.x + (moveDuration * bossCyan.FacingDirection*-1)), finalHeight, bossCyan.transform.position.z);

                AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanJump, bossCyan.transform.position);
                bossCyan.Anim.ResetTrigger("landing");
                // Any running tween is killed so two tweens never drive the transform at once.
                bossCyan.KillCurrentTweenIfNotNull();
                bossCyan.CurrentTween = bossCyan.transform.DOJump(jumpPosition, jumpHeight,1,jumpDuration).SetDelay(bossCyanData.cyanJumpAntecipationDuration).SetEase(Ease.OutQuad).OnComplete(() =>
                {
                    bossCyan.Anim.SetTrigger("landing");
                    isSkillDone = true;
                    isAnimationFinished = true;
                    bossCyan.BossCollider.isTrigger = false;
                    bossCyan.SetBossPlayerColliderShouldBeTriggerTo(false);
                    bossCyan.SetBossLayerToEnemy();
                    // Landing above floor height activates the platforms and marks the boss as on
                    // the upper level, which the wind and targeting logic read later.
                    if(finalHeight > bossCyanData.arenaFloorHeight)
                    {   
                        bossCyan.PlatformsAreActive(true);
                        bossCyan.BossOnUpperLevel = true;
                    }
                    else{
                        bossCyan.BossOnUpperLevel = false;
                    }
                    bossCyan.CurrentTween = null;
                });
                

                
            }
        }
    }
    /// <summary>
    /// Returns -1 when the target's relative arena position is at least 0.5, otherwise +1. It is
    /// used as the sign of the reappearance offset.
    /// </summary>
    private int CheckTargetPosition()
    {
        int counter;
        if(bossCyan.CheckTargetRelativeArenaPosition() >= 0.5f)
        {
            counter = -1;
        }else
        {
            counter = 1;
        }
        return(counter);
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
        counter = 0;
        // Gravity stays zero for the whole state and is restored by ResetGravity in Exit.
        bossCyan.RB.gravityScale = 0f;
        bossCyan.BossCurrentDamage = 1;
        bossCyan.FacePlayer();
        AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanDisappear, bossCyan.transform.position);
    }
    /// <summary>
    /// The x offset is mirrored by FacingDirection, so an offset of (1.5, 0.5) on a boss at (4, 2)
    /// facing -1 gives (2.5, 2.5).
    /// </summary>
    Vector2 ReturnTrailAndProjectilePosition()
    {
        return(new Vector2(bossCyan.transform.position.x + (bossCyanData.quickShotProjectileOffsets.x * bossCyan.FacingDirection), bossCyan.transform.position.y + bossCyanData.quickShotProjectileOffsets.y));
    }
    /// <summary>
    /// Copies the boss's y Euler angle, which is later used as the shot's z rotation. A boss turned
    /// 180 on y fires with z 180.
    /// </summary>
    private void UpdateArrowAngle()
    {
        angle = bossCyan.transform.rotation.eulerAngles.y;
    }

    public override void Exit()
    {
        base.Exit();
        bossCyan.BossCollider.isTrigger = false; 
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
}
