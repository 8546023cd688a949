/*
 * Runs the boss's jumping slam as one state of its state machine. Enter plays the jump sound, sets
 * the slam damage, records the player's health and turns the boss/player collider into a trigger.
 * The animation's action event picks a landing x, faces the boss that way and starts a DOTween
 * jump. On landing the jump shakes the camera, restores the collider and spawns the slam object
 * from the pool. The finish event compares the player's health with the recorded value to reset
 * fury or add a missed-attack stack. The static slamAlreadyHit on BossBrownSlamRockScript is
 * cleared on enter and exit, so each slam's rock can hit the player once.
 */
using UnityEngine;
using DG.Tweening;

public class BossBrownAttack0 : BossBrownState
{
    int playerHealthBeforeAttack;

    /// <summary>
    /// Static, so other code can ask for a backwards jump before the action trigger fires. It is
    /// read once per jump and cleared right after the tween is started.
    /// </summary>
    public static bool retreatJump;

    /// <summary>
    /// Holds the jump destination first, then is overwritten inside the landing callback as the
    /// spawn point of the slam object.
    /// </summary>
    Vector3 targetPos;

    public BossBrownAttack0(BossBrown bossBrown, BossBrownSM bossBrownSM, BossBrownData bossBrownData, string animBoolName) : base(bossBrown, bossBrownSM, bossBrownData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        float movementDistance;

        if (retreatJump)
        {
            // A retreat always uses the full maximum distance, away from the facing side. For
            // example, max 6 while facing 1 gives -6.
            movementDistance = -bossBrownData.slamJumpMaxDistance * bossBrown.FacingDirection;

            bossBrown.CheckDistanceToWallBack();
        }
        else
        {
            float predictAttackAmount = 0;
            // Player velocity gives -1, 0 or 1, with a 0.1 dead zone, so a player standing still
            // gets no lead.
            int directionMode = 0;

            // The lead is added only when the current target is the player. Any other target is
            // aimed at where it stands.
            if (GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag"))
            {
                if (bossBrown.Player.rb.velocity.x > 0.1f)
                {
                    directionMode = 1;
                }
                else if (bossBrown.Player.rb.velocity.x < -0.1f)
                {
                    directionMode = -1;
                }

                predictAttackAmount = bossBrownData.slamJumpPredictDistance * directionMode;
            }

            // Example: target at x 10, boss at 4, player moving right with a predict distance of 2
            // gives 10 - 4 + 2 = 8.
            movementDistance = GameMaster.CurrentTargetForEnemiesList[0].position.x - bossBrown.transform.position.x + predictAttackAmount;
        }

        // Keeps the landing at least minDistanceFromWall from both walls. With a left wall 5 away,
        // a right wall 3 away and a minimum of 1, the range is [-4, 2], so 8 becomes 2.
        movementDistance = Mathf.Clamp(movementDistance, -(bossBrown.CheckDistanceToWallLeft() - bossBrownData.minDistanceFromWall), bossBrown.CheckDistanceToWallRight() - bossBrownData.minDistanceFromWall);

        // A second clamp limits the actual move to the maximum jump distance. The flip test below
        // still uses the wall-clamped value, which has the same sign.
        targetPos = new Vector3(bossBrown.transform.position.x + Mathf.Clamp(movementDistance, -bossBrownData.slamJumpMaxDistance, bossBrownData.slamJumpMaxDistance), bossBrown.transform.position.y, bossBrown.transform.position.z);

        // Turns the boss toward the direction of travel. A distance of exactly 0 keeps the current
        // facing.
        if ((movementDistance > 0 && bossBrown.FacingDirection == -1) || (movementDistance < 0 && bossBrown.FacingDirection == 1))
        {
            bossBrown.Flip();
        }

        // Any running tween is stopped first, so two tweens never drive the transform at once.
        bossBrown.KillCurrentTweenIfNotNull();

        GameMaster.gameMasterStaticRef.QueueShakeCamera(bossBrown.bossBrownData.slamFirstShakeIntensity, bossBrown.bossBrownData.slamFirstShakeDuration, 0);

        // One jump with a linear ease. The callback runs only when the tween completes.
        bossBrown.CurrentTween = bossBrown.transform.DOJump(targetPos, bossBrownData.slamJumpHeight, 1, bossBrownData.slamJumpDurationNormal).SetEase(Ease.Linear).OnComplete(() =>
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_Slam_Land, bossBrown.transform.position);

            GameMaster.gameMasterStaticRef.QueueShakeCamera(bossBrown.bossBrownData.slamSecondShakeIntensity, bossBrown.bossBrownData.slamSecondShakeDuration, 1);

            bossBrown.CurrentTween = null;

            // The collider stops being a trigger only on landing, so it stays a trigger for the
            // whole jump.
            bossBrown.SetBossPlayerColliderShouldBeTriggerTo(false);

            // Spawn point: the landed x, a fixed height from data, and z 0.
            targetPos.Set(bossBrown.transform.position.x, bossBrownData.slamObjSpawnHeight, 0);

            // Only the boss's y rotation is carried over, so the slam object is mirrored the same
            // way the boss faces.
            bossBrown.ActivateObjectFromPool(bossBrownData.slamObj, targetPos, Quaternion.Euler(0, bossBrown.transform.rotation.eulerAngles.y, 0));
        });

        retreatJump = false;

        canBeGrounded = false;
        isGrounded = false;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        // A hit means any drop in player health since Enter, whatever caused it during this state.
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

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_Slam_Jump, bossBrown.transform.position);

        bossBrown.BossCurrentDamage = bossBrownData.slamDamage;

        // Baseline for the hit check made when the animation finishes.
        playerHealthBeforeAttack = bossBrown.Player.PlayerHealth.PlayerCurrentHealth;

        bossBrown.SetBossPlayerColliderShouldBeTriggerTo(true);

        BossBrownSlamRockScript.slamAlreadyHit = false;
    }

    public override void Exit()
    {
        base.Exit();

        BossBrownSlamRockScript.slamAlreadyHit = false;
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
