/*
 * Runs the player's death sequence as a state. Enter stops motion, gravity and hits, slows game
 * time, and uses the "revive" animator flag to decide whether a retry can be offered. Animation
 * events then step a counter through the sequence. Exit releases the death lock that the first
 * event sets.
 */
using UnityEngine;

public class PlayerDeathState : PlayerState
{
	/// <summary>
	/// Counts animation events since Enter: 0 locks the death pose, 1 chooses retry or defeat, and
	/// 2 reports defeat after the retry screen. The defeat branch jumps it to 99, so later events
	/// match no case.
	/// </summary>
	private int counter;

	public PlayerDeathState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName)
		: base(player, stateMachine, playerData, animBoolName)
	{
	}

	public override void AfterUpdate()
	{
		base.AfterUpdate();
	}

	public override void AnimationFinishTrigger()
	{
		base.AnimationFinishTrigger();
	}

	public override void AnimationTrigger()
	{
		base.AnimationTrigger();
		// Events that arrive on entry or exit are dropped without advancing the counter.
		if (isExitingState || justEnteredState)
		{
			return;
		}
		if (counter == 0)
		{
			player.anim.SetBool("deathLock", true);
			GameMaster.IsFightingBoss = false;
		}
		else if (counter == 1)
		{
			// The retry screen is shown only when at least one kami was defeated and Enter allowed
			// revival; otherwise the run ends here.
			if (DataSingleton.defeatedKamiList.Count > 0 && player.anim.GetBool("revive"))
			{
				if (Object.FindObjectOfType<DeathRetriesScript>(includeInactive: true) != null)
				{
					Object.FindObjectOfType<DeathRetriesScript>(includeInactive: true).gameObject.SetActive(value: true);
				}
			}
			else
			{
				if (DataSingleton.Instance.CurrentKami == DataSingleton.Kami.TairaFinalBoss)
				{
					Object.FindObjectOfType<EndingVideoPlayer>(includeInactive: true).PlayEndingCutscene(EndingVideoPlayer.Ending.INSURGENT);
				}
				else
				{
					player.gameMaster.InvokePlayerDefeatEvent();
				}
				// This becomes 100 after the increment below, so no later event repeats the
				// defeat.
				counter = 99;
			}
		}
		else if (counter == 2)
		{
			player.gameMaster.InvokePlayerDefeatEvent();
		}
		counter++;
	}

	public override void DoChecks()
	{
		base.DoChecks();
	}

	public override void Enter()
	{
		base.Enter();
		if (player.BossOrangeDevour)
		{
			player.BossOrangeDevour = false;
			player.transform.parent = null;
			player.ShowPlayer();
		}
		if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.PINK))
		{
			Player.petalsBorrowedTimeLose++;
			player.EndPetalsBorrowedTime();
			if (player.petalsHudOverlay != null && player.petalsHudOverlay.activeSelf)
			{
				player.petalsHudOverlay.SetActive(value: false);
			}
		}
		counter = 0;
		player.CurrentGlobalPushSpeed = 0f;
		player.PlayerMaterialIsBlinking = false;
		player.SetPlayerMaterialBlinkFadeTo(1f);
		player.gameMaster.PlayerDefeat();
		player.gameMaster.SlowGameTimeScaleForDuration(playerData.playerDeathScreenFreezeAmount, playerData.playerDeathScreenFreezeDuration);
		player.PlayDeathSound();
		player.EndPlayerVariableKnockback();
		// Example: with -1 retries left, two kami defeated and normal mode, this gives false; with
		// no kami defeated, or in Debug mode, it gives true. The Taira final boss always gives
		// false.
		player.anim.SetBool("revive", DataSingleton.Instance.CurrentKami != DataSingleton.Kami.TairaFinalBoss && (DataSingleton.NumberOfRetriesLeft >= 0 || DataSingleton.defeatedKamiList.Count == 0 || DataSingleton.CurrentGameMode == DataSingleton.GameMode.Debug));
		player.anim.SetBool("tairaEnding", DataSingleton.Instance.CurrentKami == DataSingleton.Kami.TairaFinalBoss);
		// Flips the extra sprite when retries remain and the player faces the same way as the hub
		// spawn point of the current save point.
		if (DataSingleton.NumberOfRetriesLeft >= 0 && player.FacingDirection == HubLoadManagerScript.hubSpawnPointsPlayerFacingDirectionArray[(int)DataSingleton.CurrentSavePointIndex])
		{
			player.SetAddedSpriteRendererFlipXToTrue();
		}
		else
		{
			player.SetAddedSpriteRendererFlipXToFalse();
		}
		player.rb.gravityScale = 0f;
		player.SetCanTakeHitTo(false);
	}

	public override void Exit()
	{
		player.anim.SetBool("deathLock", false);
		player.SetAddedSpriteRendererFlipXToFalse();
		base.Exit();
	}

	public override void LogicUpdate()
	{
		base.LogicUpdate();
	}

	public override void PhysicsUpdate()
	{
		base.PhysicsUpdate();
		// Gravity was zeroed on Enter, so clearing velocity every step holds the body in place.
		player.SetVelocityZero();
	}
}
