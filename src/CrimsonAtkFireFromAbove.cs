/*
 * Runs a boss attack that leaps to a fixed height, fires one or more aimed projectiles from the
 * air, then drops back to the arena floor. Each animation action event advances `counter` through
 * four stages: jump, fire, repeat-or-finish and fall. The jump and the finish stage each fire the
 * animator `"trigger"` themselves to reach the next animation event. The number of volleys comes
 * from the boss health state in `Enter`. `returningToGround` tells `Exit` whether the fall tween
 * must be left running.
 */
using UnityEngine;
using DG.Tweening;

public class CrimsonAtkFireFromAbove : BossCrimsonState
{
    /// <summary>
    /// Reused for both the jump destination and the fall position, always at the boss's current x.
    /// </summary>
    private Vector2 targetPosition;
    private int counter;
    /// <summary>
    /// Set in `Enter` to the health state plus one, so health state 2 gives three volleys.
    /// </summary>
    private int numberOfAttacksLeft;
    /// <summary>
    /// Set once the fall tween starts, so `Exit` leaves it alive to restore gravity and collision
    /// when it completes.
    /// </summary>
    private bool returningToGround;

    public CrimsonAtkFireFromAbove(BossCrimson bossCrimson, BossCrimsonSM bossCrimsonSM, BossCrimsonData bossCrimsonData, string animBoolName) : base(bossCrimson, bossCrimsonSM, bossCrimsonData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        // Gravity is turned off and the player collider made a trigger before the jump, so physics
        // neither pulls the boss down nor blocks the player while it hangs in the air.
        if (counter == 0) //Jump
        {
            AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeFireFromAbove_Jump, bossCrimson.transform.position);
            targetPosition.Set(bossCrimson.transform.position.x, bossCrimsonData.fireFromAboveTargetHeight);
            bossCrimson.RB.gravityScale = 0;
            bossCrimson.SetBossPlayerColliderShouldBeTriggerTo(true);
            bossCrimson.groundFireScript.TeleportOut(true);

            bossCrimson.GameMaster.QueueShakeCamera(bossCrimsonData.fireFromAboveJumpScreenShakeIntensity, bossCrimsonData.fireFromAboveJumpScreenShakeDuration);

            bossCrimson.KillCurrentTweenIfNotNull();
            // One jump arc, eased out; on completion the tween clears its handle and fires the
            // animator trigger that leads to the first fire event.
            bossCrimson.currentTween = bossCrimson.transform.DOJump(targetPosition, bossCrimsonData.fireFromAboveJumpPower, 1, bossCrimsonData.fireFromAboveJumpDuration).SetEase(Ease.OutSine).OnComplete(() =>
            {
                bossCrimson.currentTween = null;
                bossCrimson.Anim.SetTrigger("trigger");
            });

            counter++;
        }
        else if (counter == 1) //Fire
        {
            AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeFireFromAbove_Throw, bossCrimson.transform.position);

            float inclinedAngle;

            // Aim leads a moving target by a fixed extra angle in its direction of travel, but
            // only when the target's parent `Rigidbody2D` moves faster than 0.1 horizontally and
            // projectile prediction is off; otherwise the shot aims straight at it.
            if (!BossCrimsonBasicProjectileScript.firePillarIsPredictingTarget && GameMaster.CurrentTargetForEnemiesList[0].GetComponentInParent<Rigidbody2D>() != null
                && Mathf.Abs(GameMaster.CurrentTargetForEnemiesList[0].GetComponentInParent<Rigidbody2D>().velocity.x) > 0.1f)
            {
                if (GameMaster.CurrentTargetForEnemiesList[0].GetComponentInParent<Rigidbody2D>().velocity.x > 0)
                {
                    inclinedAngle = bossCrimsonData.fireFromAboveTargetAheadAddedAngle;
                }
                else
                {
                    inclinedAngle = -bossCrimsonData.fireFromAboveTargetAheadAddedAngle;
                }
            }
            else
            {
                inclinedAngle = 0f;
            }

