/*
 * Runs a summonable NPC whose state is saved as an integer string under "npcBackFanState": a
 * summon sphere, a form holding its fan, or a form whose fan has been knocked off. Start restores
 * the state, SpawnNpcSphereIfPossible creates it, and ActivateNpc advances it and sets up
 * colliders and dialogue. TookHit, fed by BackFanHurtbox or by a head stomp, moves it to the
 * fan-less form. While the fan is held, Update turns the NPC toward a nearby player it has
 * noticed.
 */
using UnityEngine;

public class BackFanScript : GenericNpcScript
{
    public enum BackFanState
    {
        summon_ball,
        idle_fan,
        idle_no_fan
    }

    #region VARIABLES

    /// <summary>
    /// World-unit distance within which Update lets the NPC notice, turn toward or be stomped by
    /// the player.
    /// </summary>
    [SerializeField] private float playerMinDistanceToReact = 3f;

    [SerializeField] private float delayForDialogueAfterHurtFront = 1f;

    [SerializeField] private float delayForDialogueAfterHurtBack = 2f;

    [SerializeField] private Vector2 defaultLocation = new Vector2(0, 0);
    [SerializeField] private Vector2 withLadyLocation = new Vector2(0, 0);

    [SerializeField] private GameObject activeNpcObj;
    [SerializeField] private GameObject inactiveNpcObj;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private AnimationCurve spawnFlashCurve;
    [SerializeField] private Animator anim;
    [SerializeField] private BackFanHurtbox backFanHurtbox;
    [SerializeField] private Collider2D npcPlayerCollider;
    [SerializeField] private Collider2D dialogueTrigger;
    [SerializeField] private float dialogueTriggerDefaultOffsetX;
    [SerializeField] private float dialogueTriggerNoFanOffsetX;

    [SerializeField] private FMODUnity.EventReference soundTalkWithFan;
    [SerializeField] private FMODUnity.EventReference soundTalkNoFan;
    [SerializeField] private FMODUnity.EventReference soundTurn;
    [SerializeField] private FMODUnity.EventReference soundHurt;
    [SerializeField] private FMODUnity.EventReference soundFanRemoved;

    [SerializeField] private Vector2 achievementFreezeIntensityAndDuration = new Vector2(0.3f, 0.8f);

    /// <summary>
    /// 1 faces +x and -1 faces -x; it is multiplied into stored x offsets to mirror the UI and the
    /// trigger.
    /// </summary>
    private int facingDirection;
    private BackFanState currentState;
    /// <summary>
    /// Set once the player is in range and in front; until then a player standing behind does not
    /// make the NPC turn.
    /// </summary>
    private bool seenPlayer;

    /// <summary>
    /// Armed only after the player is seen outside the head-stomp state, so one stomp counts as one
    /// hit rather than one hit per frame.
    /// </summary>
    private bool canBeHeadStomped;
    private float interactionInputOffsetX;
    private float dialogueTriggerOffsetX;
    private float curveTime;
    private Material material;

    #endregion VARIABLES

    public override void ReadyNextDialogue(string nextDialogueIndex)
    {
        base.ReadyNextDialogue(nextDialogueIndex);
    }

    /// <summary>
    /// Past the end of the current array, only currentDialogueArrayHasEnded is set; otherwise the
    /// line is shown with a voice sound chosen by whether the fan is held.
    /// </summary>
    public override void UpdateDialogueText()
    {
        playerInteractionInputTip.DeactivateObj();

        if (currentDialogueNumber >= currentDialogueStringArray.Length)
        {
            currentDialogueArrayHasEnded = true;
            return;
        }

        if (currentState == BackFanState.idle_fan)
        {
            AudioSingletonScript.Instance.PlayOneShot(soundTalkWithFan, transform.position);
        }
        else
        {
            AudioSingletonScript.Instance.PlayOneShot(soundTalkNoFan, transform.position);
        }

        currentDialogueBoxString = currentDialogueStringArray[currentDialogueNumber];
        targetDialogueTextToChange.text = currentDialogueBoxString;

        startTime = Time.time;
        targetDialogueTextToChange.maxVisibleCharacters = 0;
    }

