/*
 * Runs an NPC with a saved four-stage progression and the parry minigame it hosts. The stage is
 * stored as an int string under npcWeaselsState, and Start restores it. SpawnNpcSphereIfPossible
 * and ActivateNpc move it forward, and EndCurrentDialogue picks dialogue blocks by whether the
 * orange skill is unlocked. ParryMinigame switches cameras and arms a timer. Update then spawns
 * single weasels from a shared pool at one of three positions and counts parries. It calls
 * EndMinigame on a streak win or when the player leaves the arena. EndMinigame records the best
 * streak, saves, and schedules the heal and the weasels' return with Invoke.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

public class WindWeaselsScript : GenericNpcScript
{
    [SerializeField] private EventReference vanishSound;

    /// <summary>
    /// Order matters: code tests states with &gt; 0 and &gt;=, and each state is saved as its int
    /// value, so summon_ball is 0 and later stages are higher.
    /// </summary>
    private enum WindWeaselsState
    {
        summon_ball,
        pre_firstTalk,
        post_firstTalk,
        post_achievement
    }

    [Header("Npc Renders")]
    [SerializeField] private GameObject activeNpcObj;
    [SerializeField] private GameObject inactiveNpcObj;
    [SerializeField] private AnimationCurve spawnFlashCurve;
    [SerializeField] private SpriteRenderer spriteRenderer;

    [Header("Animation Objects")]
    [SerializeField] private GameObject surgeParticles;
    [SerializeField] private GameObject outParticles;
    [SerializeField] private ParticleSystem[] idleParticles;
    [SerializeField] private Animator anim;
    [SerializeField] private Collider2D dialogueTrigger;
    [SerializeField] private float idleRotationSpeed = 50;
    
    [Header("Minigame")]
    [SerializeField] private GameObject singleWeaselObj;
    [SerializeField] public GameObject projectile;
    [SerializeField] private GameObject defaultCamera;
    [SerializeField] private GameObject minigameCamera;
    [SerializeField] private MinigameShadow minigameShadow;
    [SerializeField] private float projectileStartDelay = 2;
    [SerializeField] private float projectileDelayReductionStep = .1f;
    [SerializeField] private float projectileMinDelay = .5f;
    [SerializeField] private float projectileDelayRandomMultiplier = .5f;
    [SerializeField] public float projectileSpeed = 10;
    [SerializeField] public float projectileHitSpeedMultiplier = 1.5f;
    [SerializeField] public int projectileDamage;
    [SerializeField] private float singleWeaselGroundHeight;
    [SerializeField] private float singleWeaselMaxXDistanceFromCenter = 3f;
    [SerializeField] private float singleWeaselOffsetFromTarget = 5f;
    [SerializeField] private float singleWeaselOffsetRandomMultiplier = .2f;
    [SerializeField] private float minigameDelayForFirstAttack = 2;
    [SerializeField] private ParticleSystem[] minigameLimitsParticles;
    [SerializeField] private float minigameLimitsDistance = 2.8f;
    [SerializeField] private float aboveAttackPredictOffset = 1;
    [SerializeField] private float healingWeaselDelayAfterHit = .5f;
    [SerializeField] public float healingWeaselPlayerOffsetY = 1.2f;
    [SerializeField] private float minigameWeaselsReturnDelay = 1;
    [SerializeField] private float minigameWeaselsReturnAddedHealDelay = 1;
    [SerializeField] private float minigameTriggerReturnDelay = 1;
    [SerializeField] private int minigameStreakToWin = 30;
    [SerializeField] private Vector2 achievementSlowDownIntensityAndDuration = new Vector2(.3f, .8f);

    /// <summary>
    /// Shared with WindWeaselsSingle, which adds itself back on return; ActivateObjFromPool removes
    /// the entries it reuses.
    /// </summary>
    public List<GameObject> objectPool;
    private float currentAttackCooldown;
    private float lastAttackTime;
    public bool minigameActive;
    /// <summary>
    /// Starts at 0, which matches no attack position, so the first spawn may pick any of the three.
    /// </summary>
    private int lastAttackPosition;
    /// <summary>
    /// -1 spawns on the ground left of the target, 1 on the ground to its right turned around, and
    /// 2 above it.
    /// </summary>
    private int[] attackPositions = new int[] { -1, 1, 2 };
    private Vector2 pos;
    private Quaternion rotation;
    private List<int> availablePositions = new List<int>();
    private int parriedProjectiles;
    private int spawnedProjectiles;
    private WindWeaselsState currentState;
    private float curveTime;
    private Material material;
    private bool playerHasShield;
    /// <summary>
    /// Set by each spawn and cleared by the first parry seen while it is set, so one spawn counts
    /// at most one parry.
    /// </summary>
    private bool unparriedProjectile;

    /// <summary>
    /// When the dialogue array has ended, block 0 chains at once into block 2 if the orange skill
    /// is unlocked, or block 1 otherwise, so HUD and player distance are not reset. Finishing block
    /// 2 while pre_firstTalk advances the stage, stores it and shows the minigame shadow. Blocks 1
    /// and 2 then fall back to 0; blocks 3 and 4 stay.
    /// </summary>
    public override void EndCurrentDialogue()
    {
        bool resetPlayerDistance = true;
        if (currentDialogueArrayHasEnded)
        {
            if (currentNpcDialogueBlock == 0)
            {
                resetPlayerDistance = false;
                if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.ORANGE)) currentNpcDialogueBlock = 2;
                else currentNpcDialogueBlock = 1;
                ReadyNextDialogue(npcDialogueStringKeyArray[currentNpcDialogueBlock]);
            }
            else
            {
                if (currentState == WindWeaselsState.pre_firstTalk && currentNpcDialogueBlock == 2)
                {
                    currentState = WindWeaselsState.post_firstTalk;
                    GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcWeaselsState"] = ((int)currentState).ToString();
                    minigameShadow.Activate();
                }
                if (currentNpcDialogueBlock == 1 || currentNpcDialogueBlock == 2) currentNpcDialogueBlock = 0;
            }
        }
        if (resetPlayerDistance)
        {
            GameMaster.gameMasterStaticRef.MoveAllHudElementsToPosition(true);
            inDialogue = false;
            NpcDialogueBoxFadeTextScript.SetIsRegressingToTrue();
            if (InputHandler.CurrentInteractive == this) CallAdjustInteractionInputPosition();
        }
        currentDialogueArrayHasEnded = false;
    }

    protected override void Awake()
    {
        base.Awake();
        objectPool = new List<GameObject>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // On the first enable currentState is still its default summon_ball, because Start loads
        // it later; on a later enable, any stage past that restores the idle visuals and the
        // dialogue trigger.
        if (currentState > 0) WeaselsReturn();
        playerHasShield = DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.ORANGE);
        minigameLimitsParticles[0].transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// The dialogue trigger starts disabled. ActivateNpc enables it directly for a restored stage;
    /// after a fresh summon, Update enables it when the spawn flash ends.
    /// </summary>
    protected override void Start()
    {
        minigameShadow.gameObject.SetActive(false);
        dialogueTrigger.enabled = false;
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcWeaselsState"))
        {
            // int.Parse throws if the stored string is not an integer.
            currentState = (WindWeaselsState)int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcWeaselsState"]);
            if (currentState == WindWeaselsState.summon_ball) inactiveNpcObj.SetActive(true);
            else if (currentState > 0) ActivateNpc();
        }
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
        // Spawn flash: curveTime counts down from the curve's last key time to 0, so the curve is
        // sampled backwards into _AddedColorFade. Only ActivateNpc, from summon_ball, sets
        // curveTime above 0 and creates material.
        if (activeNpcObj.activeSelf && curveTime > 0)
        {
            curveTime -= Time.deltaTime;
            material.SetFloat("_AddedColorFade", spawnFlashCurve.Evaluate(curveTime));
            if (curveTime <= 0) dialogueTrigger.enabled = true;
        }
        if (minigameActive)
        {
            // A parry seen while a spawn is unanswered adds to the streak. Reaching
            // minigameStreakToWin wins unless the achievement is already held, when the round
            // keeps going for score. Failing that, moving more than minigameLimitsDistance from
            // the limit particles' parent loses.
            if (unparriedProjectile && GameMaster.playerStaticRef.ShieldState.currentShieldModifier == PlayerShieldState.ShieldModifier.parry)
            {
                unparriedProjectile = false;
                parriedProjectiles++;
                MinigameScoreUI.genericMinigameStreak = parriedProjectiles.ToString();
                if (currentState != WindWeaselsState.post_achievement && parriedProjectiles >= minigameStreakToWin) EndMinigame(true);
            }
            else if (Vector2.Distance(GameMaster.playerStaticRef.transform.position, minigameLimitsParticles[0].transform.parent.transform.position) > minigameLimitsDistance) EndMinigame(false);
            else if ((currentState == WindWeaselsState.post_achievement || parriedProjectiles < minigameStreakToWin) && Time.time >= lastAttackTime + currentAttackCooldown)
            {
                // The first spawn of a round starts the minigame music.
                if (spawnedProjectiles == 0) FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.minigameMusic, true);
                unparriedProjectile = true;
                // Cooldown falls by one step per spawn and is floored before the random factor is
                // applied. With defaults, spawn 10 gives 2 - 0.1 × 10 = 1 s, then 0.5 to 1.5 s;
                // the 0.5 floor can become 0.25.
                currentAttackCooldown = projectileStartDelay - projectileDelayReductionStep * spawnedProjectiles;
                currentAttackCooldown = Mathf.Clamp(currentAttackCooldown, projectileMinDelay, float.MaxValue);
                currentAttackCooldown *= 1 + Random.Range(-projectileDelayRandomMultiplier, projectileDelayRandomMultiplier);
                lastAttackTime = Time.time;
                availablePositions.Clear();
                // Excludes the previous position, so one of the remaining two is picked uniformly.
                for (int i = 0; i < attackPositions.Length; i++) if (attackPositions[i] != lastAttackPosition) availablePositions.Add(attackPositions[i]);
                lastAttackPosition = availablePositions[Random.Range(0, availablePositions.Count)];
                if (lastAttackPosition == -1)
                {
                    // Ground spawns sit singleWeaselOffsetFromTarget (±20% by default) beside the
                    // first enemy target. x is then clamped to singleWeaselMaxXDistanceFromCenter
                    // around the arena centre.
                    pos.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x - (singleWeaselOffsetFromTarget * (1 + Random.Range(-singleWeaselOffsetRandomMultiplier, singleWeaselOffsetRandomMultiplier))), singleWeaselGroundHeight);
                    pos.Set(Mathf.Clamp(pos.x, minigameLimitsParticles[0].transform.parent.position.x - singleWeaselMaxXDistanceFromCenter, minigameLimitsParticles[0].transform.parent.position.x + singleWeaselMaxXDistanceFromCenter), pos.y);
                    rotation = Quaternion.Euler(0, 0, 0);
                }
                else if (lastAttackPosition == 1)
                {
                    pos.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x + (singleWeaselOffsetFromTarget * (1 + Random.Range(-singleWeaselOffsetRandomMultiplier, singleWeaselOffsetRandomMultiplier))), singleWeaselGroundHeight);
                    pos.Set(Mathf.Clamp(pos.x, minigameLimitsParticles[0].transform.parent.position.x - singleWeaselMaxXDistanceFromCenter, minigameLimitsParticles[0].transform.parent.position.x + singleWeaselMaxXDistanceFromCenter), pos.y);
                    rotation = Quaternion.Euler(0, 180, 0);
                }
                else
                {
                    float offset = 0;
                    // While the player holds a parry, aboveAttackPredictOffset × FacingDirection
                    // is subtracted from the target's x.
                    if (GameMaster.playerStaticRef.ShieldState.currentShieldModifier == PlayerShieldState.ShieldModifier.parry) offset = aboveAttackPredictOffset * GameMaster.playerStaticRef.FacingDirection;
                    pos.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x - offset, GameMaster.CurrentTargetForEnemiesList[0].position.y + (singleWeaselOffsetFromTarget * (1 + Random.Range(-singleWeaselOffsetRandomMultiplier, singleWeaselOffsetRandomMultiplier))));
                    pos.Set(Mathf.Clamp(pos.x, minigameLimitsParticles[0].transform.parent.position.x - singleWeaselMaxXDistanceFromCenter, minigameLimitsParticles[0].transform.parent.position.x + singleWeaselMaxXDistanceFromCenter), pos.y);
                    rotation = Quaternion.Euler(0, 0, -90);
                }
                // Static flag read by WindWeaselsSingle.OnEnable, so it must be set before the
                // pooled object is activated.
                WindWeaselsSingle.healingWeasel = false;
                ActivateObjFromPool(singleWeaselObj, pos, rotation);
                spawnedProjectiles++;
            }
        }
        else
        {
            // Outside a round, the shadow shows only with the shield skill, past the first talk,
            // with no TriggerReturn pending and health above 1; it hides once health falls to 1 or
            // below.
            if (!minigameShadow.gameObject.activeSelf && playerHasShield && currentState >= WindWeaselsState.post_firstTalk && !IsInvoking("TriggerReturn") && GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth > 1) minigameShadow.Activate();
            else if (minigameShadow.gameObject.activeSelf && GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth <= 1) minigameShadow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Spins the sprite about z in every stage after summon_ball; inside FixedUpdate,
    /// Time.deltaTime returns the fixed step.
    /// </summary>
    public void FixedUpdate()
    {
        if (currentState == WindWeaselsState.post_achievement || currentState == WindWeaselsState.post_firstTalk || currentState == WindWeaselsState.pre_firstTalk) spriteRenderer.transform.Rotate(0, 0, idleRotationSpeed * Time.deltaTime);

    }

    /// <summary>
    /// Starts only when no round is running and the player is idle or running.
    /// </summary>
    public void ParryMinigame()
    {
        if (!minigameActive && (GameMaster.playerStaticRef.StateMachine.CurrentState == GameMaster.playerStaticRef.IdleState || GameMaster.playerStaticRef.StateMachine.CurrentState == GameMaster.playerStaticRef.RunState))
        {
            FindObjectOfType<MusicManagerScript>().StopMusic(true);
            minigameShadow.FadeShadow();
            outParticles.SetActive(true);
            surgeParticles.SetActive(false);
            minigameLimitsParticles[0].transform.parent.gameObject.SetActive(true);
            for (int i = 0; i < minigameLimitsParticles.Length; i++) minigameLimitsParticles[i].Play();
            currentAttackCooldown = projectileStartDelay;
            // Backdates lastAttackTime so that Update's lastAttackTime + cooldown lands
            // minigameDelayForFirstAttack from now: now - 2 + 2 + 2 gives a first spawn in 2 s
            // with defaults.
            lastAttackTime = Time.time - currentAttackCooldown + minigameDelayForFirstAttack;
            minigameCamera.SetActive(true);
            defaultCamera.SetActive(false);
            minigameActive = true;
            parriedProjectiles = 0;
            spawnedProjectiles = 0;
            GameMaster.playerStaticRef.InstantlyRegenerateShield();
            for (int i = 0; i < idleParticles.Length; i++) idleParticles[i].Stop();
            anim.SetTrigger("minigame");
            dialogueTrigger.enabled = false;
            AudioSingletonScript.Instance.PlayOneShot(vanishSound, transform.position);
            // The score UI appears only in post-achievement rounds.
            if (currentState == WindWeaselsState.post_achievement)
            {
                MinigameScoreUI.currentMinigameScore = MinigameScoreUI.MinigameScoreType.weasels;
                FindObjectOfType<MinigameScoreUI>(true).gameObject.SetActive(true);
            }
        }
    }

    public void DeactivateSpriteRenderer()
    {
        anim.gameObject.SetActive(false);
    }

    /// <summary>
    /// The minigameActive guard makes this run at most once per round.
    /// </summary>
    public void EndMinigame(bool win)
    {
        if (minigameActive)
        {
            FindObjectOfType<MusicManagerScript>().StopMusic();
            defaultCamera.SetActive(true);
            minigameCamera.SetActive(false);
            minigameActive = false;
            for (int i = 0; i < minigameLimitsParticles.Length; i++) minigameLimitsParticles[i].Stop();
            if (win)
            {
                // Keeps Update from offering the shadow again until OnEnable recomputes the flag.
                playerHasShield = false;
                GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(achievementSlowDownIntensityAndDuration.x, achievementSlowDownIntensityAndDuration.y);
                GameMaster.gameMasterStaticRef.UnlockAchievement("ACHIEVEMENT_WEASELS");
                currentState = WindWeaselsState.post_achievement;
                // A win always stores the streak; the loss path stores it only when no record
                // exists or the streak beats it.
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["minigameRecordParry"] = parriedProjectiles.ToString();
                GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcWeaselsState"] = ((int)currentState).ToString();
                GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
                currentNpcDialogueBlock = 4;
            }
            else
            {
                // While TriggerReturn is pending, Update's IsInvoking check keeps the shadow
                // hidden.
                Invoke("TriggerReturn", minigameTriggerReturnDelay);
                if (currentState != WindWeaselsState.post_achievement) currentNpcDialogueBlock = 3;
                if (!GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("minigameRecordParry") || parriedProjectiles > int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["minigameRecordParry"]))
                {
                    GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["minigameRecordParry"] = parriedProjectiles.ToString();
                    GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
                }
            }
            // A hurt player gets a healing weasel first, and the return is delayed by the extra
            // heal time so it comes after the heal.
            if (GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth < GameMaster.playerStaticRef.PlayerHealth.PlayerMaxHealth)
            {
                Invoke("ActivateHealingWeasel", healingWeaselDelayAfterHit);
                Invoke("WeaselsReturn", minigameWeaselsReturnDelay + minigameWeaselsReturnAddedHealDelay);
            }
            else Invoke("WeaselsReturn", minigameWeaselsReturnDelay);
            // The false argument makes FindObjectOfType skip inactive objects, so Deactivate runs
            // only while the score UI is showing.
            if (FindObjectOfType<MinigameScoreUI>(false) != null) FindObjectOfType<MinigameScoreUI>(false).Deactivate();
        }
    }

    /// <summary>
    /// The flag is set before activation so the pooled weasel starts in heal mode; after that it
    /// follows the player on its own.
    /// </summary>
    private void ActivateHealingWeasel()
    {
        WindWeaselsSingle.healingWeasel = true;
        pos.Set(GameMaster.playerStaticRef.playerCameraFollowTransform.position.x, GameMaster.playerStaticRef.playerCameraFollowTransform.position.y + healingWeaselPlayerOffsetY);
        ActivateObjFromPool(singleWeaselObj, pos, Quaternion.Euler(Vector3.zero));
    }

    public void HealPlayer()
    {
        PlayerHealth.greenHeal = false;
        GameMaster.playerStaticRef.PlayerHealth.ChangePlayerHealth(999, true);
    }

    public void TriggerReturn()
    {
        FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.hubMusic, true);
        minigameShadow.Activate();
        minigameLimitsParticles[0].transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Undoes ParryMinigame's visual changes and enables dialogue again.
    /// </summary>
    public void WeaselsReturn()
    {
        for (int i = 0; i < idleParticles.Length; i++) idleParticles[i].Play();
        outParticles.SetActive(false);
        surgeParticles.SetActive(true);
        anim.gameObject.SetActive(true);
        dialogueTrigger.enabled = true;
    }

    /// <summary>
    /// GameObject.ToString() gives "name (UnityEngine.GameObject)", so stripping that suffix leaves
    /// the plain name, and clones named "name(Clone)" match by Contains. A reused object leaves the
    /// list until its ReturnToPool adds it back. With no match, a new instance is created.
    /// </summary>
    public GameObject ActivateObjFromPool(GameObject reference, Vector2 position, Quaternion rotation)
    {
        GameObject temp = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));
        if (temp != null)
        {
            objectPool.Remove(temp);
            temp.transform.SetPositionAndRotation(position, rotation);
        }
        else temp = Instantiate(reference, position, rotation);
        temp.SetActive(true);
        return temp;
    }

    /// <summary>
    /// Returns the first pooled object whose name contains the given text, or null; a name that is
    /// part of another prefab's name matches both.
    /// </summary>
    public GameObject SearchPool(string name)
    {
        GameObject ret = objectPool.Find(x => x.name.Contains(name));
        if (ret != null) return ret;
        else return null;
    }

    /// <summary>
    /// Turns saved currency into the summon sphere once it reaches npcCurrencyToSummon and no stage
    /// is stored. Removing the currency key and saving makes this happen once per save.
    /// </summary>
    public void SpawnNpcSphereIfPossible()
    {
        if (GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcSummonCurrency") && int.Parse(GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcSummonCurrency"]) >= GameMaster.playerStaticRef.playerData.npcCurrencyToSummon && !GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("npcWeaselsState"))
        {
            inactiveNpcObj.SetActive(true);
            currentState = WindWeaselsState.summon_ball;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcWeaselsState"] = ((int)currentState).ToString();
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.Remove("npcSummonCurrency");
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        }
    }

    /// <summary>
    /// From summon_ball, gives the sprite an instantiated material copy, starts the flash countdown
    /// and advances to pre_firstTalk. For restored stages it only enables dialogue. The starting
    /// block is 4 after the achievement and 0 otherwise.
    /// </summary>
    public void ActivateNpc()
    {
        if (currentState == WindWeaselsState.summon_ball)
        {
            material = Instantiate(spriteRenderer.material);
            spriteRenderer.material = material;
            material.SetColor("_AddedColor", Color.white);
            material.SetFloat("_AddedColorFade", 0);
            curveTime = spawnFlashCurve.keys[spawnFlashCurve.keys.Length - 1].time;
            currentState = WindWeaselsState.pre_firstTalk;
            GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary["npcWeaselsState"] = ((int)currentState).ToString();
            GameMaster.gameMasterStaticRef.SaveCurrentSlotData();
        }
        else dialogueTrigger.enabled = true;
        if (currentState == WindWeaselsState.post_achievement) currentNpcDialogueBlock = 4;
        else currentNpcDialogueBlock = 0;
        activeNpcObj.SetActive(true);
    }
}
