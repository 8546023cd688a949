/*
 * Runs a series of teleporting quick arrow shots, then a jump away, as a boss state driven by
 * animation action events. Enter zeroes gravity, resets counter and triggers the teleport
 * animation. Each action event then advances counter through six steps: spawn wind, teleport
 * beside or above the target, aim and draw, pause, fire, and then either start the next shot or
 * jump. The static remaningQuickAttacks and verticalShot are shared across instances, and
 * verticalShot alternates between shots. The skill is marked done only when the closing jump tween
 * completes, and Exit restores gravity.
 */
using DG.Tweening;
using UnityEngine;

public class BossCyanAttack9 : BossCyanState
{
    /// <summary>
    /// Static, so it keeps its value across entries. This class only decrements it, so the count is
    /// expected to be set before entry. A value of 1 or less at step five ends the series after one
    /// shot.
    /// </summary>
    public static int remaningQuickAttacks;
    /// <summary>
    /// Step index from 0 to 5, advanced by each animation action event. It is reset to 0 in Enter
    /// and whenever another shot begins.
    /// </summary>
    private int counter;
    /// <summary>
    /// Z rotation for the arrow. It is set at step 2 and used at step 4.
    /// </summary>
    private float angle;

    /// <summary>
    /// Static choice of shot kind. It flips after each shot while more remain, and it also picks
    /// which closing jump runs.
    /// </summary>
    public static bool verticalShot;

