/*
 * Runs the super slam around a chosen monolith. Enter turns the boss toward the monolith, disables
 * gravity and picks a tracking time. The first action trigger jump-tweens the boss onto the
 * monolith, and the second breaks it and tweens the boss above the screen. LogicUpdate then tracks
 * the target: shortly before the tracking time ends it shows a warning indicator and moves the
 * boss over the chosen drop X. At the end it drops the boss to the ground, freezing time and
 * scheduling two pillar waves on landing. Exit restores gravity and the colliders.
 */
using Cinemachine;
using DG.Tweening;
using FMODUnity;
using TMPro;
using UnityEngine;

public class BossBrownAttack6 : BossBrownState
{
    /// <summary>
    /// Static, so it is shared by every instance. It is cleared when the slam hit starts and on
    /// exit, so each slam begins with it false.
    /// </summary>
    public static bool playerAlreadyTookDamageToSuperSlam;
    private int playerHealthBeforeAttack;
    private int counter;
    /// <summary>
    /// Must be set before Enter, since Enter and the first action trigger read its position and the
    /// second trigger breaks it.
    /// </summary>
    public BossBrownMonolithScript bossChosenMonolith;
    private FMOD.Studio.EventInstance soundInstance;
    private bool isTrackingTarget;
    private float trackStartTime;
    /// <summary>
    /// Seconds spent above the screen before the drop; the warning fires superSlamWarningDelay
    /// seconds earlier.
    /// </summary>
    private float currentTrackDuration;
    
    private float lastHitboxTime;
    private Vector3 targetPos;
    private bool alreadyWarned;
    private float targetPosX;
    public BossBrownAttack6(BossBrown bossBrown, BossBrownSM bossBrownSM, BossBrownData bossBrownData, string animBoolName) : base(bossBrown, bossBrownSM, bossBrownData, animBoolName)
    {
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();
        if (counter == 0)
        {
            bossBrown.SetBossPlayerColliderShouldBeTriggerTo(true);
            // The boss lands at the climb offset past the monolith, in the facing direction and at
            // the climb height.
            targetPos.Set(bossChosenMonolith.transform.position.x + bossBrownData.superSlamClimbOffsetX * bossBrown.FacingDirection, bossBrownData.superSlamClimbHeight, 0f);
            bossBrown.KillCurrentTweenIfNotNull();
            GameMaster.gameMasterStaticRef.QueueShakeCamera(bossBrown.bossBrownData.slamFirstShakeIntensity, bossBrown.bossBrownData.slamFirstShakeDuration, CameraShakeController.ShakeTween.StartsInThephase);
            bossBrown.CurrentTween = bossBrown.transform.DOJump(targetPos, bossBrownData.slamJumpHeight, 1, bossBrownData.slamJumpDurationNormal, false).SetEase(Ease.Linear).OnComplete(() =>
            {
                bossBrown.CurrentTween = null;
                GameMaster.gameMasterStaticRef.QueueShakeCamera(bossBrown.bossBrownData.slamSecondShakeIntensity, bossBrown.bossBrownData.slamSecondShakeDuration, CameraShakeController.ShakeTween.EndsInThephase);
                bossBrown.SetBossPlayerColliderShouldBeTriggerTo(false);
            });
        }
        else if (counter == 1)
        {
            bossBrown.SetBossPlayerColliderShouldBeTriggerTo(true);
            bossBrown.KillCurrentTweenIfNotNull();
            bossChosenMonolith.SetBreakTrigger();
            bossBrown.BossCurrentDamage = bossBrownData.superSlamDamage;
            bossBrown.NewAttackWithHitbox = true;
            playerAlreadyTookDamageToSuperSlam = false;
            GameMaster.gameMasterStaticRef.QueueShakeCamera(bossBrown.bossBrownData.superSlamFirstShakeIntensity, bossBrown.bossBrownData.superSlamFirstShakeDuration, CameraShakeController.ShakeTween.EndsInThephase);
            // Tracking starts only when the rise finishes, so the track time counts from the
            // moment the boss is off screen.
            bossBrown.CurrentTween = bossBrown.transform.DOMoveY(bossBrownData.superSlamOutScreenPositionY, bossBrownData.superSlamOutScreenJumpDuration, false).OnComplete(() =>
            {
                trackStartTime = Time.time;
                isTrackingTarget = true;
                bossBrown.CurrentTween = null;
            }).SetEase(Ease.Linear);
        }

        counter++;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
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
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_SuperSlam_Start, bossBrown.transform.position);

        bossBrown.BossCurrentEffect = HitEffectsScript.HitEffect.GuardBreakOnPlayer;
        playerHealthBeforeAttack = bossBrown.Player.PlayerHealth.PlayerCurrentHealth;
        bossBrown.BossCurrentDamage = bossBrownData.slamDamage;
        bossBrown.RB.gravityScale = 0f;
        
