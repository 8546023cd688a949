/*
 * Runs the decoy skill as a player state, driven by animation trigger events that `counter` splits
 * into two stages. The first trigger plays the cast sound and spawns the purple effect in front of
 * the player. The second trigger spawns the decoy at the auxiliary transform and queues a camera
 * shake and gamepad rumble. `Enter` counts the use, resets both stages and zeroes gravity, and
 * `PhysicsUpdate` zeroes velocity every step, so the player hangs in place until `Exit` restores
 * gravity.
 */
using UnityEngine;

public class PlayerDecoyState : PlayerSkillState
{
    /// <summary>
    /// Guards the second stage so that at most one decoy is spawned per entry into this state;
    /// `Enter` resets it.
    /// </summary>
    private bool spawnedDecoy;
    /// <summary>
    /// Stage counter: it is 0 before the first trigger, 1 after the purple effect and 2 after the
    /// decoy spawn. Any trigger after that matches no branch and does nothing.
    /// </summary>
    private int counter;

    public PlayerDecoyState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName) : base(player, stateMachine, playerData, animBoolName)
    {
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        isSkillDone = true;
    }

    public override void AnimationTrigger()
    {
        base.AnimationTrigger();

        if (counter == 0) 
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerDecoy_Cast, player.playerPositionVirtual.transform.position);
            // The X offset is multiplied by FacingDirection so the effect mirrors with the player.
            // For example, a player at (3, 0) facing -1 with offset (0.5, 1) gives a spawn point
            // of (2.5, 1).
            Vector2 spawnPos = new Vector2(player.transform.position.x + playerData.playerDecoyData.purpleDecoyVfxSpawnOffsets.x * player.FacingDirection,
                player.transform.position.y + playerData.playerDecoyData.purpleDecoyVfxSpawnOffsets.y);
            GameObject purpleVfx = player.ActivateObjectFromPool(playerData.playerDecoyData.purpleDecoyVfxObj, spawnPos,
                Quaternion.Euler(0, player.transform.rotation.eulerAngles.y, 0));
            purpleVfx.GetComponent<Animator>().SetBool("alert", false);

            SpriteRenderer purpleVfxSpriteRenderer = purpleVfx.GetComponentInChildren<SpriteRenderer>();
            // Copies the player's sorting layer to the effect so it draws on the same layer as the
            // player, wherever the player currently is.
            if (player.playerSpriteRenderer.sortingLayerName != purpleVfxSpriteRenderer.sortingLayerName)
            {
                purpleVfxSpriteRenderer.sortingLayerName = player.playerSpriteRenderer.sortingLayerName;
            }

            counter++;
        }
        else if (counter == 1 && !spawnedDecoy)
        {
            player.ActivateObjectFromPool(playerData.playerDecoyData.decoyObj, player.auxTransform.position,
                Quaternion.Euler(0, player.transform.rotation.eulerAngles.y, 0));
            spawnedDecoy = true;

            // Shake and rumble are queued only alongside the decoy spawn, so they fire once per
            // use.
            player.gameMaster.QueueShakeCamera(playerData.playerDecoyData.decoySpawnShakeIntensity, playerData.playerDecoyData.decoySpawnShakeDuration, 0);
            player.gameMaster.QueueGamepadRumbleLinear(playerData.playerDecoyData.decoyRumbleIntensity.x, playerData.playerDecoyData.decoyRumbleIntensity.y, 0, 0,
                playerData.playerDecoyData.decoyRumbleDuration, 11);
            counter++;
        }
    }

    public override void DoChecks()
    {
        base.DoChecks();
    }

    public override void Enter()
    {
        base.Enter();

        // The count is static, so it is shared across all Player instances and is not reset by
        // this state.
        Player.decoyUseCount++;
        counter = 0;
        spawnedDecoy = false;
        player.InputHandler.ResetCurrentChargeTime();
        // Zero gravity together with the zeroed velocity in `PhysicsUpdate` keeps the player
        // suspended mid-air during the cast.
        player.rb.gravityScale = 0;
    }

    public override void Exit()
    {
        base.Exit();

        player.SetBasicMovementBoostTo(false);
        player.GravityReset();
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // The player may turn toward horizontal input only until the first trigger, so the effect
        // and decoy are placed using the facing chosen by then.
        if (counter == 0)
        {
            player.CheckIfShouldFlip(player.Xinput);
        }
    }

    public override void PhysicsUpdate()
    {
        base.PhysicsUpdate();

        player.SetVelocityZero();
    }
}