            // Angle in degrees from the spawn point to the target plus the lead; e.g. an offset of
            // (3, -4) gives about -53.1°, plus a 10° lead gives -43.1°, then clamped to the data's
            // min and max.
            float finalRotation = Mathf.Atan2(GameMaster.CurrentTargetForEnemiesList[0].position.y - bossCrimson.aux.position.y, GameMaster.CurrentTargetForEnemiesList[0].position.x - bossCrimson.aux.position.x) * Mathf.Rad2Deg + inclinedAngle;
            finalRotation = Mathf.Clamp(finalRotation, bossCrimsonData.fireFromAboveMinimumAngle, bossCrimsonData.fireFromAboveMaximumAngle);

            // The modifier is shared static state that every attack in this boss overwrites, so it
            // is set immediately before the spawn calls.
            BossCrimsonBasicProjectileScript.staticProjectileModifier = BossCrimsonBasicProjectileScript.JadeProjectileState.fireFromAbove;

            bossCrimson.GameMaster.QueueShakeCamera(bossCrimsonData.fireFromAboveCastScreenShakeIntensity, bossCrimsonData.fireFromAboveCastScreenShakeDuration);

            bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, bossCrimson.aux.position, Quaternion.Euler(0f, 0f, finalRotation));

            numberOfAttacksLeft--;
            counter++;

            // In the fourth phase each volley becomes a three-way spread, adding shots at plus and
            // minus a fixed angle around the aimed one.
            if (bossCrimson.FourthPhaseIsActive)
            {
                bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, bossCrimson.aux.position, Quaternion.Euler(0f, 0f, finalRotation + bossCrimsonData.fireFromAboveFourthPhaseAddedAngle));
                bossCrimson.ActivateObjectFromPool(bossCrimsonData.crimsonBasicProjectilePrefab, bossCrimson.aux.position, Quaternion.Euler(0f, 0f, finalRotation - bossCrimsonData.fireFromAboveFourthPhaseAddedAngle));
            }
        }
        else if (counter == 2) 
        {
            // When volleys remain, `counter` drops back to 1 so the next action event fires again;
            // otherwise the animator is advanced to the fall.
            if (numberOfAttacksLeft <= 0)
            {
                bossCrimson.Anim.SetTrigger("trigger");
                counter++;
            }
            else
            {
                counter = 1;
            }
        }
        else //FallToGround
        {
            targetPosition.Set(bossCrimson.transform.position.x, bossCrimsonData.crimsonArenaFloorHeight);

            bossCrimson.KillCurrentTweenIfNotNull();
            returningToGround = true;
            // The fall moves only y to the floor height; gravity reset and solid collision with
            // the player happen on completion, which may come after this state has exited.
            bossCrimson.currentTween = bossCrimson.transform.DOMoveY(bossCrimsonData.crimsonArenaFloorHeight, bossCrimsonData.fireFromAboveFallDuration).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                bossCrimson.ResetGravity();
                bossCrimson.SetBossPlayerColliderShouldBeTriggerTo(false);
                bossCrimson.currentTween = null;
            });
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
        returningToGround = false;

        AudioSingletonScript.Instance.PlayOneShot(bossCrimson.fmodEventsData.fmodBossData.jadeFireFromAbove_Start, bossCrimson.transform.position);
        counter = 0;

        numberOfAttacksLeft = bossCrimson.CrimsonCurrentHealthState + 1;
    }

    public override void Exit()
    {
        base.Exit();
        bossCrimson.FireFromAboveCooldownStartTime = Time.time;

        // Killing the fall tween here would skip its completion callback and leave gravity at zero
        // and the collider as a trigger.
        if (!returningToGround)
        {
            bossCrimson.KillCurrentTweenIfNotNull();
        }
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
