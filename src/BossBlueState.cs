using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base for every boss state. Subclasses get per-frame logic from the owning BossBlue's Update and
/// FixedUpdate, and the animator bool named by animBoolName stays true only while the state is
/// current.
/// </summary>
public class BossBlueState // I USUALLY USE A PHYSICS UPDATE BUT THIS HAS NO RIGIDBODY
{
    /// <summary>
    /// Static, so the posture regeneration timer is shared by all state instances and survives
    /// state changes. ChangePosture pushes it into the future on every posture loss.
    /// </summary>
    public static float lastPostureTickTime;
    protected BossBlue bossBlue;
    protected BossBlueSM bossBlueSM;
    protected BossBlueData bossBlueData;

    protected bool isSkillDone;
    protected float startTime;
    private string animBoolName;
    protected bool isAnimationFinished;
    protected bool isExitingState;

    protected int bossCurrentDamageDirection;

    protected bool isGrounded;
    protected bool canBeGrounded;

    protected float distanceToRightWall;
    protected float distanceToGround;

    protected float playerRelativePosition;
    protected float bossRelativePosition;
    public BossBlueState(BossBlue bossBlue, BossBlueSM bossBlueSM, BossBlueData bossBlueData, string animBoolName)
    {
        this.bossBlue = bossBlue;
        this.bossBlueSM = bossBlueSM;
        this.bossBlueData = bossBlueData;
        this.animBoolName = animBoolName;
    }
    /// <summary>
    /// Order matters. DoChecks runs first so isGrounded is fresh before a subclass's Enter reads
    /// it, and the flags are cleared before subclass code can set them.
    /// </summary>
    public virtual void Enter() // AT BASE CLASS - MUST ALWAYS CALL THIS ON CHILDREN BEFORE ANYTHING ELSE
    {
        DoChecks();
        bossBlue.Anim.ResetTrigger("trigger");
        bossBlue.Anim.SetBool(animBoolName, true);
        startTime = Time.time;
        isAnimationFinished = false;
        isSkillDone = false;
        isExitingState = false;
        // Each entered state counts as a new attack for hitbox purposes. Exit clears this again,
        // so the flag never leaks between states.
        bossBlue.NewAttackWithHitbox = true;
    }

    /// <summary>
    /// Kills any running tween so a movement tween from this state cannot keep moving the boss
    /// after the next state takes over.
    /// </summary>
    public virtual void Exit() // AT BASE CLASS - MUST ALWAYS CALL THIS ON CHILDREN AFTER EVERYTHING ELSE
    {
        bossBlue.KillCurrentTweenIfNotNull();
        bossBlue.BossCurrentEffect = HitEffectsScript.HitEffect.None;
        bossBlue.NewAttackWithHitbox = false;
        bossBlue.ShouldApplyPhantomCutStack = false;
        bossBlue.Anim.SetBool(animBoolName, false);
        isExitingState = true;
    }

