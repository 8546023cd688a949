/*
 * Runs the stomp attack as a state of the boss state machine. Enter places the boss at
 * LastTeleportPosX at stomp height and starts a sound. Each animation action event then moves one
 * step through counter. In the rage phase the counter starts at -1, so the steps are a horizontal
 * reposition, then the fall, then the impact. Otherwise it starts at 0, so the steps are the fall,
 * then the impact. At impact the rage phase either explodes or ends the fight, while the normal
 * stomp fires two mirrored bullets. The finish event records the landing spot and cooldown, and
 * Exit releases the sound and restores the collider.
 */
using DG.Tweening;
using FMODUnity;
using UnityEngine;

public class BossPinkAttack3 : BossPinkState
{
    /// <summary>
    /// Step index advanced once per animation action event; Enter sets it to -1 or 0, which decides
    /// whether the reposition step happens.
    /// </summary>
    int counter;
    /// <summary>
    /// Player health read in Enter, so the impact step can tell whether the player was hurt during
    /// this stomp.
    /// </summary>
    int playerHealthBeforeAttack;

    FMOD.Studio.EventInstance soundLoop;

    public BossPinkAttack3(BossPink bossPink, BossPinkSM bossPinkSM, BossPinkData bossPinkData, string animBoolName) : base(bossPink, bossPinkSM, bossPinkData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        // Only reachable in the rage phase, because only that branch of Enter starts the counter
        // at -1.
        if (counter == -1)
        {
            Reposition();
        }
        else if (counter == 0)
        {
            if (bossPink.SecondDeathRage)
            {
                // play sound
                AudioSingletonScript.Instance.StopAndReleaseEventInstance(soundLoop);
                soundLoop = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_Stomp_Rage_Fall);
                RuntimeManager.AttachInstanceToGameObject(soundLoop, bossPink.gameObject);
                soundLoop.start();
            }

            bossPink.KillCurrentTweenIfNotNull();
            // Drops straight down from stomp height to ground height, easing in so the fall speeds
            // up.
            bossPink.CurrentTween = bossPink.transform.DOMoveY(bossPinkData.teleportGroundHeight, bossPinkData.stompFallDuration).SetEase(Ease.InSine).OnComplete(() =>
            {
                bossPink.gameMaster.QueueShakeCamera(bossPinkData.stompShakeIntensity, bossPinkData.stompShakeDuration, 1);
                bossPink.CurrentTween = null;
                // In the normal stomp the boss becomes solid to the player on landing; in the rage
                // phase it stays a trigger until Exit.
                if (!bossPink.SecondDeathRage)
                {
                    bossPink.SetBossPlayerColliderShouldBeTriggerTo(false);
                }
            });
        }
        else
        {
            if (bossPink.SecondDeathRage)
            {
                // Another explosion is spawned while rage stomps remain or the player lost health
                // since Enter. Otherwise the boss takes a huge hit, which ends it.
                if (bossPink.RageStompsToUse > 0 || bossPink.Player.PlayerHealth.PlayerCurrentHealth < playerHealthBeforeAttack)
                {
                    AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_Stomp_Rage_Explosion, bossPink.transform.position);
                    bossPink.ActivateObjectFromPool(bossPinkData.secondDeathStompObj, bossPink.transform.position, Quaternion.Euler(Vector3.zero));
                }
                else
                {
                    // The hitbox flag is cleared first so the following health change is allowed
                    // to land.
                    bossPink.NewAttackWithHitbox = false; // make it hit
                    bossPink.ChangeHealth(-99999);
                }
            }
            else
            {
                BossPinkBasicBulletScript.currentStaticBulletType = BossPinkBasicBulletScript.pinkBulletType.BuffedStomp;

                // The two bullets sit at mirrored x offsets from the boss at the same height. With
                // offsets (2, 1) and the boss at (5, 0), they spawn at (7, 1) and (3, 1), the
                // second turned 180 degrees about y.
                Vector2 workVector = new Vector2(bossPink.transform.position.x + bossPinkData.buffStompOffsets.x, bossPink.transform.position.y + bossPinkData.buffStompOffsets.y);
                bossPink.ActivateObjectFromPool(bossPinkData.basicBulletObj, workVector, Quaternion.Euler(0, 0, 0));

                workVector.Set(bossPink.transform.position.x + bossPinkData.buffStompOffsets.x * -1, bossPink.transform.position.y + bossPinkData.buffStompOffsets.y);
                bossPink.ActivateObjectFromPool(bossPinkData.basicBulletObj, workVector, Quaternion.Euler(0, 180, 0));
            }
        }

        // Incremented after every branch, so each later event is treated as an impact step.
        counter++;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        // Stores where this stomp landed so the next teleport check can keep its distance from it.
        bossPink.LastTeleportPosX = bossPink.transform.position.x;
        bossPink.LastTeleportWasGrounded = true;
        bossPink.Attack3CooldownStartTime = Time.time;
        isSkillDone = true;
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();
        // Each rage stomp spends one of the remaining stomps. Saving the player's health here lets
        // the impact step check whether this stomp hurt them.
        if (bossPink.SecondDeathRage)
        {
            bossPink.RageStompsToUse--;
            counter = -1;
            playerHealthBeforeAttack = bossPink.Player.PlayerHealth.PlayerCurrentHealth;
        }
        else
        {
            counter = 0;
        }
        bossPink.BossCurrentDamage = bossPinkData.stompDamage;
        // Teleports above the last teleport x. The fall step later brings the boss down to ground
        // height.
        bossPink.transform.position = new Vector3(bossPink.LastTeleportPosX, bossPinkData.stompTeleportHeight, bossPink.transform.position.z);
        bossPink.FacePlayer();
        // The boss is a trigger to the player while it hangs and falls; the fall's completion or
        // Exit turns this back off.
        bossPink.SetBossPlayerColliderShouldBeTriggerTo(true);
        // trail (disappear) particles
        bossPink.TeleportOutParticles();

        if (bossPink.SecondDeathRage)
        {
            soundLoop = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_Stomp_Rage_Start);
        }
        else
        {
            // Boss fight levels at or above the buff threshold get the buffed stomp sound.
            if (DataSingleton.BossFightLevel >= bossPinkData.buffStompMinLv)
            {
                soundLoop = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_Stomp_Buffed);
            }
            else
            {
                soundLoop = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_Stomp);
            }
        }

        RuntimeManager.AttachInstanceToGameObject(soundLoop, bossPink.gameObject);
        soundLoop.start();
    }

    public override void Exit()
    {
        base.Exit();

        // Also releases the fall sound when the rage branch replaced the instance.
        AudioSingletonScript.Instance.StopAndReleaseEventInstance(soundLoop);
        bossPink.SetBossPlayerColliderShouldBeTriggerTo(false);
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }

    public bool CheckIfValidTeleportPosition()
    {
        // The stomp is refused while the current target is the player, the player is airborne and
        // not wall sliding. Only element 0 of the target list is read, so the list must not be
        // empty.
        if (GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag") && !bossPink.Player.IsGrounded && bossPink.Player.StateMachine.CurrentState != bossPink.Player.WallSlideState)
        {
            return false;
        }

        // Picks the x inside the stomp range using the last teleport x and the target x, with a
        // zero minimum offset from the target and a random offset up to stompMaxRandomDistanceX.
        return bossPink.TryGetValidTeleportX(bossPink.LastTeleportPosX, GameMaster.CurrentTargetForEnemiesList[0].position.x, bossPinkData.stompMinX, bossPinkData.stompMaxX, bossPinkData.minTeleportDistanceFromPrevious, 0, bossPinkData.stompMaxRandomDistanceX);
    }

    private void Reposition()
    {
        // Maps the distance to the target onto 0..1. With a lerp distance of 10 and a target 5
        // away, the multiplier is 0.5; at 10 or more it is 1.
        float repositionDistanceMultiplier = Mathf.InverseLerp(0, bossPinkData.secondDeathStompRepositionTargetLerpDistance, GameMaster.ReturnDistanceBetweenEnemyTargetAnd(bossPink.transform.position.x));

        // True when the target is the player, the player is dodge rolling without moving, and the
        // player faces away from the boss. For example, the player faces right (1) while the boss
        // is to their left.
        bool targetIsPlayerHavingUsedDashAndIsNorthOfPink = GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag") && bossPink.Player.StateMachine.CurrentState == bossPink.Player.DodgeRollState && !PlayerDodgeRollState.playerIsMoving && ((bossPink.Player.FacingDirection == 1 && bossPink.transform.position.x < bossPink.Player.transform.position.x) || (bossPink.Player.FacingDirection == -1 && bossPink.transform.position.x > bossPink.Player.transform.position.x));

        // Without this condition nothing moves and no animation trigger is set here.
        if (targetIsPlayerHavingUsedDashAndIsNorthOfPink || repositionDistanceMultiplier >= bossPinkData.secondDeathRepositionMinDistanceMultiplierToUse)
        {
            float distanceToReposition;
            int repositiondirection;
            if (targetIsPlayerHavingUsedDashAndIsNorthOfPink)
            {
                repositiondirection = bossPink.Player.FacingDirection;
                // Moves the way the player faces. The lerped distance is raised to at least
                // RepositionDistance times the dodge multiplier. With a distance of 6, a
                // multiplier of 0.5 and a lerp value of 1.5, the result is 3.
                distanceToReposition = Mathf.Clamp(Mathf.Lerp(0, bossPinkData.secondDeathStompRepositionDistance, repositionDistanceMultiplier), bossPinkData.secondDeathStompRepositionDistance * bossPinkData.secondDeathStompDodgeRepositionMultiplier, float.MaxValue);
            }
            else
            {
                // Otherwise the distance scales with the multiplier, and the boss moves toward the
                // target's side.
                distanceToReposition = Mathf.Lerp(0, bossPinkData.secondDeathStompRepositionDistance, repositionDistanceMultiplier);
                if (GameMaster.CurrentTargetForEnemiesList[0].position.x > bossPink.transform.position.x)
                {
                    repositiondirection = 1;
                }
                else
                {
                    repositiondirection = -1;
                }
            }

            // trigger the expand animation (counter will increase with hitting frame)
            bossPink.Anim.SetTrigger("trigger");

            // movement
            float timeToTake = Mathf.Lerp(0.01f, bossPinkData.secondDeathStompRepositionDuration, Mathf.InverseLerp(0, bossPinkData.secondDeathStompRepositionDistance, distanceToReposition));
            
            // Turns the boss to face the way it is about to slide.
            if (repositiondirection != bossPink.FacingDirection)
            {
                bossPink.Flip();
            }

            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_Stomp_Rage_Reposition, bossPink.transform.position);

            // The target x is clamped to the stomp range, so the boss cannot slide out of the
            // arena limits. On completion the second "trigger" moves the animation on.
            bossPink.CurrentTween = bossPink.transform.DOMoveX(Mathf.Clamp(bossPink.transform.position.x + distanceToReposition * repositiondirection, bossPinkData.stompMinX, bossPinkData.stompMaxX), timeToTake).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                bossPink.CurrentTween = null;
                bossPink.Anim.SetTrigger("trigger");
            });
        }
    }
}