    public BossCyanAttack9(
        BossCyan bossCyan,
        BossCyanSM bossCyanSM,
        BossCyanData bossCyanData,
        string animBoolName
    )
        : base(bossCyan, bossCyanSM, bossCyanData, animBoolName) { }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        // Step 0 spawns the wind effect at the boss's virtual position, turned to the boss's y
        // rotation.
        if (counter == 0)
        {
            CyanWindPrefabsScript.teleport = true;

            bossCyan.ActivateObjectFromPool(
                bossCyanData.windPrefabs,
                bossCyan.cyanVirtualPosition.position,
                Quaternion.Euler(0, bossCyan.transform.rotation.eulerAngles.y, 0)
            );

            counter++;
        }
        else if (counter == 1)
        {
            AudioSingletonScript.Instance.PlayOneShot(
                bossCyan.fmodEventsData.fmodBossData.cyanAppear,
                bossCyan.transform.position
            );

            // Step 1: the boss reappears beside or above the target with the feather effect. Its
            // collider against the player stays a trigger until the closing jump lands.
            CyanFeatherPrefabsScript.teleport = true;

            bossCyan.ActivateObjectFromPool(
                bossCyanData.featherPrefabs,
                bossCyan.cyanVirtualPosition.position,
                Quaternion.Euler(0, bossCyan.transform.rotation.eulerAngles.y, 0)
            );

            bossCyan.SetBossPlayerColliderShouldBeTriggerTo(true);

            float finalHeight;
            if (verticalShot)
            {
                // Reads as upper level OR (target is the player AND the player is ledge-grabbing),
                // because && binds tighter than ||. Either case picks the top distance, otherwise
                // the bottom one. The target list must have a first entry.
                if (
                    bossCyan.CheckIfTargetOnUpperLevel()
                    || GameMaster
                        .CurrentTargetForEnemiesList[0]
                        .CompareTag("PlayerTag") && bossCyan.Player.StateMachine.CurrentState == bossCyan.Player.LedgeGrabState
                )
                {
                    finalHeight = bossCyanData.verticalShotGroundDistanceTop;
                }
                else
                {
                    finalHeight = bossCyanData.verticalShotGroundDistanceBottom;
                }
                // Vertical shot: the boss is placed straight over the target's x.
                bossCyan.SetNewPosition(
                    GameMaster.CurrentTargetForEnemiesList[0].position.x,
                    finalHeight
                );

                bossCyan.Anim.SetTrigger("quick_Vertical");
            }
            else
            {
                bossCyan.SetBossPlayerColliderShouldBeTriggerTo(true);
                if (
                    bossCyan.CheckIfTargetOnUpperLevel()
                    || GameMaster
                        .CurrentTargetForEnemiesList[0]
                        .CompareTag("PlayerTag") && bossCyan.Player.StateMachine.CurrentState == bossCyan.Player.LedgeGrabState
                )
                {
                    finalHeight =
                        bossCyanData.cyanPlatformsHeight + bossCyanData.quickShotTeleportOffsetFloor;
                }
                else
                {
                    finalHeight =
                        bossCyanData.arenaFloorHeight + bossCyanData.quickShotTeleportOffsetFloor;
                }

                // Horizontal shot: the boss lands to one side of the target. With target x 10,
                // distance 4 and target relative position 0.7, the modifier is -1 and the boss
                // lands at x 6. At 0.3 it lands at x 14.
                bossCyan.SetNewPosition(
                        GameMaster.CurrentTargetForEnemiesList[0].position.x
                            + (bossCyanData.quickShotDistanceFromPlayer * CheckTargetPosition()),
                        finalHeight
                    );
                bossCyan.FacePlayer();
                bossCyan.Anim.SetTrigger("quick_Horizontal");
            }

            counter++;
        }
        else if (counter == 2)
        {
            // Step 2 locks the aim before the fire step.
            UpdateArrowAngle();

            AudioSingletonScript.Instance.PlayOneShot(
                bossCyan.fmodEventsData.fmodBossData.cyanBowDraw,
                bossCyan.transform.position
            );

            counter++;
        }
        else if (counter == 3)
        {
            // Step 3 only advances the counter. This adds one action event of delay between draw
            // and fire.
            counter++;
        }
        else if (counter == 4)
        {
            AudioSingletonScript.Instance.PlayOneShot(
                bossCyan.fmodEventsData.fmodBossData.cyanBasicArrow,
                bossCyan.transform.position
            );

            // Step 4 spawns the pooled arrow at the offset point, rotated about z by the angle
            // stored at step 2.
            bossCyan.ActivateObjectFromPool(
                bossCyanData.cyanBasicProjectile,
                ReturnTrailAndProjectilePosition(),
                Quaternion.Euler(0, 0, angle)
            );

            counter++;
        }
        else // counter == 5
        {
            // Step 5 spends one shot of the series.
            remaningQuickAttacks--;

            if (remaningQuickAttacks > 0)
            {
                // More shots remain, so the shot kind switches and the teleport animation replays.
                // Restarting at step 0 means the next action event spawns wind again.
                verticalShot = !verticalShot;
                bossCyan.Anim.SetTrigger("quick_Teleport");
                counter = 0;
            }
            else
            {
                if (verticalShot)
                {
                    // Closing jump after a vertical shot: its length and direction are random, and
                    // it lands on the floor or the platforms depending on the boss's arena
                    // position.
                    bossCyan.FacePlayer();
                    bossCyan.Anim.SetBool("isMoving", true);
                    bossCyan.BossCyanHubState.SetIsMovingToTrue();

                    float finalHeight = 0f;

                    // One factor scales both distance and duration. With factor 1.5, a base of 6
                    // and 0.8 becomes 9 and 1.2.
                    float distanceModifier = Random.Range(
                        1f,
                        bossCyanData.cyanJumpMaxDistanceAndTimeMultiplier
                    );

                    float distance =
                        bossCyanData.verticalShotAfterJumpDistance * distanceModifier;

                    float duration =
                        bossCyanData.verticalShotAfterJumpDuration * distanceModifier;

                    // Jump length as a fraction of arena width, clamped to 0..1. Limits (-20, 20)
                    // and distance 8 give 0.2.
                    float jumpRelativeRadious =
                        Mathf.InverseLerp(
                            bossCyanData.arenaLimitsX.x,
                            bossCyanData.arenaLimitsX.y,
                            bossCyanData.arenaLimitsX.x + distance
                        );

                    float flipModifier = 1;
                    // The int overload returns 0 or 1, so each direction has an even chance.
                    float rand = Random.Range(0, 2);
                    if (rand == 0)
                    {
                        flipModifier = -1;
                    }

                    if (flipModifier == 1)
                    {
                        // With radius 0.2 and platformRelative 0.1, a relative position below 0.7
                        // lands on the floor and below 0.8 lands on the platforms. Otherwise the
                        // jump reverses direction and lands on the floor.
                        if (
                            bossCyan.CheckBossRelativeArenaPosition()
                            < 1 - (jumpRelativeRadious + bossCyan.platformRelative)
                        )
                        {
                            finalHeight = bossCyanData.arenaFloorHeight;
                        }
                        else if (
                            bossCyan.CheckBossRelativeArenaPosition()
                            < 1 - jumpRelativeRadious
                        )
                        {
                            finalHeight = bossCyanData.cyanPlatformsHeight;
                        }
                        else
                        {
                            flipModifier *= -1;
                            finalHeight = bossCyanData.arenaFloorHeight;
                        }
                    }
                    else
                    {
                        // Mirror of the +1 case. With the same numbers, above 0.3 lands on the
                        // floor and above 0.2 lands on the platforms. Otherwise the jump reverses
                        // to +1 and lands on the floor.
                        if (
                            bossCyan.CheckBossRelativeArenaPosition()
                            > 0 + (jumpRelativeRadious + bossCyan.platformRelative)
                        )
                        {
                            finalHeight = bossCyanData.arenaFloorHeight;
                        }
                        else if (
                            bossCyan.CheckBossRelativeArenaPosition() > jumpRelativeRadious
                        )
                        {
                            finalHeight = bossCyanData.cyanPlatformsHeight;
                        }
                        else
                        {
                            flipModifier *= -1;
                            finalHeight = bossCyanData.arenaFloorHeight;
                        }
                    }

                    // Flips only when the jump direction equals FacingDirection, like the
                    // horizontal-shot jump, which always goes against FacingDirection.
                    if (flipModifier == bossCyan.FacingDirection)
                    {
                        bossCyan.Flip();
                    }

                    // The duration grows with the height change relative to the jump length. A
                    // drop of 4, distance 8 and multiplier 0.5 give 1.25 times the duration.
                    duration *=
                        1
                        + (
                            Mathf.Abs(bossCyan.transform.position.y - finalHeight)
                            / distance
                        ) * bossCyanData.cyanJumpHeightDifferenteDurationInfluenceMultiplier;

                    // Only a descent adds arc height, clamped to 100; a level or upward jump uses
                    // cyanJumpHeight alone. From y 6 to 0 with divider 3 and height 2, the power
                    // is 4.
                    float power =
                        Mathf.Clamp(bossCyan.transform.position.y - finalHeight, 0f, 100f)
                            / bossCyanData.cyanJumpPowerVariationsDivider
                        + bossCyanData.cyanJumpHeight;

                    Vector3 jumpEndPosition =
                        new Vector3(
                            bossCyan.transform.position.x + distance * flipModifier,
                            finalHeight,
                            bossCyan.transform.position.z
                        );

                    AudioSingletonScript.Instance.PlayOneShot(
                        bossCyan.fmodEventsData.fmodBossData.cyanJump,
                        bossCyan.transform.position
                    );

                    // Clears any pending landing trigger so the landing animation waits for the
                    // tween to end.
                    bossCyan.Anim.ResetTrigger("landing");

                    // Keeps one movement tween at a time by killing the old one before
                    // CurrentTween is replaced.
                    bossCyan.KillCurrentTweenIfNotNull();

                    // One arc after the anticipation delay. The callback captures finalHeight,
                    // restores the layer and player collider, marks the skill done, and sets the
                    // platform state from the landing height.
                    bossCyan.CurrentTween = bossCyan.transform
                        .DOJump(jumpEndPosition, power, 1, duration)
                        .SetDelay(bossCyanData.cyanJumpAntecipationDuration)
                        .SetEase(Ease.OutQuad)
                        .OnComplete(() =>
                        {
                            bossCyan.SetBossLayerToEnemy();
                            bossCyan.Anim.SetTrigger("landing");
                            isSkillDone = true;
                            isAnimationFinished = true;
                            bossCyan.SetBossPlayerColliderShouldBeTriggerTo(false);
                            if (finalHeight > bossCyanData.arenaFloorHeight)
                            {
                                bossCyan.PlatformsAreActive(true);
                                bossCyan.BossOnUpperLevel = true;
                            }
                            else
                            {
                                bossCyan.BossOnUpperLevel = false;
                            }
                            bossCyan.CurrentTween = null;
                        });
                }
                else
                {
                    // Closing jump after a horizontal shot: fixed distance and duration, always
                    // against FacingDirection.
                    bossCyan.Anim.SetBool("isMoving", true);
                    bossCyan.BossCyanHubState.SetIsMovingToTrue();

                    float finalHeight = 0f;

                    float distance = bossCyanData.cyanJumpDistance;
                    float duration = bossCyanData.cyanJumpDuration;

                    if (bossCyan.FacingDirection == -1)
                    {
                        // Facing -1 jumps toward +x. At or past 1 minus (ReturnDashRelative(1)
                        // plus platformRelative) it lands on the platforms; with 0.15 and 0.1 that
                        // threshold is 0.75.
                        if (
                            bossCyan.CheckBossRelativeArenaPosition()
                            < 1
                                - (
                                    bossCyan.ReturnDashRelative(1)
                                    + bossCyan.platformRelative
                                )
                        )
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
                        // Facing +1, the mirror case: a position above the same sum lands on the
                        // floor, otherwise on the platforms.
                        if (
                            bossCyan.CheckBossRelativeArenaPosition()
                            > 0
                                + (
                                    bossCyan.ReturnDashRelative(1)
                                    + bossCyan.platformRelative
                                )
                        )
                        {
                            finalHeight = bossCyanData.arenaFloorHeight;
                        }
                        else
                        {
                            finalHeight = bossCyanData.cyanPlatformsHeight;
                        }
                    }

                    duration *=
                        1
                        + (
                            Mathf.Abs(bossCyan.transform.position.y - finalHeight)
                            / distance
                        ) * bossCyanData.cyanJumpHeightDifferenteDurationInfluenceMultiplier;

                    float power =
                        Mathf.Clamp(bossCyan.transform.position.y - finalHeight, 0f, 100f)
                            / bossCyanData.cyanJumpPowerVariationsDivider
                        + bossCyanData.cyanJumpHeight;

                    // FacingDirection * -1 sends the jump opposite to facing; facing 1 with
                    // distance 5 moves x from 3 to -2.
                    Vector3 jumpEndPosition =
                        new Vector3(
                            bossCyan.transform.position.x
                                + distance * bossCyan.FacingDirection * -1,
                            finalHeight,
                            bossCyan.transform.position.z
                        );

                    AudioSingletonScript.Instance.PlayOneShot(
                        bossCyan.fmodEventsData.fmodBossData.cyanJump,
                        bossCyan.transform.position
                    );

                    bossCyan.Anim.ResetTrigger("landing");

                    bossCyan.KillCurrentTweenIfNotNull();

                    bossCyan.CurrentTween = bossCyan.transform
                        .DOJump(jumpEndPosition, power, 1, duration)
                        .SetDelay(bossCyanData.cyanJumpAntecipationDuration)
                        .SetEase(Ease.OutQuad)
                        .OnComplete(() =>
                        {
                            // Same landing steps as the vertical-shot jump, plus turning off the
                            // boss collider's trigger.
                            bossCyan.Anim.SetTrigger("landing");
                            isSkillDone = true;
                            isAnimationFinished = true;
                            bossCyan.BossCollider.isTrigger = false;
                            bossCyan.SetBossPlayerColliderShouldBeTriggerTo(false);
                            bossCyan.SetBossLayerToEnemy();
                            if (finalHeight > bossCyanData.arenaFloorHeight)
                            {
                                bossCyan.PlatformsAreActive(true);
                                bossCyan.BossOnUpperLevel = true;
                            }
                            else
                            {
                                bossCyan.BossOnUpperLevel = false;
                            }
                            bossCyan.CurrentTween = null;
                        });
                }
            }
        }
    }

    /// <summary>
    /// Unlike the other attacks, the skill-done flag is not set here; only the closing jump's
    /// completion sets it.
    /// </summary>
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

        counter = 0;
        // Zero gravity keeps the boss where each teleport places it, and Exit restores it.
        bossCyan.RB.gravityScale = 0;

        // Starts the animation whose action events drive counter.
        bossCyan.Anim.SetTrigger("quick_Teleport");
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

    /// <summary>
    /// Vertical shots point straight down (-90 about z). Horizontal shots reuse the boss's y angle
    /// as z, so 0 fires along +x and 180 along -x.
    /// </summary>
    private void UpdateArrowAngle()
    {
        if (verticalShot)
        {
            angle = -90;
        }
        else
        {
            angle = bossCyan.transform.rotation.eulerAngles.y;
        }
    }

    /// <summary>
    /// The offset's x is mirrored by FacingDirection. A boss at (10, 2) with offsets (1.5, 0.5) and
    /// facing -1 gives (8.5, 2.5).
    /// </summary>
    private Vector2 ReturnTrailAndProjectilePosition()
    {
        if (verticalShot)
        {
            return new Vector2(
                bossCyan.transform.position.x
                    + bossCyanData.verticalShotProjectileOffsets.x
                        * bossCyan.FacingDirection,
                bossCyan.transform.position.y + bossCyanData.verticalShotProjectileOffsets.y
            );
        }
        return new Vector2(
            bossCyan.transform.position.x
                + bossCyanData.quickShotProjectileOffsets.x * bossCyan.FacingDirection,
            bossCyan.transform.position.y + bossCyanData.quickShotProjectileOffsets.y
        );
    }

    /// <summary>
    /// Returns -1 when the target's relative arena position is 0.5 or more, including exactly 0.5,
    /// and 1 otherwise.
    /// </summary>
    private int CheckTargetPosition()
    {
        int modifier;

        if (bossCyan.CheckTargetRelativeArenaPosition() >= 0.5f)
        {
            modifier = -1;
        }
        else
        {
            modifier = 1;
        }

        return modifier;
    }
}