    public virtual void LogicUpdate() // Update() + does method calls in sequence
    {
        if (GameMaster.IsFightingBoss == true)
        {
            // Death is checked before posture break, so a hit that empties both HP and posture
            // leads to death. The current-state guard keeps ChangeState from re-entering the same
            // state every frame.
            if (BossBarScript.BossCurrentHP <= 0 && GameMaster.BossCanDie == true && bossBlue.BossBlueSM.CurrentState != bossBlue.BossBlueDeathState) // If boss should die and current hp is 0 or less
            {
                // BossDeath sets BossCanDie to false, which stops this branch from firing again on
                // the next frame.
                bossBlue.BossDeath(); // Remember: BossDeath() has a lot of stuff before it actually transitions to the death state
                bossBlueSM.ChangeState(bossBlue.BossBlueDeathState);

                // The lines below are for if the boss dies while shooting Phantom Cuts. Just turns off the PC UI.

                if (bossBlue.phantomCutsHudAnimator.gameObject.activeSelf == true)
                {
                    // Modifier 3 is the value used here to close the Phantom Cuts HUD; both the
                    // death and the break branch send it.
                    bossBlue.phantomCutsHudAnimator.SetInteger("modifier", 3);
                }
            }
            else if (bossBlue.CurrentPosture <= 0 && GameMaster.BossCanDie == true && bossBlue.BossBlueSM.CurrentState != bossBlue.BossBluePostureBreakState) // If boss should break and current posture is 0 or less
            {
                // Unlike the death branch, this does not clear BossCanDie, so the current-state
                // guard alone prevents re-entry.
                bossBlueSM.ChangeState(bossBlue.BossBluePostureBreakState);

                // The lines below end the boss music on a posture break.
                if (GameObject.FindObjectOfType<MusicManagerScript>() != null)
                    GameObject.FindObjectOfType<MusicManagerScript>().StopMusic();

                // The lines below are for if the boss breaks while shooting Phantom Cuts. Just turns off the PC UI.

                if (bossBlue.phantomCutsHudAnimator.gameObject.activeSelf == true)
                {
                    bossBlue.phantomCutsHudAnimator.SetInteger("modifier", 3);
                }
            }
            else if (isSkillDone == true)
            {
                // Returning to the hub only happens when neither death nor break applies this
                // frame.
                bossBlue.BossBlueSM.ChangeState(bossBlue.BossBlueHubState);
            }

            if(bossBlue.CanTeleport)
            {
                bossBlue.TeleportIfOutOfScreen();
            }

            // Regeneration stops once posture hits 0, so a broken posture never refills on its
            // own. Example: MaxPosture 200, tick percentage 5 gives +10 per tick.
            if (Time.time >= BossBlueState.lastPostureTickTime + bossBlueData.postureRegenerationTickCooldown && bossBlue.CurrentPosture > 0) // If enough time since last posture regen tick happened and posture is not 0...
            {
                BossBlueState.lastPostureTickTime = Time.time;
                bossBlue.ChangePosture(bossBlue.MaxPosture * 0.01f * bossBlueData.postureRegenerationTickPercentage); // Change posture back by regenerating percentage of max posture
            }

            if (DataSingleton.BossFightLevel >= bossBlueData.loyalArmyMinLvToUse) // If level is at least the first time to use army...
            {
                // LastLoyalArmyTime is set to Time.time + 99 in Awake, so the first statue attack
                // waits 99 seconds plus the cooldown.
                if (BossBlueAnimatedStatue.instance == null && Time.time >= bossBlue.LastLoyalArmyTime + bossBlueData.loyalArmyCooldown) // If there's no living animated statue and enough time since the army was used...
                {
                    bossBlue.LastLoyalArmyTime = Time.time;
                    bossBlue.statuesManager.StatueAttack(); //...means that we should use it again
                }
                else if (BossBlueAnimatedStatue.instance != null && BossBlueAnimatedStatue.instance.statueIsReadyToFall == true && bossBlue.LoyalArmyCanAttack == true) // If there's a statue in the air and it's in the air for long enough so that we can drop it...
                {
                    // The flag is cleared before DropSword so the same statue is not dropped again
                    // on the next frame.
                    BossBlueAnimatedStatue.instance.statueIsReadyToFall = false;
                    BossBlueAnimatedStatue.instance.DropSword(); // ...drop it
                }
            }
        }
        else
        {
            // Outside a boss fight the boss deactivates itself, and its tween is killed first so
            // it does not keep running on a disabled object.
            bossBlue.KillCurrentTweenIfNotNull();
            bossBlue.gameObject.SetActive(false);
        }

        // The player collider only returns to solid once the boss no longer wants it as a trigger
        // and it is not overlapping the player. Flipping it while overlapping would make the two
        // bodies push apart.
        if (bossBlue.bossPlayerColliderScript.bossPlayerCollider.isTrigger == true && bossBlue.BossPlayerColliderShouldBeTrigger == false && !Physics2D.IsTouchingLayers(bossBlue.bossPlayerColliderScript.bossPlayerCollider, bossBlueData.whatIsPlayer))
        {
            bossBlue.bossPlayerColliderScript.bossPlayerCollider.isTrigger = false;
        }

        if (bossBlue.BossIsBlinking == true)
        {
            bossBlue.BossBlinkCurveTime += Time.deltaTime;
            // The curve is sampled with the elapsed time since the hit. The blink ends the first
            // time the curve reaches 1, and the value is clamped there so the material ends fully
            // faded.
            float timeElapsedForCurveMultiplier = bossBlueData.hitFlashAnimationCurve.Evaluate(bossBlue.BossBlinkCurveTime);
            if (timeElapsedForCurveMultiplier >= 1)
            {
                timeElapsedForCurveMultiplier = 1;
                bossBlue.BossIsBlinking = false;
            }
            bossBlue.SetBossMaterialAddedColorFadeTo(timeElapsedForCurveMultiplier);
        }
    }

    public virtual void PhysicsUpdate() // FixedUpdate() + does method calls in sequence, in case you wanna use a state with no Rigidbody
    {
        DoChecks();
    }
    /// <summary>
    /// Ground checks only run for states that set canBeGrounded; otherwise isGrounded keeps its
    /// last value.
    /// </summary>
    public virtual void DoChecks() // Does all the physics checks of each state
    {
        if (canBeGrounded)
        {
            isGrounded = bossBlue.CheckIfGrounded();
        }
    }

    /// <summary>
    /// Called only through BossBlue.AnimationFinishTrigger, which drops the event if the state is
    /// already exiting.
    /// </summary>
    public virtual void AnimationFinishTrigger() // THIS IS THE THING THAT MUST BE CALLED BY THE ANIMATION EVENTS
    {
        isAnimationFinished = true;
    }

    public virtual void AnimationActionTrigger() // THIS IS THE THING THAT MUST BE CALLED BY THE ANIMATION EVENTS
    {

    }

    public bool ReturnIfExitingState()
    {
        return isExitingState;
    }
}