        counter = 0;
        alreadyWarned = false;
        isTrackingTarget = false;
        
        bossBrown.BossCollider.isTrigger = true;

        // A crouching player who is the current enemy target gets the shortest track time;
        // otherwise the time is random between the minimum and maximum.
        if (bossBrown.Player.PlayerIsCurrentEnemyTarget && bossBrown.Player.StateMachine.CurrentState == bossBrown.Player.CrouchState)
        {
            currentTrackDuration = bossBrownData.superSlamTrackMinTime;
        }
        else
        {
            currentTrackDuration = Random.Range(bossBrownData.superSlamTrackMinTime, bossBrownData.superSlamTrackMaxTime);
        }
        

        // Flips when the monolith is on the side opposite the facing direction, so the climb
        // offset points past it.
        if (bossChosenMonolith.transform.position.x > bossBrown.transform.position.x && bossBrown.FacingDirection == -1 ||
            bossChosenMonolith.transform.position.x < bossBrown.transform.position.x && bossBrown.FacingDirection == 1)
        {
            bossBrown.Flip();
        }
    }

    public override void Exit()
    {
        base.Exit();
        bossBrown.SuperSlamStartTime = Time.time;
        bossBrown.SetBossPlayerColliderShouldBeTriggerTo(false);
        bossBrown.ResetGravity();

        bossBrown.BossCollider.isTrigger = false;
        playerAlreadyTookDamageToSuperSlam = false;
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
        if (isTrackingTarget)
        {
            // Fires once, superSlamWarningDelay seconds before the drop. Example: a track time of
            // 3 and a warning of 1 fire the warning 2 s after the boss is off screen, and the drop
            // follows at 3 s.
            if(!alreadyWarned && Time.time >= trackStartTime + currentTrackDuration - bossBrownData.superSlamWarningDelay)
            {
                alreadyWarned = true;
                // Drop X is the target's X plus a random offset, clamped to the arena bounds. The
                // indicator sits at a fixed offset from the camera's height, while the boss jumps
                // to the same X above the screen.
                targetPosX = Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x + Random.Range(-bossBrownData.superSlamDropMaxOffsetX, bossBrownData.superSlamDropMaxOffsetX),
                    bossBrownData.superSlamMinX, bossBrownData.superSlamMaxX);
                targetPos.Set(targetPosX, Camera.main.transform.position.y + bossBrownData.superSlamAntecipationRocksCameraOffsetY, 0);

                bossBrown.superSlamTrackIndicator.transform.position = targetPos;
                bossBrown.superSlamTrackIndicator.SetActive(true);

                targetPos.Set(targetPosX, bossBrownData.superSlamOutScreenPositionY, 0);
                bossBrown.transform.position = targetPos;

                // The event instance is created when none is valid yet and reused otherwise.
                if (!soundInstance.isValid())
                {
                    soundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.brown_SuperSlam_Finish);
                }

                FMODUnity.RuntimeManager.AttachInstanceToGameObject(soundInstance, bossBrown.gameObject, false);
                soundInstance.start();
            }
            else if(Time.time >= trackStartTime + currentTrackDuration)
            {
                isTrackingTarget = false;
                bossBrown.Anim.SetTrigger("trigger");
                bossBrown.SetBossPlayerColliderShouldBeTriggerTo(true);
                bossBrown.KillCurrentTweenIfNotNull();
                bossBrown.CurrentTween = bossBrown.transform.DOMoveY(bossBrownData.bossGroundHeight, bossBrownData.superSlamDropDuration, false).SetEase(Ease.Linear).OnComplete(() =>
                {
                    bossBrown.SetBossPlayerColliderShouldBeTriggerTo(false);
                    bossBrown.CurrentTween = null;
                    lastHitboxTime = Time.time;

                    // On landing, the time scale goes to 0 for the spear freeze duration and the
                    // static pillar flag is set. Two pillar waves are then scheduled by name
                    // through Invoke, each after its own delay.
                    bossBrown.Player.gameMaster.SlowGameTimeScaleForDuration(0f, bossBrown.Player.playerData.playerSpearData.spearFreezeTimeDuration);
                    BossBrownSlamPillarScript.superSlamPillar = true;
                    bossBrown.Invoke(nameof(bossBrown.CreateSuperSlamPillarsFirst), bossBrownData.superSlamPillarFirstDelay);
                    bossBrown.Invoke(nameof(bossBrown.CreateSuperSlamPillarsSecond), bossBrownData.superSlamPillarSecondDelay);
                    GameMaster.gameMasterStaticRef.QueueShakeCamera(bossBrown.bossBrownData.superSlamSecondShakeIntensity, bossBrown.bossBrownData.superSlamSecondShakeDuration, CameraShakeController.ShakeTween.EndsInThephase);

                });
            }
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
        // Velocity is zeroed every physics step so the rigidbody does not move the boss on top of
        // the tweens.
        bossBrown.SetVelocityZero();
    }
}