    protected override void Awake()
    {
        base.Awake();

        // Keeps the unmirrored x offsets, which EnableDialogueTrigger multiplies by
        // facingDirection. Reading them after a flip would give the wrong value, e.g. 0.5 mirrored
        // to -0.5 would turn back into 0.5.
        interactionInputOffsetX = playerInteractionInputTip.transform.localPosition.x;
        dialogueTriggerOffsetX = dialogueTrigger.offset.x;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        seenPlayer = false;
        if (anim.isActiveAndEnabled)
        {
            anim.SetInteger("state", (int)currentState);
        }
    }

    protected override void Start()
    {
        // Dialogue stays closed until a state enables it: ActivateNpc opens it for saved
        // non-sphere states, and the spawn flash opens it when the flash ends.
        dialogueTrigger.enabled = false;
        transform.position = defaultLocation;

        // With no saved state, currentState keeps its default summon_ball and nothing is shown;
        // saved later states go straight to ActivateNpc, which skips the flash.
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcBackFanState"))
        {
            currentState = (BackFanState)int.Parse(
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcBackFanState"]);
            if (currentState == BackFanState.summon_ball)
            {
                inactiveNpcObj.SetActive(true);
            }
            else if (currentState > BackFanState.summon_ball)
            {
                ActivateNpc();
            }
        }

        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        // curveTime counts down, so the curve is sampled from its last key back to time 0; the
        // dialogue trigger opens when curveTime reaches zero.
        if (activeNpcObj.activeSelf && curveTime > 0)
        {
            curveTime -= Time.deltaTime;
            material.SetFloat("_AddedColorFade", spawnFlashCurve.Evaluate(curveTime));
            if (curveTime <= 0)
            {
                dialogueTrigger.enabled = true;
            }
        }

        // The first entry of GameMaster.CurrentTargetForEnemiesList is taken as the player; when
        // out of range or without the fan, seenPlayer is cleared.
        if (currentState == BackFanState.idle_fan && Vector2.Distance(transform.position,
                GameMaster.CurrentTargetForEnemiesList[0].position) <=
            playerMinDistanceToReact)
        {
            if (!seenPlayer)
            {
                // Noticing needs the player on the side the NPC faces, e.g. facingDirection 1 with
                // the player's x greater than the NPC's x.
                if (GameMaster.CurrentTargetForEnemiesList[0].position.x > transform.position.x &&
                    facingDirection == 1 ||
                    GameMaster.CurrentTargetForEnemiesList[0].position.x < transform.position.x &&
                    facingDirection == -1)
                {
                    seenPlayer = true;
                }
            }

            if (!canBeHeadStomped &&
                GameMaster.playerStaticRef.StateMachine.CurrentState != GameMaster.playerStaticRef.HeadStompState)
            {
                canBeHeadStomped = true;
            }

            // A head stomp in range counts as a front hit; returning here skips this frame's turn
            // check.
            if (canBeHeadStomped &&
                GameMaster.playerStaticRef.StateMachine.CurrentState == GameMaster.playerStaticRef.HeadStompState)
            {
                canBeHeadStomped = false;
                TookHit(false);
                seenPlayer = true;
                return;
            }

            // A noticed player behind the NPC makes it turn: facingDirection changes sign, and the
            // turn animation and sound play.
            if (seenPlayer &&
                (GameMaster.CurrentTargetForEnemiesList[0].position.x < transform.position.x && facingDirection == 1 ||
                 GameMaster.CurrentTargetForEnemiesList[0].position.x > transform.position.x && facingDirection == -1))
            {
                facingDirection *= -1;
                anim.SetTrigger("turnTrigger");
                AudioSingletonScript.Instance.PlayOneShot(soundTurn, transform.position);
            }
        }
        else
        {
            seenPlayer = false;
        }
    }

    /// <summary>
    /// Rotates the sprite 180 degrees about y and reopens dialogue after
    /// delayForDialogueAfterHurtFront, cancelling any pending reopen so only one is scheduled.
    /// </summary>
    public void Flip()
    {
        spriteRenderer.transform.Rotate(0f, 180f, 0f);

        dialogueTrigger.enabled = false;
        CancelInvoke(nameof(EnableDialogueTrigger));
        Invoke(nameof(EnableDialogueTrigger), delayForDialogueAfterHurtFront);
    }

    /// <summary>
    /// Mirrors the input tip, dialogue box and trigger by facingDirection, e.g. a stored 0.5
    /// becomes -0.5 when facing -1. The tip's new spot also becomes
    /// interactionInputDefaultPosition.
    /// </summary>
    public void EnableDialogueTrigger()
    {
        dialogueTrigger.enabled = true;
        if (playerInteractionInputTip != null)
        {
            playerInteractionInputTip.transform.localPosition = new Vector2(
                interactionInputOffsetX * facingDirection, playerInteractionInputTip.transform.localPosition.y);
            interactionInputDefaultPosition = playerInteractionInputTip.transform.localPosition;
        }

        NpcDialogueBoxFadeTextScript.transform.localPosition = new Vector2(
            interactionInputOffsetX * facingDirection, NpcDialogueBoxFadeTextScript.transform.localPosition.y);
        dialogueTrigger.offset = new Vector2(dialogueTriggerOffsetX * facingDirection, dialogueTrigger.offset.y);
    }

    /// <summary>
    /// fanHit true means the blow landed on the fan; false is a front hit, head stomps included.
    /// Either way dialogue closes, "backHurt" picks the hurt animation, and any pending reopen is
    /// replaced.
    /// </summary>
    public void TookHit(bool fanHit)
    {
        dialogueTrigger.enabled = false;
        anim.SetBool("backHurt", fanHit);
        anim.SetTrigger("hurtTrigger");
        CancelInvoke(nameof(EnableDialogueTrigger));
        if (fanHit)
        {
            AudioSingletonScript.Instance.PlayOneShot(soundFanRemoved, transform.position);
            Invoke(nameof(EnableDialogueTrigger), delayForDialogueAfterHurtBack);
            // Losing the fan is permanent: the hurtbox and npcPlayerCollider turn off, the state
            // becomes idle_no_fan with dialogue block 1, and the state is saved to the slot at
            // once.
            backFanHurtbox.CanTakeHit = false;
            npcPlayerCollider.enabled = false;
            backFanHurtbox.gameObject.SetActive(false);
            currentState = BackFanState.idle_no_fan;
            dialogueTrigger.offset = new Vector2(dialogueTriggerNoFanOffsetX, dialogueTrigger.offset.y);
            currentNpcDialogueBlock = 1;
            anim.SetInteger("state", (int)currentState);
            GameMaster.gameMasterStaticRef.UnlockAchievement("ACHIEVEMENT_FAN");
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcBackFanState"] =
                ((int)currentState).ToString();
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();

            GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(achievementFreezeIntensityAndDuration.x,
                achievementFreezeIntensityAndDuration.y);
        }
        else
        {
            AudioSingletonScript.Instance.PlayOneShot(soundHurt, transform.position);
            Invoke(nameof(EnableDialogueTrigger), delayForDialogueAfterHurtFront);

            // kamiAlreadyCommented, shared with OnTriggerExit2D, limits the Kami comment to a
            // single time.
            if (kamiDialogueString != "" && !kamiAlreadyCommented)
            {
                kamiAlreadyCommented = true;
                FindObjectOfType<KamiDialogueManagerScript>().NpcKamiComment(kamiDialogueString);
            }
        }
    }

    /// <summary>
    /// Needs the saved "npcSummonCurrency" value to reach playerData.npcCurrencyToSummon and no
    /// saved NPC state. Removing the currency key and saving makes the spend happen only once.
    /// </summary>
    public void SpawnNpcSphereIfPossible()
    {
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcSummonCurrency") &&
            int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcSummonCurrency"]) >=
            GameMaster.playerStaticRef.playerData.npcCurrencyToSummon &&
            !GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcBackFanState"))
        {
            inactiveNpcObj.SetActive(true);
            currentState = BackFanState.summon_ball;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcBackFanState"] =
                ((int)currentState).ToString();
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove("npcSummonCurrency");
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        }
    }

    /// <summary>
    /// From summon_ball this brings the NPC out with a flash; from Start it applies a saved later
    /// state. Dialogue block, trigger offset, facing and enabled colliders then follow the state.
    /// </summary>
    public void ActivateNpc()
    {
        if (currentState == BackFanState.summon_ball)
        {
            material = Instantiate(spriteRenderer.material);
            spriteRenderer.material = material;
            material.SetColor("_AddedColor", Color.white);
            material.SetFloat("_AddedColorFade", 0);
            curveTime = spawnFlashCurve.keys[spawnFlashCurve.keys.Length - 1].time;
            currentState = BackFanState.idle_fan;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcBackFanState"] =
                ((int)currentState).ToString();
        }
        else
        {
            dialogueTrigger.enabled = true;
        }

        if (currentState == BackFanState.idle_fan)
        {
            currentNpcDialogueBlock = 0;
            dialogueTrigger.offset = new Vector2(dialogueTriggerDefaultOffsetX, dialogueTrigger.offset.y);
            seenPlayer = true;
            if (GameMaster.playerStaticRef.transform.position.x > transform.position.x)
            {
                facingDirection = 1;
                spriteRenderer.transform.rotation = Quaternion.Euler(Vector3.zero);
            }
            else
            {
                facingDirection = -1;
                spriteRenderer.transform.rotation = Quaternion.Euler(0, 180, 0);
            }
        }
        else if (currentState == BackFanState.idle_no_fan)
        {
            dialogueTrigger.offset = new Vector2(dialogueTriggerNoFanOffsetX, dialogueTrigger.offset.y);
            // A saved "npcLadyState" of 3 moves the NPC to withLadyLocation with dialogue block 2;
            // otherwise it uses block 1 and its position stays unchanged.
            if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcLadyState") &&
                int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcLadyState"]) == 3)
            {
                transform.position = withLadyLocation;
                currentNpcDialogueBlock = 2;
            }
            else
            {
                currentNpcDialogueBlock = 1;
            }
        }

        activeNpcObj.SetActive(true);
        anim.SetInteger("state", (int)currentState);
        // Only the fan-holding form has npcPlayerCollider and the hurtbox enabled.
        if (currentState == BackFanState.idle_fan)
        {
            npcPlayerCollider.enabled = true;
            backFanHurtbox.gameObject.SetActive(true);
            backFanHurtbox.CanTakeHit = true;
        }
        else
        {
            npcPlayerCollider.enabled = false;
            backFanHurtbox.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// When the player exits, this releases input focus if the NPC holds it, cancels any pending
    /// AdjustInteractionInputPosition, sends the tip back and, for the fan-holding form, gives the
    /// one-time Kami comment.
    /// </summary>
    public override void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("PlayerTag"))
        {
            if (InputHandler.CurrentInteractive == this)
            {
                InputHandler.CurrentInteractive = null;
            }

            CancelInvoke(nameof(AdjustInteractionInputPosition));
            if (playerInteractionInputTip != null && playerInteractionInputTip.gameObject.activeSelf)
            {
                playerInteractionInputTip.SetIsRegressingToTrue();
            }

            if (currentState == BackFanState.idle_fan && kamiDialogueString != "" && !kamiAlreadyCommented)
            {
                kamiAlreadyCommented = true;
                FindObjectOfType<KamiDialogueManagerScript>().NpcKamiComment(kamiDialogueString);
            }
        }
    }
}
