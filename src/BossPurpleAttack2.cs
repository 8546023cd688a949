/*
 * Bamboo strike: the boss jumps to a point near the first enemy target and swings. The first
 * animation action event picks one of six X offsets from bambooStrikePossibleXOffsetsArray and
 * starts a DOJump. The pick avoids offsets whose landing spot would be near the previous strike's
 * landing spot, which is kept in static fields. LogicUpdate fires the animator trigger once a set
 * fraction of the jump time has passed, and the second action event plays the swing sound. The
 * finish event ends the skill; Exit kills the tween, marks the boss airborne and falling, and
 * restores gravity.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class BossPurpleAttack2 : BossPurpleState
{
    /// <summary>
    /// Landing point of the latest strike, shared by every instance of this state through static
    /// storage.
    /// </summary>
    public static Vector2 lastPos;
    /// <summary>
    /// Stays false until the first strike, so the first strike skips the distance filter.
    /// </summary>
    public static bool lastPosFirstChanged;
    private Vector2 targetPosition;
    /// <summary>
    /// Indices 0 to 5 into bambooStrikePossibleXOffsetsArray, so that array needs at least six
    /// entries.
    /// </summary>
    private List<int> xOffsetsListWithAllValues;
    private float jumpStartTime;
    /// <summary>
    /// Delay after the jump starts at which LogicUpdate fires the animator trigger.
    /// </summary>
    private float currentJumpDuration;
    private bool startedJump;
    private int counter;

    public BossPurpleAttack2(BossPurple bossPurple, BossPurpleSM bossPurpleSM, BossPurpleData bossPurpleData, string animBoolName) : base(bossPurple, bossPurpleSM, bossPurpleData, animBoolName)
    {
        List<int> tempList = new List<int>();
        tempList.Add(0);
        tempList.Add(1);
        tempList.Add(2);
        tempList.Add(3);
        tempList.Add(4);
        tempList.Add(5);

        xOffsetsListWithAllValues = tempList;
    }

    public override void AnimationActionTrigger()
    {
        base.AnimationActionTrigger();

        if (counter == 0)
        {
            // Gravity stays at zero for the tween; Exit turns it back on.
            bossPurple.RB.gravityScale = 0;
            bossPurple.DeactivateCloudPlatformIfPossible();
            bossPurple.FacePlayer();

            bossPurple.Anim.SetTrigger("trigger");
            // A fresh list on each strike, so the removals below never change
            // xOffsetsListWithAllValues.
            List<int> offsetsListToUse = new List<int>() { 0, 1, 2, 3, 4, 5 };

            if (lastPosFirstChanged)
            {
                // Drops every offset whose landing X would lie closer than
                // bambooStrikeTargetMinimumXDistanceFromLast to the last landing. Example: player
                // x 10, base offset 1, offsets {-4,-2,0,2,4,6}, last landing 11, minimum 2: the
                // candidates are 7, 9, 11, 13, 15 and 17. Only 11 is removed (distance 0), while 9
                // and 13 stay (distance 2 is not less than 2).
                for (int i = 0; i < xOffsetsListWithAllValues.Count; i++)
                {
                    //if the last pos is going to be close to the new one, don't look that int value on the random indexing
                    if (Mathf.Abs(GameMaster.CurrentTargetForEnemiesList[0].position.x + (bossPurpleData.bambooStrikeOffsetsFromPlayer.x + bossPurpleData.bambooStrikePossibleXOffsetsArray[i]) - lastPos.x) < bossPurpleData.bambooStrikeTargetMinimumXDistanceFromLast)
                    {
                        offsetsListToUse.Remove(xOffsetsListWithAllValues[i]);
                    }
                }
            }

            // The int overload of Random.Range leaves out the upper bound, so any remaining entry
            // can be picked.
            int randomValue = offsetsListToUse[Random.Range(0, offsetsListToUse.Count)];
            float currentXOffset = bossPurpleData.bambooStrikePossibleXOffsetsArray[randomValue];

            targetPosition.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x + (bossPurpleData.bambooStrikeOffsetsFromPlayer.x + currentXOffset), GameMaster.CurrentTargetForEnemiesList[0].position.y + bossPurpleData.bambooStrikeOffsetsFromPlayer.y);
            targetPosition = bossPurple.ReturnVectorInsideArenaMovementBounds(targetPosition);
            bossPurple.SetBossPlayerColliderShouldBeTriggerTo(true); bossPurple.SetBossMainColliderShouldBeTriggerTo(true);

            // Stores the clamped point, so the next strike filters against where this jump
            // actually lands.
            lastPos = targetPosition;
            if (!lastPosFirstChanged)
            {
                lastPosFirstChanged = true;
            }

            float power = bossPurpleData.bambooStrikeJumpPower;
            float duration = bossPurpleData.bambooStrikeJumpDuration + (Vector2.Distance(bossPurple.transform.position, targetPosition) * bossPurpleData.bambooStrikeJumpDurationMultiplier);
            // Example: base 0.4, distance 5 and multiplier 0.1 give a 0.9 s jump; with an attack
            // multiplier of 0.8, the trigger fires 0.72 s after the jump starts.
            currentJumpDuration = duration * (bossPurpleData.bambooStrikeJumpDurationMultiplierForAttack);

            jumpStartTime = Time.time;
            startedJump = true;

            // The boss flips when the target lies on the side it is not facing, measured from
            // purpleVirtualPosition.
            if ((bossPurple.FacingDirection == -1 && targetPosition.x > bossPurple.purpleVirtualPosition.position.x) || (bossPurple.FacingDirection == 1 && targetPosition.x < bossPurple.purpleVirtualPosition.position.x))
            {
                bossPurple.Flip();
            }

            // Clears any running tween before CurrentTween is assigned again.
            bossPurple.KillCurrentTweenIfNotNull();

            bossPurple.SpriteRenderer.sortingLayerName = "Foreground";

            FMODUnity.RuntimeManager.AttachInstanceToGameObject(bossPurple.jumpLoopSoundInstance, bossPurple.gameObject);
            bossPurple.jumpLoopSoundInstance.start();

            bossPurple.jumpSmokeObj.gameObject.SetActive(true);

            // OutCubic arc; on completion it stops the smoke and loop sound and clears
            // CurrentTween, but gravity stays at zero until Exit.
            bossPurple.CurrentTween = bossPurple.transform.DOJump(targetPosition, power, 1, duration).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                bossPurple.jumpSmokeObj.Stop();
                bossPurple.jumpLoopSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                bossPurple.SetBossMainColliderShouldBeTriggerTo(false);
                bossPurple.CurrentTween = null;
            });
            counter++;
        }
        else
        {
            // The second action event only plays the swing sound.
            AudioSingletonScript.Instance.PlayOneShot(BossPurple.mainBossPurple.fmodEventsData.fmodBossData.purpleBambooStrike_Swing, bossPurple.transform.position);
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
        // Reset here so a timer left from an earlier use cannot fire the trigger.
        startedJump = false;
        counter = 0;
        bossPurple.BossCurrentDamage = bossPurpleData.bambooStrikeDamage;
        BossPurple.mainBossPurple.Attack2ShortCooldownStartTime = Time.time;
        AudioSingletonScript.Instance.PlayOneShot(BossPurple.mainBossPurple.fmodEventsData.fmodBossData.purpleBambooStrike_Start, bossPurple.transform.position);
    }

    public override void Exit()
    {
        base.Exit();
        bossPurple.KillCurrentTweenIfNotNull();
        bossPurple.SetBossMainColliderShouldBeTriggerTo(false);
        // Whatever the jump reached, Exit leaves the boss flagged airborne, in its falling
        // animation and with gravity back on.
        bossPurple.Anim.SetBool("isFalling", true);
        bossPurple.IsGrounded = false;
        bossPurple.ResetGravity();
        bossPurple.Attack2CooldownStartTime = Time.time;
        bossPurple.DeactivateCloudPlatformIfPossible();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
        if (startedJump && Time.time >= jumpStartTime + currentJumpDuration)
        {
            // Clearing the flag makes the trigger fire once, not every frame after the deadline.
            startedJump = false;
            bossPurple.Anim.SetTrigger("trigger");
        }

        // The cloud platform is kept only before the jump starts.
        if (!isExitingState && counter == 0)
        {
            bossPurple.CreateCloudPlatformIfNotGrounded();
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();
    }

}
