/*
 * Runs a dog NPC that is either shown or hidden, lies down or rises depending on how far the
 * player is, and can be petted. OnEnable may record "npcDogState" in the current game data from
 * the saved history, then shows the dog in Normal mode or whenever that key exists.
 * PerformInteraction starts the petting: it takes away player control and sets a walking
 * direction. Update then walks the player to the petting spot and switches to the pet state.
 * EndPet moves to the bark state, and EndBark goes back to up and turns the trigger back on.
 */
using UnityEngine;
using static DataSingleton;

public class DogScript : MonoBehaviour, IInteractive
{
    [SerializeField] private string kamiDialogueString = "DOG";
    [SerializeField] private Animator anim;
    [SerializeField] private FadeTextScript playerInteractionInputTip;
    [SerializeField] private Collider2D interactionTrigger;
    [SerializeField] private FMODUnity.EventReference soundBark;
    [SerializeField] private FMODUnity.EventReference soundSigh;
    /// <summary>
    /// The petting spot is this offset from the dog's x. With the default, that is 0.62 units to
    /// its left.
    /// </summary>
    [SerializeField] private float playerOffsetFromDogToPet = -0.62f;
    /// <summary>
    /// Rising happens at 2 units or less and lying down at 3.5 or more, so between those distances
    /// the state stays as it is and does not flicker.
    /// </summary>
    [SerializeField] private float playerDistanceToRise = 2f;
    [SerializeField] private float playerDistanceToLay = 3.5f;

    /// <summary>
    /// The default enum value is down, so the dog starts lying.
    /// </summary>
    private DogState currentState;
    /// <summary>
    /// Either -1 or 1, chosen in PerformInteraction.
    /// </summary>
    private int movementDirection;
    private bool adjustingPosition;
    /// <summary>
    /// Makes the kami comment play once per instance.
    /// </summary>
    private bool kamiAlreadyCommented;

    private void OnEnable()
    {
        // If the dog has not been defined as happy
        if (GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary.ContainsKey("npcDogState") == false)
        {
            // If you have met npc before and have done at least 1 boss fight
            if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("metFloatingHead") == true
            && GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("historySlotsList") == true)
            {
                // Takes the part of "historySlotsList" before the first '#' and splits it on '_'.
                // Index 3 below needs at least four parts, or it throws.
                var historySlotGetsList = GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["historySlotsList"].Split('#')[0].Split('_');
                if (historySlotGetsList != null)
                {
                    var gotListOfKami = historySlotGetsList[3].Split('@');

                    // Needs 11 or more '@'-separated entries.
                    if (gotListOfKami.Length > 10)
                    {
                        // This is reached only when the key is absent, so Add never hits a
                        // duplicate.
                        GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary.Add("npcDogState", ((int)DogState.up).ToString());
                    }
                }
            }
        }

