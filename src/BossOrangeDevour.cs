/*
 * Runs the boss's devour grab: entering faces the player, sets damage to 99 and plays a start
 * sound. The first animation action event tweens a dash in the facing direction. If that tween
 * completes, its callback sets the animator's devourSucceed to false, fires the trigger and
 * slides. Each later action event is a bite that starts a player stun and hits the player; the
 * first bite also cuts the dash short, slides and shows the hit and overlay effects. Finishing the
 * animation moves to shield-in.
 */
using DG.Tweening;
using UnityEngine;

public class BossOrangeDevour : BossOrangeState
{
    /// <summary>
    /// Counts action events since Enter: 0 is the dash, 1 the grab, and 2 and above are further
    /// bites.
    /// </summary>
    int counter;
    public BossOrangeDevour(BossOrange bossOrange, BossOrangeSM bossOrangeSM, BossOrangeData bossOrangeData, string animBoolName) : base(bossOrange, bossOrangeSM, bossOrangeData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
        
        if(counter == 0)
        {
            bossOrange.SetBossPlayerColliderShouldBeTriggerTo(true);

            bossOrange.gameMaster.QueueShakeCamera(bossOrangeData.devourDashShakeIntensityAndDuration.x, bossOrangeData.devourDashShakeIntensityAndDuration.y, GameMaster.ShakeImportance.Medium);

            // Dash length is the wall distance minus slide room and wall margin, clamped to 0 up
            // to the max dash, then signed by facing. For example, wall 10, slide 2 and margin 1
            // give 7, capped to a max of 5; from x 20 facing -1 the endpoint is 15.
            float endpointX = bossOrange.transform.position.x + (Mathf.Clamp(bossOrange.CheckDistanceToWall() - bossOrangeData.devourDashSlideDistanceAndDuration.x - bossOrangeData.minDistanceFromWalls, 0, bossOrangeData.devourDashMaxDistance) * bossOrange.FacingDirection);

            bossOrange.KillCurrentTweenIfNotNull();
            // Duration scales with distance and is floored at 0.1 s: 5 units at 0.08 per unit
            // gives 0.4 s.
            bossOrange.CurrentTween = bossOrange.transform.DOMoveX(endpointX, Mathf.Clamp(Mathf.Abs(bossOrange.transform.position.x - endpointX) * bossOrangeData.devourDashDurationByDistance, 0.1f, float.MaxValue)).SetEase(Ease.OutSine).OnComplete(delegate
            {
                bossOrange.Anim.SetBool("devourSucceed", false);
                bossOrange.Anim.SetTrigger("trigger");
                Slide();
            });
        }
        else
        {
            bossOrange.Player.StartPlayerStun(99f);
            bossOrange.Player.SetCanTakeHitTo(true);

            // Stops the chew sound when this one-point hit would leave the player at 0 or less.
            if (bossOrange.Player.PlayerHealth.PlayerCurrentHealth <= 1)
            {
                bossOrange.StopDevourChewSound();
            }

            bossOrange.Player.TakeHit(1, 2, HitEffectsScript.HitEffect.IgnorePlayerHyperArmor);

            if (counter == 1)
            {
                bossOrange.KillCurrentTweenIfNotNull();
                Slide();
                bossOrange.ActivateObjectFromPool(bossOrangeData.devourHitObj, GameMaster.CurrentTargetForEnemiesList[0].position, Quaternion.Euler(Vector3.zero));

                bossOrange.ActivateObjectFromPool(bossOrangeData.devourOverlayObj, bossOrangeData.devourOverlayPosition, Quaternion.Euler(Vector3.zero));
            }
            else
            {
                bossOrange.ActivateObjectFromPool(bossOrangeData.devourBiteObj, GameMaster.CurrentTargetForEnemiesList[0].position, Quaternion.Euler(Vector3.zero));
            }
        }

        counter++;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        if (!isExitingState)
        {
            bossOrange.BossOrangeSM.ChangeState(bossOrange.BossOrangeShieldIn);
        }
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();
        
        bossOrange.FacePlayer();
        counter = 0;

        bossOrange.BossCurrentDamage = 99;

        AudioSingletonScript.Instance.PlayOneShot(bossOrange.fmodEventsData.fmodBossData.orange_Devour_Start, bossOrange.orangeVirtualPosition.position);
    }

    public override void Exit()
    {
        base.Exit();
        bossOrange.SetBossPlayerColliderShouldBeTriggerTo(false);
        bossOrange.DevourCooldownStartTime = Time.time;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
        bossOrange.SetVelocityZero();
    }

    private void Slide()
    {
        bossOrange.gameMaster.QueueShakeCamera(bossOrangeData.devourLandShakeIntensityAndDuration.x, bossOrangeData.devourLandShakeIntensityAndDuration.y, GameMaster.ShakeImportance.Medium);
        // Slide length is capped by the room left before the wall margin: slide 2 with wall 1.5
        // and margin 1 gives 0.5.
        float distance = Mathf.Clamp(bossOrangeData.devourDashSlideDistanceAndDuration.x, 0, bossOrange.CheckDistanceToWall() - bossOrangeData.minDistanceFromWalls);

        bossOrange.CurrentTween = bossOrange.transform.DOMoveX(bossOrange.transform.position.x + (distance * bossOrange.FacingDirection), bossOrangeData.devourDashSlideDistanceAndDuration.y).SetEase(Ease.OutSine).OnComplete(delegate
        {
            bossOrange.SetBossPlayerColliderShouldBeTriggerTo(false);
            bossOrange.CurrentTween = null;
        });
    }
}
