/*
 * Runs an NPC whose progress is stored as an int string under "npcIsogashiState". It first appears
 * as a summonable ball, then runs back and forth, and after enough hits falls and later does
 * jumping jacks with dialogue. Hits add speed stacks that raise run and animation speed and decay
 * one at a time; reaching stacksToFall while running triggers the fall, saves progress and unlocks
 * an achievement. A hit flash and a spawn flash share curveTime to drive the material's
 * _AddedColorFade. A name-matched object pool serves smoke effects.
 */
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using FMOD.Studio;

public class IsogashiScript : GenericNpcScript
{
    [SerializeField] GameObject jumpingJacksSmoke;
    [SerializeField] GameObject activeNpcObj;
    [SerializeField] GameObject inactiveNpcObj;
    [SerializeField] GameObject runSmokeParticles;
    [SerializeField] GameObject fallSmokeParticles;
    [SerializeField] Collider2D dialogueTrigger;
    [SerializeField] SpriteRenderer spriteRenderer;
    [SerializeField] Animator anim;
    [SerializeField] Rigidbody2D rb;
    [SerializeField] Collider2D hitboxAndHurtbox;
    [SerializeField] GameObject objToStopPlayerDash;
    [SerializeField] AfterimageObjScript afterimageObj;
    [SerializeField] AnimationCurve spawnFlashCurve;
    [SerializeField] AnimationCurve hitFlashCurve;
    [SerializeField] Vector2 runMinAndMaxX = new Vector2(0f, 0f);
    [SerializeField] EventReference soundRunning;
    [SerializeField] EventReference soundSpeedUp;
    [SerializeField] EventReference soundFall;
    [SerializeField] EventReference soundJumpingJacksOpen;
    [SerializeField] EventReference soundJumpingJacksClose;
    [SerializeField] float baseSpeed = 6f;
    [SerializeField] float speedIncreasePerStack = 3f;
    [SerializeField] int stacksToFall = 5;
    [SerializeField] float timeForStackFade = 3f;
    [SerializeField] Vector2 fallTimeFreezeIntensityAndDuration = new Vector2(0.3f, 0.5f);
    [SerializeField] Vector2 dialogueTriggerOffsetsFall = new Vector2(-0.65f, 0f);
    [SerializeField] Vector2 dialogueInputOffsetsFall = new Vector2(0f, 0f);
    [SerializeField] Vector2 dialogueBoxOffsetsFall = new Vector2(0f, 0f);
    [SerializeField] Vector2 dialogueTriggerOffsetsJumpingJacks = new Vector2(0f, 0f);
    [SerializeField] Vector2 dialogueInputOffsetsJumpingJacks = new Vector2(0f, 0f);
    [SerializeField] Vector2 dialogueBoxOffsetsJumpingJacks = new Vector2(0f, 0f);

    public int FacingDirection { get; private set; } = -1;
    EventInstance soundInstance;
    public List<GameObject> objectPool = new List<GameObject>();
    IsogashiState currentState;
    public int CurrentStacks { get; private set; }
    public bool AlreadyHit { get; set; }
    float curveTime;
    public float LastStackTime { get; set; }
    Material material;
    bool isBlinking;

    /// <summary>
    /// Values are persisted as ints and sent to the animator's "state" integer, so their order
    /// matters.
    /// </summary>
    enum IsogashiState
    {
        summon_ball,
        running,
        fall,
        jumpingJacks
    }

    protected override void OnEnable()
    {
        // Re-applies the state integer on every re-enable so the animator matches currentState.
        if (anim.isActiveAndEnabled)
        {
            anim.SetInteger("state", (int)currentState);
        }
        base.OnEnable();
    }

    protected override void Start()
    {
        dialogueTrigger.enabled = false;
        // With no saved key, nothing is shown until SpawnNpcSphereIfPossible succeeds. TookHit
        // stores jumpingJacks rather than fall, so a reload after the fall resumes in the
        // jumping-jacks setup.
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcIsogashiState"))
        {
            currentState = (IsogashiState)int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcIsogashiState"]);
            if (currentState == IsogashiState.summon_ball)
            {
                inactiveNpcObj.SetActive(true);
            }
            else if (currentState > IsogashiState.summon_ball)
            {
                ActivateNpc();
            }
        }
        base.Start();
    }