        // Pacifist Run should results in the npc dog not spawning
        if (DataSingleton.CurrentGameMode == GameMode.Normal
        || GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary.ContainsKey("npcDogState") == true)
        {
            anim.gameObject.SetActive(true);
            interactionTrigger.enabled = true;
        }
        else
        {
            anim.gameObject.SetActive(false);
            interactionTrigger.enabled = false;
        }
    }

    private void Update()
    {
        // When OnEnable hides the animator object, this check is false and Update does nothing.
        if (gameObject.activeInHierarchy == true
        && anim.isActiveAndEnabled == true)
        {
            if (currentState == DogState.down
            && Vector2.Distance(GameMaster.playerStaticRef.transform.position, transform.position) <= playerDistanceToRise)
            {
                currentState = DogState.up;
                anim.SetInteger("state", (int)currentState);
            }
            else if (currentState == DogState.up
            && Vector2.Distance(GameMaster.playerStaticRef.transform.position, transform.position) >= playerDistanceToLay)
            {
                currentState = DogState.down;
                anim.SetInteger("state", (int)currentState);
                AudioSingletonScript.Instance.PlayOneShot(soundSigh, transform.position);
            }

            if (adjustingPosition == true)
            {
                // Uses a 0.05 tolerance. With the dog at x=10 the target is 9.38. Walking left
                // stops once the player is at 9.43 or less, and walking right stops once the
                // player is at 9.33 or more.
                if ((movementDirection == -1 && GameMaster.playerStaticRef.transform.position.x <= transform.position.x + playerOffsetFromDogToPet + 0.05f)
                || (movementDirection == 1 && GameMaster.playerStaticRef.transform.position.x >= transform.position.x + playerOffsetFromDogToPet - 0.05f))
                {
                    // Clearing Xinput stops the walk that the else branch below keeps driving.
                    GameMaster.playerStaticRef.Xinput = 0;
                    adjustingPosition = false;

                    GameMaster.playerStaticRef.CinematicActive = false;

                    // Ensures the player faces -1 before the pet state starts.
                    if (GameMaster.playerStaticRef.FacingDirection != -1)
                    {
                        GameMaster.playerStaticRef.Flip();
                    }

                    GameMaster.playerStaticRef.HidePlayer(false);
                    currentState = DogState.pet;
                    anim.SetInteger("state", (int)currentState);
                    AudioSingletonScript.Instance.PlayOneShot(soundBark, transform.position);
                }
                else
                {
                    GameMaster.playerStaticRef.Xinput = movementDirection;
                }
            }
        }
    }

    /// <summary>
    /// The int values (down=0, up=1, pet=2, bark=3) feed the animator's "state" and the stored
    /// "npcDogState" string.
    /// </summary>
    public enum DogState { down, up, pet, bark };
    public static bool CheckIfShouldSpawnDogNpc()
    {
        // Range(0, 100) on ints gives 0 to 99.
        int randomChance = UnityEngine.Random.Range(0, 100);

        // Needs exactly 5 defeated kami and the "metFloatingHead" key, plus either a roll or a
        // clock time of 300 or less. The roll's threshold halves with each point of damage: with 0
        // it is 100, so it always passes; with 1 it is 50; with 3 it is 12.5, so only rolls 0 to
        // 12 pass.
        return DataSingleton.defeatedKamiList.Count == 5
            && GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("metFloatingHead")
            && (randomChance < 100f/Mathf.Pow(2, DataSingleton.DamageTakenInCurrentRun)
            || GameMaster.gameMasterStaticRef.ClockTime <= 300);
    }

    public void EndPet()
    {
        // Move player to be next to dog
        GameMaster.playerStaticRef.transform.position = new Vector3(transform.position.x + playerOffsetFromDogToPet, GameMaster.playerStaticRef.transform.position.y);

        GameMaster.playerStaticRef.ShowPlayer();

        // Gives back the control that PerformInteraction turned off.
        GameMaster.GameplayInputsAreActive = true;
        currentState = DogState.bark;
        anim.SetInteger("state", (int)currentState);

        string keyAchievement = "ACHIEVEMENT_DOG";
        // Unlock achievement and save
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey(keyAchievement) == false)
        {
            // The unlock and the save run only while the persistent dictionary lacks the
            // achievement key.
            GameMaster.gameMasterStaticRef.UnlockAchievement(keyAchievement);
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        }
    }

    public void EndBark()
    {
        currentState = DogState.up;
        anim.SetInteger("state", (int)currentState);
        // Turns the trigger back on after PerformInteraction turned it off, so the dog can be
        // petted again.
        interactionTrigger.enabled = true;

        // Start kami dialogue upon approaching the dog
        if (kamiDialogueString != "" && kamiAlreadyCommented == false)
        {
            kamiAlreadyCommented = true;
            FindObjectOfType<KamiDialogueManagerScript>().NpcKamiComment(kamiDialogueString);
        }
    }

    #region InteractionChecker

    /// <summary>
    /// The prompt is claimed only when this object isn't already the current interactive, the
    /// borrowed-time effect is off and the owl boy isn't following.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // If player is in trigger zone
        if (collision.CompareTag("PlayerTag") == true
            && InputHandler.CurrentInteractive != (IInteractive)this
            && GameMaster.playerStaticRef.PetalsBorrowedTimeIsActive == false
            && OwlBoyFollowScript.startedToFollow == false)
        {
            // Allow the player to interact with the object
            InputHandler.CurrentInteractive = this;
            playerInteractionInputTip.ActivateObj();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // If player is in trigger zone
        if (collision.CompareTag("PlayerTag") == true)
        {
            // Allow the player to interact with the object
            if (InputHandler.CurrentInteractive == (IInteractive)this)
            {
                // Clears the slot only if this dog holds it, so another object's claim is kept.
                InputHandler.CurrentInteractive = null;
            }

            playerInteractionInputTip.SetIsRegressingToTrue();
        }
    }

    #endregion

    /// <summary>
    /// Acts only when the dog is up, inputs are active and the player is idle or running. The walk
    /// itself happens in Update.
    /// </summary>
    public void PerformInteraction()
    {
        if (currentState == DogState.up
        && GameMaster.GameplayInputsAreActive == true)
        {
            if (GameMaster.playerStaticRef.StateMachine.CurrentState == GameMaster.playerStaticRef.IdleState
            || GameMaster.playerStaticRef.StateMachine.CurrentState == GameMaster.playerStaticRef.RunState)
            {
                GameMaster.GameplayInputsAreActive = false;

                // With the dog at x=10 (target 9.38) and the player at 12, the direction is -1.
                if (GameMaster.playerStaticRef.transform.position.x > transform.position.x + playerOffsetFromDogToPet)
                {
                    movementDirection = -1;
                }
                else
                {
                    movementDirection = 1;
                }

                adjustingPosition = true;
                GameMaster.playerStaticRef.CinematicActive = true;
                // Turning the trigger off prevents new interaction claims during the petting
                // sequence.
                interactionTrigger.enabled = false;
            }
        }
    }
}
