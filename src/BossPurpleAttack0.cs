/*
 * Runs the boss's decoy-summon jump: on entry it plays a sound and keeps a cloud platform under
 * the boss until the animation's action event. That event spawns smoke, schedules the decoy
 * through Invoke, picks a target platform and tweens the boss there with DOJump. The pick leaves
 * out the platform nearest the boss and the one nearest the player, and falls back to the nearest
 * platform when no other active one is left. The skill ends when the tween completes or EndSkill
 * is called, and Exit kills any running tween and removes the cloud platform.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class BossPurpleAttack0 : BossPurpleState
{
    private Vector2 targetPosition;
    public Vector2 currentDecoySummonPos;
    /// <summary>
    /// Stays false until the action event, and Enter clears it on each use; while it is false,
    /// LogicUpdate keeps a cloud platform under an airborne boss.
    /// </summary>
    private bool hasJumped;

    public BossPurpleAttack0(BossPurple bossPurple, BossPurpleSM bossPurpleSM, BossPurpleData bossPurpleData, string animBoolName) : base(bossPurple, bossPurpleSM, bossPurpleData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
        // Gravity is zeroed so the rigidbody does not pull against the DOJump tween; the tween's
        // completion callback turns it back on through ResetGravity.
        bossPurple.RB.gravityScale = 0;
        hasJumped = true;
        bossPurple.DeactivateCloudPlatformIfPossible();
        // The cooldown clock starts at the jump itself, not when the state is entered.
        bossPurple.Attack0CooldownStartTime = Time.time;
        // Taken before the boss moves, so it holds the spot the boss jumps from; the smoke below
        // appears there.
        currentDecoySummonPos = new Vector2(bossPurple.transform.position.x, bossPurple.transform.position.y);
        bossPurple.ActivateObjectFromPool(bossPurpleData.decoySummonSmoke, currentDecoySummonPos, Quaternion.Euler(Vector3.zero)); //smoke summon
        // Calls the boss's SummonDecoy method by name 0.3 seconds later, after the smoke has
        // appeared.
        bossPurple.Invoke("SummonDecoy", 0.3f);

        List<PurpleArenaPlatformScript> regularBossPlatformsList = new List<PurpleArenaPlatformScript>();
        // One random horizontal offset in [-max, max], added to whichever platform is chosen.
        float currentXOffset = Random.Range(-bossPurpleData.platformsToJumpXMaxVariation, bossPurpleData.platformsToJumpXMaxVariation);
        // Index 0 is read before the loop, so the platform array must not be empty.
        PurpleArenaPlatformScript closestActivePlatform = bossPurple.purpleArenaPlatformScriptArray[0];

        // Linear search for the platform nearest the boss, whatever its PlatformIsActive value.
        for (int i = 0; i < bossPurple.purpleArenaPlatformScriptArray.Length; i++)
        {
            if (i == 0 || Vector2.Distance(bossPurple.transform.position, bossPurple.purpleArenaPlatformScriptArray[i].transform.position) < Vector2.Distance(bossPurple.transform.position, closestActivePlatform.transform.position))
            {
                closestActivePlatform = bossPurple.purpleArenaPlatformScriptArray[i];
            }
        }

        // Candidates are active platforms other than the one nearest the boss and the one
        // ReturnPlatformClosestToPlayer returns, so the jump never targets either of those two.
        for (int i = 0; i < bossPurple.purpleArenaPlatformScriptArray.Length; i++)
        {
            if (bossPurple.purpleArenaPlatformScriptArray[i] != closestActivePlatform && bossPurple.purpleArenaPlatformScriptArray[i].PlatformIsActive && bossPurple.purpleArenaPlatformScriptArray[i] != bossPurple.ReturnPlatformClosestToPlayer())
            {
                regularBossPlatformsList.Add(bossPurple.purpleArenaPlatformScriptArray[i]);
            }
        }

        // With no candidate left, the boss jumps to its nearest platform instead, even if that
        // platform is inactive.
        if (regularBossPlatformsList.Count == 0)
        {
            regularBossPlatformsList.Add(closestActivePlatform);
        }

        targetPosition = regularBossPlatformsList[Random.Range(0, regularBossPlatformsList.Count)].transform.position;
        // Example: platform at (4, 1), offset data (0, 2) and random offset -0.5 give (3.5, 3),
        // which is then clamped to the arena bounds.
        targetPosition.Set(currentXOffset + targetPosition.x + bossPurpleData.platformsToJumpPositionOffset.x, targetPosition.y + bossPurpleData.platformsToJumpPositionOffset.y);
        targetPosition = bossPurple.ReturnVectorInsideArenaMovementBounds(targetPosition);
        // The boss flips when the target lies on the side it is not facing, measured from
        // purpleVirtualPosition rather than the transform.
        if ((bossPurple.FacingDirection == -1 && targetPosition.x > bossPurple.purpleVirtualPosition.position.x) || (bossPurple.FacingDirection == 1 && targetPosition.x < bossPurple.purpleVirtualPosition.position.x))
        {
            bossPurple.Flip();
        }
        // Both colliders become triggers for the flight; the completion callback restores only the
        // main one.
        bossPurple.SetBossPlayerColliderShouldBeTriggerTo(true); bossPurple.SetBossMainColliderShouldBeTriggerTo(true);

        float power = bossPurpleData.decoyJumpPower;
        // Longer jumps take longer: base 0.5, distance 6 and multiplier 0.1 give 1.1 seconds.
        float duration = bossPurpleData.decoyJumpBaseDuration + (Vector2.Distance(bossPurple.transform.position, targetPosition) * bossPurpleData.decoyJumpDurationMultiplier);

        AudioSingletonScript.Instance.PlayOneShot(bossPurple.fmodEventsData.fmodBossData.purpleJump_Start, bossPurple.transform.position);
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(bossPurple.jumpLoopSoundInstance, bossPurple.gameObject);
        bossPurple.jumpLoopSoundInstance.start();

        // Clears any tween still running before CurrentTween is assigned again.
        bossPurple.KillCurrentTweenIfNotNull();

        bossPurple.jumpSmokeObj.gameObject.SetActive(true);
        bossPurple.SpriteRenderer.sortingLayerName = "Foreground";

        // One arc with OutSine easing; on completion it stops the smoke and loop sound, restores
        // gravity, clears CurrentTween and marks the skill done.
        bossPurple.CurrentTween = bossPurple.transform.DOJump(targetPosition, power, 1, duration).SetEase(Ease.OutSine).OnComplete(() =>
        {
            bossPurple.jumpSmokeObj.Stop();
            bossPurple.SetBossMainColliderShouldBeTriggerTo(false);
            bossPurple.ResetGravity();

            isSkillDone = true;
            bossPurple.CurrentTween = null;

            bossPurple.jumpLoopSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        });
    }

    /// <summary>
    /// Lets other code finish the state without waiting for the tween.
    /// </summary>
    public void EndSkill()
    {
        isSkillDone = true;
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
        hasJumped = false;
        AudioSingletonScript.Instance.PlayOneShot(bossPurple.fmodEventsData.fmodBossData.purpleSpawnDecoy_Start, bossPurple.transform.position);
    }
    public override void Exit()
    {
        base.Exit();
        // Stops a jump still in flight when the state is left early.
        bossPurple.KillCurrentTweenIfNotNull();
        bossPurple.DeactivateCloudPlatformIfPossible();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
        // isExitingState stops the cloud platform from being created during the exit frame.
        if (!isExitingState && !hasJumped)
        {
            bossPurple.CreateCloudPlatformIfNotGrounded();
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }
}