    protected override void Update()
    {
        // The hit blink plays hitFlashCurve forward, then settles the fade at 1 and zeroes
        // curveTime, which also ends any spawn flash still in progress.
        if (isBlinking)
        {
            curveTime += Time.deltaTime;
            if (curveTime >= hitFlashCurve.keys[hitFlashCurve.keys.Length - 1].time)
            {
                isBlinking = false;
                curveTime = 0f;
                material.SetFloat("_AddedColorFade", 1f);
            }
            else
            {
                material.SetFloat("_AddedColorFade", hitFlashCurve.Evaluate(curveTime));
            }
        }
        else if (activeNpcObj.activeSelf && curveTime > 0f)
        {
            // Spawn flash: ActivateNpc sets curveTime to the end of spawnFlashCurve, and the curve
            // is played backward here until curveTime reaches zero.
            curveTime -= Time.deltaTime;
            material.SetFloat("_AddedColorFade", spawnFlashCurve.Evaluate(curveTime));
        }

        // Stacks decay by one for every timeForStackFade seconds since the last stack change.
        // Animator speed is the run speed relative to base: with base 6, 3 per stack and 2 stacks,
        // velocity is 12 and anim.speed is 2.
        if (CurrentStacks > 0 && Time.time >= LastStackTime + timeForStackFade)
        {
            CurrentStacks--;
            anim.speed = (baseSpeed + CurrentStacks * speedIncreasePerStack) / baseSpeed;
            LastStackTime = Time.time;
            if (CurrentStacks <= 0)
            {
                afterimageObj.spawnImagesAutomatically = false;
            }
        }

        if (currentState == IsogashiState.running)
        {
            // && binds tighter than ||, so the NPC turns when it moves right past the max X or
            // left past the min X, both in local space. Turning clears AlreadyHit so the player
            // can be hit on the next pass.
            if (FacingDirection == 1 && transform.localPosition.x >= runMinAndMaxX.y || FacingDirection == -1 && transform.localPosition.x <= runMinAndMaxX.x)
            {
                FacingDirection *= -1;
                transform.Rotate(0f, 180f, 0f);
                AlreadyHit = false;
            }
            // Velocity is set every frame along transform.right, which the 180° Y turns flip.
            rb.velocity = transform.right * (baseSpeed + CurrentStacks * speedIncreasePerStack);
        }
        base.Update();
    }

    public void ActivateFallParticles()
    {
        fallSmokeParticles.SetActive(true);
    }

    public void SpawnAfterimage()
    {
        if (CurrentStacks > 0)
        {
            afterimageObj.SpawnAfterimage();
        }
    }

    public void ResetStacks()
    {
        afterimageObj.spawnImagesAutomatically = false;
        CurrentStacks = 0;
        anim.speed = (baseSpeed + CurrentStacks * speedIncreasePerStack) / baseSpeed;
    }

