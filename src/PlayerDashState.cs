/*
 * Performs the Yellow blink: a short horizontal teleport-like move driven by a DOTween tween.
 * Enter measures how far the player can go before ground layers block the way, places an orb at
 * the target, and tweens X there while gravity is off and hits are disabled. The animation event
 * triggers the orb, freezes time briefly, and shakes the camera. Exit restores gravity and boss
 * collision, and re-enables hits after a delay.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class PlayerDashState : PlayerSkillState
{
    public static bool dodgedAttack;

    private float lastCurveKeyTime;

    /// <summary>
    /// The orb spawned at the target. It is triggered by either the animation event or Exit,
    /// whichever comes first, and then set to null so it is triggered only once.
    /// </summary>
    private GameObject yellowOrbReference;

    /// <summary>
    /// Reused for every overlap query to avoid allocating; it is cleared in Enter.
    /// </summary>
    private List<Collider2D> groundResults = new List<Collider2D>();

    private float distanceUpper;
    private float distanceMiddle;
    private float distanceLower;

    private RaycastHit2D hitInfo1;
    private RaycastHit2D hitInfo2;
    private RaycastHit2D hitInfo3;

    private Vector3 workVector;

    public PlayerDashState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void AfterUpdate()
    {
        base.AfterUpdate();
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();

        // Assumes Enter spawned the orb and this event fires only once.
        yellowOrbReference.GetComponent<PlayerYellowOrbScript>().SetDashObjTrigger();
        yellowOrbReference = null;

        // Passes 0 as the scale for the freeze duration.
        player.gameMaster.SlowGameTimeScaleForDuration(0f, playerData.playerFlashData.blinkFreezeTimeDuration);
        player.gameMaster.QueueShakeCamera(playerData.playerFlashData.blinkShakeIntensity, playerData.playerFlashData.blinkShakeDuration, 1);
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        Player.dashUseCount++;

        dodgedAttack = false;

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerFlash_Attack, player.playerPositionVirtual.transform.position);

        // Holds the blink timestamp 99 seconds ahead while the dash runs; Exit sets it to the
        // current time.
        player.LastPlayerBlinkTime = Time.time + 99f;
        player.PlayerHasBlinkReady = false;

        groundResults.Clear();

        player.PlayerCurrentDamage = playerData.playerFlashData.dashDamage;
        player.CurrentHitEffect = HitEffectsScript.HitEffect.Blink;

        player.InputHandler.ResetCurrentChargeTime();
        player.InputHandler.SetDodgeRollInputToFalse();

        player.CheckIfShouldFlip(player.Xinput);

        player.SetPlayerDetectBossCollisionTo(false);
        player.EndPlayerVariableKnockback();
        player.BossOrangeShouldFlipToPlayerDirection = false;
        player.rb.gravityScale = 0f;
        player.EndPlayerStun();
        // The player stays unhittable from here until the ResetVulnerability call scheduled in
        // Exit.
        player.SetCanTakeHitTo(false);

        player.SetVelocityXAndYIgnoringGlobalPush(0f, 0f);

        // Requires the dash curve to have at least one key.
        Keyframe lastKey = playerData.playerFlashData.dashCurve[playerData.playerFlashData.dashCurve.length - 1];
        lastCurveKeyTime = lastKey.time;

        player.KillCurrentTweenIfNotNull();

        // This determines the distance Player should travel when casting the ability
        // Starts the variable with the maximum stipulated for the skill
        float maxDistance = playerData.playerFlashData.blinkMaxDistance;

        // Build an area that encompasses the maximum stipulated distance, in order to detect obstacles in that area
        workVector.Set(player.playerGroundCollider.bounds.center.x + playerData.playerFlashData.blinkMaxDistance * 0.5f * player.FacingDirection, player.playerGroundCollider.bounds.center.y, 0f);

        ContactFilter2D boxFilter = new ContactFilter2D();
        boxFilter.SetLayerMask(playerData.whatIsGround);

        // The box spans the full blink distance ahead of the collider's centre. It is slightly
        // shorter than the collider so the floor under the player is not counted.
        Vector2 boxSize = new Vector2(playerData.playerFlashData.blinkMaxDistance, player.playerGroundCollider.bounds.size.y - 0.05f);

        Physics2D.OverlapBox(workVector, boxSize, 0f, boxFilter, groundResults);

        // Iterate through all the obstacles in that area
        for (int i = 0; i < groundResults.Count; i++)
        {
            float auxDistance = Mathf.Abs(groundResults[i].ClosestPoint(player.transform.position).x - player.transform.position.x);

            // Drop-down platforms do not block the blink; the nearest remaining obstacle edge caps
            // the distance.
            if (auxDistance < maxDistance && !groundResults[i].CompareTag("DropDownGroundTag"))
            {
                maxDistance = auxDistance;
            }
        }

        // Determines the X position Player should move to, considering the distance it can travel and its facing direction
        float auxX = player.transform.position.x + Mathf.Clamp(maxDistance - player.playerGroundCollider.bounds.extents.x, 0.01f, playerData.playerFlashData.blinkMaxDistance) * player.FacingDirection;

        // Spawns the indicator game object in order to tell the player where it will travelt to
        yellowOrbReference = player.ActivateObjectFromPool(playerData.playerFlashData.blinkOrbObj, new Vector3(auxX, player.transform.position.y, 0f), Quaternion.Euler(0f, 0f, 0f));

        // A higher global speed shortens the tween: a 0.3 s blink at a multiplier of 1.5 takes 0.2
        // s. The clamp keeps the divisor at least 0.01.
        player.currentPlayerTween = player.transform.DOMoveX(auxX, playerData.playerFlashData.blinkDuration / Mathf.Clamp(player.PlayerCurrentGlobalSpeedMultiplier, 0.01f, float.MaxValue), false).SetEase(playerData.playerFlashData.dashCurve).OnComplete(() => player.currentPlayerTween = null);
    }

    public override void Exit()
    {
        player.LastPlayerBlinkTime = Time.time;

        if (yellowOrbReference != null)
        {
            yellowOrbReference.GetComponent<PlayerYellowOrbScript>().SetDashObjTrigger();
            yellowOrbReference = null;
        }

        player.GravityReset();
        player.SetVelocityXAndYIgnoringGlobalPush(0f, 0f);

        player.SetPlayerDetectBossCollisionTo(true);
        player.BossOrangeShouldFlipToPlayerDirection = true;
        // Vulnerability returns only after the extra duration, even though the dash has ended.
        player.Invoke(nameof(player.ResetVulnerability), playerData.playerFlashData.blinkAddedInvulnerabilityDuration);

        base.Exit();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        // Zeroes velocity every physics step so only the tween moves the player.
        player.SetVelocityXAndYIgnoringGlobalPush(0f, 0f);
    }
}
