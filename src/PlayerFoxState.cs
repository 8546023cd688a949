/*
 * Drives the fox walk between fights. Enter derives a leftmost bound, a difficulty group and one
 * spawn per defeated kami from the defeated-kami list. As the player moves right past each point
 * of interest, LogicUpdate spawns one kami there and opens its localized dialogue boxes. Holding
 * the dodge input switches the walk to a run, and running right for long enough starts the exit.
 * Exit unlocks the skill of the most recently defeated kami and destroys every spawned kami.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class PlayerFoxState : PlayerState
{
	/// <summary>
	/// X position the player must reach to trigger the next spawn. It steps down through the
	/// points-of-interest array as spawns happen.
	/// </summary>
	private float nextPointOfInterestPositionX;

	/// <summary>
	/// Starts at the defeated count and drops by one per spawn. It also picks the array indices:
	/// with 3 defeated, spawns happen at parents 2, 1 and 0.
	/// </summary>
	private int numberOfInbetweenKamiToSpawn;

	private GameObject reference;

	/// <summary>
	/// Kami not yet spawned in this walk; each spawn removes its pick so no kami appears twice.
	/// </summary>
	private List<DataSingleton.Kami> availableKamiList = new List<DataSingleton.Kami>();

	private int currentKamiDifficultyGroup;

	public bool canMove;

	/// <summary>
	/// Leftmost X allowed, set to the first point of interest minus the start distance; at or left
	/// of it, leftward input is ignored.
	/// </summary>
	private float minimumXPosition;

	private bool canMoveLeft;

	private int foxStateInputX;

	private DataSingleton.Kami speakingKami;

	private FMOD.Studio.EventInstance soundInstance;

	private bool canStartToRun;

	private float runStartTime;

	private InbetweenKamiParentScript[] inbetweenKamiParentScripts;

	private List<GameObject> referenceList = new List<GameObject>();

	/// <summary>
	/// True while the dodge input is held and running is allowed; it selects the run animation and
	/// the fast-run speed.
	/// </summary>
	public bool InbetweenRunInput { get; private set; }

	public PlayerFoxState(Player player, PlayerStateMachine stateMachine, PlayerData playerData, string animBoolName)
		: base(player, stateMachine, playerData, animBoolName)
	{
	}

	/// <summary>
	/// Disables running until the next Enter, since only Enter sets canStartToRun again.
	/// </summary>
	public void InbetweenEndStopRunning()
	{
		canStartToRun = false;
		InbetweenRunInput = false;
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
		player.Flip();
		player.SetAddedSpriteRendererFlipXToTrue();
	}

	public override void DoChecks()
	{
		base.DoChecks();
	}

	public override void Enter()
	{
		base.Enter();
		foxStateInputX = 0;
		InbetweenRunInput = false;
		canStartToRun = true;
		inbetweenKamiParentScripts = Object.FindObjectOfType<HubLoadManagerScript>().inbetweenKamiParentScripts;
		// Indexes the points-of-interest array by the defeated count, so the array needs at least
		// count + 1 entries.
		minimumXPosition = playerData.inbetweenPointsOfInterestPositions[DataSingleton.defeatedKamiList.Count] - playerData.inbetweenStartDistanceFromPointOfInterest;
		canMove = false;
		canMoveLeft = false;
		referenceList.Clear();
		if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo)
		{
			// Uses the last defeated index clamped to 0, so a count of 0 reads entry 0. Demo mode
			// first maps that index through the demo fight sequence.
			currentKamiDifficultyGroup = DataSingleton.kamiDifficultyGroupArray[playerData.demoFightLevelSequenceArray[Mathf.Clamp(DataSingleton.defeatedKamiList.Count - 1, 0, int.MaxValue)]];
		}
		else
		{
			currentKamiDifficultyGroup = DataSingleton.kamiDifficultyGroupArray[Mathf.Clamp(DataSingleton.defeatedKamiList.Count - 1, 0, int.MaxValue)];
		}
		player.playerGroundCollider.enabled = false;
		player.SetPlayerDetectBossCollisionTo(false);
		player.rb.gravityScale = 0f;
		InbetweenKamiScript.firstInbetweenKamiAlreadySpawned = false;
		player.SetVelocityZero();
		if (DataSingleton.defeatedKamiList.Count > 0)
		{
			availableKamiList.Clear();
			for (int i = 0; i < DataSingleton.defeatedKamiList.Count; i++)
			{
				availableKamiList.Add(DataSingleton.defeatedKamiList[i]);
			}
		}
		numberOfInbetweenKamiToSpawn = DataSingleton.defeatedKamiList.Count;
		GameMaster.GameplayInputsAreActive = true;
		// The first trigger point is the same entry used for minimumXPosition, so crossing it
		// spawns the first kami.
		nextPointOfInterestPositionX = playerData.inbetweenPointsOfInterestPositions[numberOfInbetweenKamiToSpawn];
	}

	public override void Exit()
	{
		// Reads the last entry of the defeated list, so Exit needs at least one defeated kami.
		GameMaster.gameMasterStaticRef.SetTargetSkillUnlockedTo(DataSingleton.defeatedKamiList[DataSingleton.defeatedKamiList.Count - 1], true);
		StopFoxStepsSoundInstance();
		player.SetAddedSpriteRendererFlipXToFalse();
		player.playerGroundCollider.enabled = true;
		player.SetPlayerDetectBossCollisionTo(true);
		player.GravityReset();
		// Spawned kami are parented under scene objects, so they are destroyed here to keep them
		// from outliving the walk.
		for (int i = 0; i < referenceList.Count; i++)
		{
			Object.Destroy(referenceList[i]);
		}
		base.Exit();
	}

	public override void LogicUpdate()
	{
		base.LogicUpdate();
		// Starts exiting only while running right, once the run has lasted the configured time and
		// no exit is already underway. In Demo mode, the walk before the final victory fight never
		// auto-exits.
		if (InbetweenRunInput && player.FacingDirection == 1 && Time.time >= runStartTime + playerData.foxStateRunTimeToStartExiting && !player.InbetweenScript.IsExitingInbetween && (DataSingleton.CurrentGameMode != DataSingleton.GameMode.Demo || DataSingleton.defeatedKamiList.Count != DataSingleton.TotalNumberOfBossesForVictory - 1))
		{
			player.InbetweenScript.StartExitingInbetween();
		}
		canMoveLeft = player.transform.position.x > minimumXPosition;
		// Spawns only when the player has reached the trigger point and spawns remain; at most one
		// spawn happens per frame.
		if (!(player.transform.position.x >= nextPointOfInterestPositionX && numberOfInbetweenKamiToSpawn > 0))
		{
			return;
		}
		// Moves the trigger to the next lower entry. The spawn uses the matching parent, so points
		// of interest and parents share indices.
		nextPointOfInterestPositionX = playerData.inbetweenPointsOfInterestPositions[numberOfInbetweenKamiToSpawn - 1];
		Vector2 inbetweenPointOfInterestPosition = inbetweenKamiParentScripts[numberOfInbetweenKamiToSpawn - 1].transform.position;
		string text = "string not found";
		// The first spawn of a walk is always the most recently defeated kami, using its main
		// dialogue.
		if (!InbetweenKamiScript.firstInbetweenKamiAlreadySpawned)
		{
			reference = Object.Instantiate(player.InbetweenScript.inbetweenKamiObjs[(int)availableKamiList[availableKamiList.Count - 1]], inbetweenPointOfInterestPosition, Quaternion.Euler(0f, 0f, 0f), inbetweenKamiParentScripts[numberOfInbetweenKamiToSpawn - 1].transform);
			referenceList.Add(reference);
			int i;
			for (i = 0; i < DataSingleton.kamiAvailableDialogueList.Count; i++)
			{
				// For the main key, the last matching entry wins. Each matching reply key
				// immediately opens the secondary box, with the speaker parsed from the text
				// before the first underscore.
				if (DataSingleton.kamiAvailableDialogueList[i].Contains(availableKamiList[availableKamiList.Count - 1].ToString() + "_MAIN_" + currentKamiDifficultyGroup))
				{
					text = DataSingleton.kamiAvailableDialogueList[i];
				}
				else if (DataSingleton.kamiAvailableDialogueList[i].Contains(availableKamiList[availableKamiList.Count - 1].ToString() + "_REPLY_MAIN_" + currentKamiDifficultyGroup))
				{
					Enum.TryParse<DataSingleton.Kami>(DataSingleton.kamiAvailableDialogueList[i].Split(char.Parse("_"))[0], out speakingKami);
					inbetweenKamiParentScripts[numberOfInbetweenKamiToSpawn - 1].ActivateSecondaryTextBox(TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(DataSingleton.kamiAvailableDialogueList[i]), speakingKami);
				}
			}
			// If no key matched, the default text is split, so the parse fails and speakingKami is
			// set to the enum default.
			Enum.TryParse<DataSingleton.Kami>(text.Split(char.Parse("_"))[0], out speakingKami);
			inbetweenKamiParentScripts[numberOfInbetweenKamiToSpawn - 1].ActivateMainTextBox(TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(text), speakingKami);
			availableKamiList.RemoveAt(availableKamiList.Count - 1);
			InbetweenKamiScript.firstInbetweenKamiAlreadySpawned = true;
		}
		else
		{
			// Later spawns pick a random remaining kami. Its secondary dialogue is keyed to the
			// most recently defeated kami and the difficulty group.
			int index = UnityEngine.Random.Range(0, availableKamiList.Count);
			reference = Object.Instantiate(player.InbetweenScript.inbetweenKamiObjs[(int)availableKamiList[index]], inbetweenPointOfInterestPosition, Quaternion.Euler(0f, 0f, 0f), inbetweenKamiParentScripts[numberOfInbetweenKamiToSpawn - 1].transform);
			referenceList.Add(reference);
			for (int i = 0; i < DataSingleton.kamiAvailableDialogueList.Count; i++)
			{
				if (DataSingleton.kamiAvailableDialogueList[i].Contains(availableKamiList[index].ToString() + "_SECONDARY_" + DataSingleton.defeatedKamiList[DataSingleton.defeatedKamiList.Count - 1].ToString() + "_" + currentKamiDifficultyGroup))
				{
					text = DataSingleton.kamiAvailableDialogueList[i];
				}
				else if (DataSingleton.kamiAvailableDialogueList[i].Contains(availableKamiList[index].ToString() + "_REPLY_SECONDARY_" + DataSingleton.defeatedKamiList[DataSingleton.defeatedKamiList.Count - 1].ToString() + "_" + currentKamiDifficultyGroup))
				{
					Enum.TryParse<DataSingleton.Kami>(DataSingleton.kamiAvailableDialogueList[i].Split(char.Parse("_"))[0], out speakingKami);
					inbetweenKamiParentScripts[numberOfInbetweenKamiToSpawn - 1].ActivateSecondaryTextBox(TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(DataSingleton.kamiAvailableDialogueList[i]), speakingKami);
				}
			}
			Enum.TryParse<DataSingleton.Kami>(text.Split(char.Parse("_"))[0], out speakingKami);
			inbetweenKamiParentScripts[numberOfInbetweenKamiToSpawn - 1].ActivateMainTextBox(TextLocalizationScript.ReturnTargetKeyForCurrentLanguage(text), speakingKami);
			availableKamiList.RemoveAt(index);
		}
		numberOfInbetweenKamiToSpawn--;
	}

	public override void PhysicsUpdate()
	{
		base.PhysicsUpdate();
		player.SetVelocityY(0f);
		if (canStartToRun)
		{
			// The held dodge input means running. runStartTime is set only on the frame running
			// begins, and with no horizontal input the run continues in the facing direction.
			if (!player.InputHandler.DodgeInputReset)
			{
				if (!InbetweenRunInput)
				{
					runStartTime = Time.time;
				}
				InbetweenRunInput = true;
				if (player.Xinput == 0)
				{
					foxStateInputX = player.FacingDirection;
				}
				else
				{
					foxStateInputX = player.Xinput;
				}
			}
			else
			{
				// Releasing the dodge input returns to walking on raw input and cancels a pending
				// exit, unless a cinematic is active.
				foxStateInputX = player.Xinput;
				InbetweenRunInput = false;
				if (!player.CinematicActive && player.InbetweenScript.IsExitingInbetween)
				{
					player.InbetweenScript.CancelExitingInbetween();
				}
			}
		}
		// Animator modifier 0 means idle. It is used for no input, for leftward input at the
		// bound, or when neither gameplay inputs nor a cinematic are active.
		if ((foxStateInputX == -1 && !canMoveLeft) || foxStateInputX == 0 || !(GameMaster.GameplayInputsAreActive || player.CinematicActive))
		{
			player.anim.SetInteger("foxModifier", 0);
			player.SetVelocityX(0f);
		}
		else
		{
			// Modifier 2 plays the turn. The run timer restarts so that turning delays the
			// auto-exit.
			if (player.CheckIfInputWrongSide(foxStateInputX))
			{
				player.anim.SetInteger("foxModifier", 2);
				player.SetVelocityX(0f);
				if (InbetweenRunInput)
				{
					runStartTime = Time.time;
				}
			}
			else
			{
				if (InbetweenRunInput)
				{
					player.anim.SetInteger("foxModifier", 3);
				}
				else
				{
					player.anim.SetInteger("foxModifier", 1);
				}
				// Movement waits for canMove, which is public and set from outside. Modifier 1
				// walks at the walk multiplier; modifier 3 uses the fast-run multiplier.
				if (canMove)
				{
					if (player.anim.GetInteger("foxModifier") == 1)
					{
						player.BasicMovementPsychicsUpdate(foxStateInputX, playerData.foxStateMovementSpeedMultiplier);
					}
					else
					{
						player.BasicMovementPsychicsUpdate(foxStateInputX, playerData.foxStateFastRunSpeedMultiplier);
					}
				}
				else
				{
					player.SetVelocityX(0f);
				}
			}
		}
	}

	public void StartFoxStepsSoundInstance()
	{
		if (GameMaster.GameplayInputsAreActive)
		{
			// The instance is created once and reused on later starts; nothing starts while
			// gameplay inputs are inactive.
			if (!soundInstance.isValid())
			{
				soundInstance = AudioSingletonScript.Instance.CreateEventInstance(player.fmodEventsData.inbetweenFoxStep);
			}
			FMODUnity.RuntimeManager.AttachInstanceToGameObject(soundInstance, player.gameObject);
			soundInstance.start();
		}
	}

	public void StopFoxStepsSoundInstance()
	{
		if (soundInstance.isValid())
		{
			soundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
		}
	}
}