    public void TookHit()
    {
        int hitDirection = GameMaster.playerStaticRef.FacingDirection;
        // Stacks are capped at stacksToFall, so hits in states other than running stop growing
        // them at the cap.
        CurrentStacks = Mathf.Clamp(CurrentStacks + 1, 0, stacksToFall);
        LastStackTime = Time.time;
        AlreadyHit = true;
        curveTime = 0f;
        isBlinking = true;

        // The fall stops the speed-up sound with a fade-out. It turns the NPC around when it faces
        // the same way as the player, enables dialogue, disables the hitbox and motion, and saves.
        if (currentState == IsogashiState.running && CurrentStacks >= stacksToFall)
        {
            soundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            AudioSingletonScript.Instance.PlayOneShot(soundFall, transform.position);
            afterimageObj.spawnImagesAutomatically = false;

            if (hitDirection == FacingDirection)
            {
                FacingDirection *= -1;
                transform.Rotate(0f, 180f, 0f);
            }

            if (FacingDirection == -1)
            {
                if (playerInteractionInputTip != null)
                {
                    playerInteractionInputTip.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                }
                NpcDialogueBoxFadeTextScript.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            }

            dialogueTrigger.enabled = true;
            objToStopPlayerDash.SetActive(false);
            hitboxAndHurtbox.enabled = false;
            rb.velocity = Vector2.zero;
            currentState = IsogashiState.fall;
            CurrentStacks = 0;
            anim.speed = 1f;
            anim.SetInteger("state", (int)currentState);
            runSmokeParticles.SetActive(false);
            // The persisted state is jumpingJacks while the live state is fall, so a reload skips
            // the fall animation.
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcIsogashiState"] = ((int)IsogashiState.jumpingJacks).ToString();
            GameMaster.gameMasterStaticRef.UnlockAchievement("ACHIEVEMENT_RUNNER");
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
            GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(fallTimeFreezeIntensityAndDuration.x, fallTimeFreezeIntensityAndDuration.y);
            return;
        }

        // The speed-up event instance is created once, attached to this object, and restarted on
        // each later hit.
        if (!soundInstance.isValid())
        {
            soundInstance = AudioSingletonScript.Instance.CreateEventInstance(soundSpeedUp);
            soundInstance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject.transform));
            FMODUnity.RuntimeManager.AttachInstanceToGameObject(soundInstance, gameObject, false);
        }
        soundInstance.start();
        afterimageObj.spawnImagesAutomatically = true;


        // While running, the NPC turns to run the way the player faced when hitting it; for
        // example, a player facing right (1) sends a left-running NPC back to the right.
        if (currentState == IsogashiState.running && hitDirection != FacingDirection)
        {
            FacingDirection *= -1;
            transform.Rotate(0f, 180f, 0f);
        }


        anim.speed = (baseSpeed + CurrentStacks * speedIncreasePerStack) / baseSpeed;
    }

    public void SpawnNpcSphereIfPossible()
    {
        // Summoning needs the caterpillar key, saved currency of at least npcCurrencyToSummon, and
        // no existing Isogashi key, so later calls do nothing once the state key exists. The spent
        // currency key is then removed.
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcCaterpillarState") &&
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcSummonCurrency") &&
            int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcSummonCurrency"]) >= GameMaster.playerStaticRef.playerData.npcCurrencyToSummon &&
            !GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcIsogashiState"))
        {
            currentState = IsogashiState.summon_ball;
            inactiveNpcObj.SetActive(true);
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcIsogashiState"] = ((int)currentState).ToString();
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove("npcSummonCurrency");
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        }
    }

    public void PlayRunStepSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(soundRunning, transform.position);
    }

    public void ActivateNpc()
    {
        // Gives the renderer its own material copy so the _AddedColor changes affect only this
        // NPC.
        material = Instantiate(spriteRenderer.material);
        spriteRenderer.material = material;
        material.SetColor("_AddedColor", Color.white);
        // Coming from the ball, the state advances to running, which is stored but not saved here.
        // The fade starts at 0 with curveTime at the end of spawnFlashCurve for Update to play
        // back. A restored state starts at fade 1, with dialogue enabled only in jumpingJacks.
        if (currentState == IsogashiState.summon_ball)
        {
            currentState = IsogashiState.running;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcIsogashiState"] = ((int)currentState).ToString();
            material.SetFloat("_AddedColorFade", 0f);
            curveTime = spawnFlashCurve.keys[spawnFlashCurve.keys.Length - 1].time;
        }
        else
        {
            material.SetFloat("_AddedColorFade", 1f);
            dialogueTrigger.enabled = currentState == IsogashiState.jumpingJacks;
        }
        afterimageObj.spawnImagesAutomatically = false;
        // Running uses the fall offsets because the NPC falls in place and gets its dialogue then
        // without this method running again. Other states use the jumping-jacks offsets, dialogue
        // block 1 and an unrotated transform.
        if (currentState == IsogashiState.running)
        {
            currentNpcDialogueBlock = 0;
            runSmokeParticles.SetActive(true);
            dialogueTrigger.offset = dialogueTriggerOffsetsFall;
            playerInteractionInputTip.transform.localPosition = dialogueInputOffsetsFall;
            NpcDialogueBoxFadeTextScript.transform.localPosition = dialogueBoxOffsetsFall;
        }
        else
        {
            currentNpcDialogueBlock = 1;
            runSmokeParticles.SetActive(false);
            dialogueTrigger.offset = dialogueTriggerOffsetsJumpingJacks;
            playerInteractionInputTip.transform.localPosition = dialogueInputOffsetsJumpingJacks;
            NpcDialogueBoxFadeTextScript.transform.localPosition = dialogueBoxOffsetsJumpingJacks;
            transform.rotation = Quaternion.Euler(Vector3.zero);
        }
        // Captured after the offsets above, so the default input position matches the current
        // state.
        interactionInputDefaultPosition = playerInteractionInputTip.transform.localPosition;

        objToStopPlayerDash.SetActive(true);
        activeNpcObj.SetActive(true);
        anim.SetInteger("state", (int)currentState);
    }

    public void JumpingJackOpen()
    {
        AudioSingletonScript.Instance.PlayOneShot(soundJumpingJacksOpen, spriteRenderer.transform.position);
    }

    public void JumpingJackClose()
    {
        AudioSingletonScript.Instance.PlayOneShot(soundJumpingJacksClose, spriteRenderer.transform.position);
    }

    public void SpawnJumpingJackSmoke()
    {
        ActivateObjFromPool(jumpingJacksSmoke, transform.position, Quaternion.Euler(Vector3.zero));
    }

    public override void OnTriggerStay2D(Collider2D collision)
    {
        // Becomes the current interactive only when dialogue is on, the NPC is visible and not
        // running, it isn't already current, and neither PetalsBorrowedTimeIsActive nor the owl
        // follow is set.
        if (dialogueTrigger.enabled && activeNpcObj.activeSelf && collision.CompareTag("PlayerTag") && currentState != IsogashiState.running && InputHandler.CurrentInteractive != this && !GameMaster.playerStaticRef.PetalsBorrowedTimeIsActive && !OwlBoyFollowScript.startedToFollow)
        {
            InputHandler.CurrentInteractive = this;
            CallAdjustInteractionInputPosition();
        }
    }

    public override void OnTriggerExit2D(Collider2D collision)
    {
        // The IsTouching check ignores exits from other colliders while the player still overlaps
        // dialogueTrigger. The kami comment is sent once, and only when kamiDialogueString is not
        // empty.
        if (dialogueTrigger.enabled && !collision.IsTouching(dialogueTrigger) && activeNpcObj.activeSelf && collision.CompareTag("PlayerTag"))
        {
            if (InputHandler.CurrentInteractive == this)
            {
                InputHandler.CurrentInteractive = null;
            }
            CancelInvoke("AdjustInteractionInputPosition");
            if (playerInteractionInputTip != null && playerInteractionInputTip.gameObject.activeSelf)
            {
                playerInteractionInputTip.SetIsRegressingToTrue();
            }
            if (kamiDialogueString != "" && !kamiAlreadyCommented)
            {
                kamiAlreadyCommented = true;
                FindObjectOfType<KamiDialogueManagerScript>().NpcKamiComment(kamiDialogueString);
            }
        }
    }

    public GameObject ActivateObjFromPool(GameObject reference, Vector2 position, Quaternion rotation)
    {
        // The pool key is the prefab's ToString with the type suffix removed. A pooled match is
        // taken out and moved; otherwise a new instance is made, and either way the caller gets an
        // active object.
        GameObject referenceInPool = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));
        if (referenceInPool != null)
        {
            objectPool.Remove(referenceInPool);
            referenceInPool.transform.SetPositionAndRotation(position, rotation);
        }
        else
        {
            referenceInPool = Instantiate(reference, position, rotation);
        }
        referenceInPool.SetActive(true);
        return referenceInPool;
    }

    public GameObject SearchPool(string name)
    {
        // Matching uses Contains, so instantiated copies carrying a "(Clone)" suffix still match
        // their prefab's name; returns the first match, or null.
        GameObject targetObj = objectPool.Find(x => x.name.Contains(name));
        if (targetObj != null)
        {
            return targetObj;
        }
        return null;
    }

    public void ReturnToPool(GameObject obj)
    {
        // Only active objects are added, so returning an inactive, already pooled object does not
        // add it twice. Each object is deactivated, unparented and moved to the origin before
        // reuse.
        if (obj != null && obj.activeInHierarchy)
        {
            objectPool.Add(obj);
            obj.SetActive(false);
            obj.transform.parent = null;
            obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
        }
    }
}
