/*
 * Runs one boss fight: Awake builds every state object and starts the state machine in the intro
 * state, and Update and FixedUpdate then pass control to the current state's LogicUpdate and
 * PhysicsUpdate. The states call back into this class for movement, cooldown checks, facing,
 * sounds and pooled effects. Most cooldown checks compare Time.time with a stored start time plus
 * a cooldown taken from a per-level array at DataSingleton.BossFightLevel - 1. Damage enters
 * through TakeHit, which either starts a red execution or flashes the boss, then lowers health and
 * a damage tolerance whose depletion shortens the hub idle and some cooldowns. Spawned effect
 * objects are reused through a list pool matched by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using TMPro;

public class BossCyan : MonoBehaviour, IDamageable
{
    #region State Declaration
    /// <summary>
    /// The state machine and its states; Awake constructs each one with this boss, the machine, the
    /// data asset and a string key, and they must exist before Initialize is called.
    /// </summary>
    public BossCyanSM BossCyanSM { get; private set; }
    public BossCyanIntroState BossCyanIntroState { get; private set; }
    public BossCyanDeathState BossCyanDeathState { get; private set; }
    public BossCyanHubState BossCyanHubState { get; private set; }
    public BossCyanAttack0 BossCyanAttack0 { get; private set; }
    public BossCyanAttack1 BossCyanAttack1 { get; private set; }
    public BossCyanAttack2 BossCyanAttack2 { get; private set; }
    public BossCyanAttack3 BossCyanAttack3 { get; private set; }
    public BossCyanAttack4 BossCyanAttack4 { get; private set; }
    public BossCyanAttack5 BossCyanAttack5 { get; private set; }
    public BossCyanAttack6 BossCyanAttack6 { get; private set; }
    public BossCyanAttack7 BossCyanAttack7 { get; private set; }
    public BossCyanAttack8 BossCyanAttack8 { get; private set; }
    public BossCyanAttack9 BossCyanAttack9 { get; private set; }
    public BossCyanAttack10 BossCyanAttack10 { get; private set; }

    #endregion

    [SerializeField] public TMP_Text[] kanjiArray;
    /// <summary>
    /// Element 0's parent is the object that StartStrongWindParticles shows and
    /// DisableStrongWindLoopParent hides, so the array needs at least one entry with a parent;
    /// every element is stopped when the winds end.
    /// </summary>
    [SerializeField] public ParticleSystem[] strongWindsLoopParticles;
    [SerializeField] public GameObject strongWindsStartObj;

    [Header("Scriptable Objects")]
    [SerializeField] public BossCyanData bossCyanData;
    [SerializeField] public FmodEventsData fmodEventsData;

    [Header("Scripts")]
    [SerializeField] public HitEffectsScript hitEffectScript;
    [SerializeField] public BossBarScript bossBar;
    [SerializeField] public BossPlayerColliderScript bossPlayerColliderScript;

    [Header("Game Objects and Transforms")]
    [SerializeField] public Collider2D BossCollider;
    [SerializeField] private Transform groundCheck;
    [SerializeField] public Transform aux;
    [SerializeField] public Transform cyanVirtualPosition;
    [SerializeField] public GameObject cyanPlatform1;
    [SerializeField] public GameObject cyanPlatform2;
    [SerializeField] public CyanBannerAftershockScript cyanBannerAftershockFloor;
    [SerializeField] public CyanBannerAftershockScript cyanBannerAftershockPlatformLeft;
    [SerializeField] public CyanBannerAftershockScript cyanBannerAftershockPlatformRight;
    [SerializeField] public GameObject cyanJumpFeatherParticlesObj;

    //Components
    public SpriteRenderer SpriteRenderer { get; private set; }
    public Rigidbody2D RB {  get; private set; }
    public Player Player { get; private set; }
    public Animator Anim { get; private set; }
    public GameMaster gameMaster;

    //Cooldown starttimes
    public float TrapRegenerationCounter;
    /// <summary>
    /// Each start time feeds a Check method below, which reports the attack as ready once its
    /// cooldown has passed since that time.
    /// </summary>
    public float WindPushCooldownStartTime { get; set; }
    public float CentralShotsCooldownStartTime { get; set; }
    public float TrapCooldownStartTime { get; set; }
    public float BannerCooldownStartTime { get; set; }
    public float MarkCooldownStartTime { get; set; }
    public float SharpFeathersCooldownStartTime { get; set; }
    public float StrongWindsCooldownStartTime { get; set; }
    public float ShotSequenceCooldownStartTime { get; set; }
    public float SeishaSeichuuCooldownStartTime { get; set; }

    //Others
    public cyanMarkScript CurrentMark { get; set; }
    public int MarkedForDeathRemainingAttacks { get; set; }
    public Vector3 CometPosition { get; set; }
    /// <summary>
    /// Fraction of the arena width that one platform covers, set in Start; with limits (-10, 10)
    /// and a length of 5 it is InverseLerp(-10, 10, -5) = 0.25.
    /// </summary>
    public float platformRelative;
    public bool BossOnUpperLevel { get; set; }
    public bool HasTakenHit { get; set; }
    public bool TrapRisingCanDealDamage {  get; set; }
    public bool CanTakeHit { get; set; }
    public Vector2 CurrentVelocity { get; private set; }
    public int FacingDirection { get; private set; }
    /// <summary>
    /// Scratch vector filled by the SetVelocity methods before it is assigned to the rigidbody.
    /// </summary>
    private Vector2 workspace;
    public bool IsMovingAttack { get; set; }
    public int BossCurrentDamage { get; set; }
    public float BossCurrentEffect { get; set; }
    public float SeishaSeichuuCurrentDelay;
    public Tween CurrentTween { get; set; }
    public float StrongWindsStartTime { get; set; }
    /// <summary>
    /// Per-instance copy of the sprite's material made in Start, so the flash colour and fade set
    /// here touch only this boss.
    /// </summary>
    private Material bossMaterial;
    /// <summary>
    /// Created on the first StartStrongWindParticles call and started again on each later call.
    /// </summary>
    private EventInstance strongWindsSoundInstance; 
    public int CurrentStoredTrapCount { get; set; }
    public bool StrongWindsActive { get; set; }


    private void Awake()
    {
        // Global fight settings are written here so they are in place before any Start method
        // runs.
        KamiDialogueManagerScript.kamiTextOnRightSide = true;
        DataSingleton.Instance.CurrentKami = DataSingleton.Kami.CYAN;
        DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Cyan;
        BossCyanSM = new BossCyanSM();
        BossCyanIntroState = new BossCyanIntroState(this, BossCyanSM, bossCyanData, "intro");
        BossCyanDeathState = new BossCyanDeathState(this, BossCyanSM, bossCyanData, "death");
        BossCyanHubState = new BossCyanHubState(this, BossCyanSM, bossCyanData, "hub");
        BossCyanAttack0 = new BossCyanAttack0(this, BossCyanSM, bossCyanData, "attack0");
        BossCyanAttack1 = new BossCyanAttack1(this, BossCyanSM, bossCyanData, "attack1");
        BossCyanAttack2 = new BossCyanAttack2(this, BossCyanSM, bossCyanData, "attack2");
        BossCyanAttack3 = new BossCyanAttack3(this, BossCyanSM, bossCyanData, "attack3");
        BossCyanAttack4 = new BossCyanAttack4(this, BossCyanSM, bossCyanData, "attack4");
        BossCyanAttack5 = new BossCyanAttack5(this, BossCyanSM, bossCyanData, "attack5");
        BossCyanAttack6 = new BossCyanAttack6(this, BossCyanSM, bossCyanData, "attack6");
        BossCyanAttack7 = new BossCyanAttack7(this, BossCyanSM, bossCyanData, "attack7");
        BossCyanAttack8 = new BossCyanAttack8(this, BossCyanSM, bossCyanData, "attack8");
        BossCyanAttack9 = new BossCyanAttack9(this, BossCyanSM, bossCyanData, "attack9");
        BossCyanAttack10 = new BossCyanAttack10(this, BossCyanSM, bossCyanData, "attack10");
        Anim = GetComponent<Animator>();
        RB = GetComponent<Rigidbody2D>();
        Player = FindObjectOfType<Player>();
        BossCyanSM.Initialize(BossCyanIntroState);
        gameMaster = FindObjectOfType<GameMaster>();
        SpriteRenderer = GetComponent<SpriteRenderer>();

        // A positive level already stored in DataSingleton is kept; only an unset level (zero or
        // below) takes the data asset's level. The level is used as a 1-based index into per-level
        // arrays, so it must lie between 1 and their length.
        if (DataSingleton.BossFightLevel <= 0)
        {
            DataSingleton.BossFightLevel = bossCyanData.bossCyanCurrentLevel;
        }

        DataSingleton.BossFightSceneIndex = GameMaster.ReturnLoadedScene();

        BossOnUpperLevel = true;
        FacingDirection = -1;
        GameMaster.IsFightingBoss = true;
        GameMaster.gameCanBePaused = false;

        // Attack and hub counters are reset so the fight opens the same way every time.
        BossCyanAttack9.remaningQuickAttacks = 0;

        BossCyanHubState.shortIdleTime = false;
        BossCyanHubState.firstIdle = true;

        // Moving every start time 99 seconds into the past makes each attack ready at the start of
        // the fight, as long as its cooldown is 99 seconds or less.
        WindPushCooldownStartTime = Time.time - 99f;
        CentralShotsCooldownStartTime = Time.time - 99f;
        TrapCooldownStartTime = Time.time - 99f;
        BannerCooldownStartTime = Time.time - 99f;
        MarkCooldownStartTime = Time.time - 99f;
        SharpFeathersCooldownStartTime = Time.time - 99f;
        StrongWindsCooldownStartTime = Time.time - 99f;
        ShotSequenceCooldownStartTime = Time.time - 99f;
        SeishaSeichuuCooldownStartTime = Time.time - 99f;
    }

    private void Start()
    {
        cyanSpawnedTrapList.Clear(); // Clear the trap list that might be storing values from previous runs
        // Level 1 reads element 0 of the stored-traps array.
        CurrentStoredTrapCount = bossCyanData.trapStartingStoredPerLevel[DataSingleton.BossFightLevel - 1];
        TrapRegenerationCounter = 0f;

        gameMaster.KamiFirstMeet(DataSingleton.Instance.CurrentKami);
        // The save point index is stored as the string of its enum value, and rageQuit as a random
        // integer from 0 to 9 (Random.Range's int upper bound is exclusive), before the slot is
        // saved.
        gameMaster.GameData.currentGameDataDictionary["savePointIndex"] = ((int) DataSingleton.CurrentSavePointIndex).ToString();
        gameMaster.GameData.currentGameDataDictionary["rageQuit"] = Random.Range(0, 10).ToString();
        gameMaster.SaveCurrentSlotData();


        // The copy replaces the shared material, so SetBossMaterialAddedColorFadeTo needs Start to
        // have run first.
        bossMaterial = Instantiate(SpriteRenderer.material);
        SpriteRenderer.material = bossMaterial;
        bossMaterial.SetColor("_AddedColor", bossCyanData.hitFlashColor);
        SetBossMaterialAddedColorFadeTo(1f);

        // Music is only loaded when a music manager is in the scene; the event is picked by the
        // current kami's enum value.
        if (FindObjectOfType<MusicManagerScript>() != null)
        {
            FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.kami_music_array[(int)DataSingleton.Instance.CurrentKami]);
        }

        // The pool list must exist before any ActivateObjectFromPool call; calling this again
        // discards everything pooled so far.
        CreatePool();

        // For example, a base HP of 1000, an increase of 0.2 per level, level 2 and a hard-mode
        // multiplier of 1.5 give (1000 + 1000 * 0.2 * 2) * 1.5 = 2100. The multiplier is picked by
        // how many kami have already been defeated.
        float selectedMultiplier = 1f;
        if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode)
        {
            selectedMultiplier = Player.playerData.hardModeBossHealthMultipliers[DataSingleton.defeatedKamiList.Count];
        }
        BossBarScript.BossMaxHealth = (bossCyanData.bossBaseHP + (bossCyanData.bossBaseHP * bossCyanData.bossHPIncreaseByLevel * DataSingleton.BossFightLevel)) * selectedMultiplier; 
        // Adding the full maximum and clamping to it fills the bar, provided the stored current HP
        // is not negative.
        ChangeHealth(BossBarScript.BossMaxHealth);
        GameMaster.BossCanDie = true;

        CanTakeHit = true;
        // Damage the boss absorbs before the tolerance triggers; with 2100 HP and a multiplier of
        // 0.1 that is 210.
        TotalDamageTolerance = BossBarScript.BossMaxHealth * bossCyanData.damageToleranceHealthMultiplier;
        CurentDamageTolerance = TotalDamageTolerance;

        platformRelative = Mathf.InverseLerp(bossCyanData.arenaLimitsX.x, bossCyanData.arenaLimitsX.y, bossCyanData.arenaLimitsX.x + bossCyanData.cyanPlatformsLength);
        // FacePlayer reads CurrentTargetForEnemiesList[0], so that list needs an entry by the time
        // Start runs.
        FacePlayer();
        SetBossLayerToEnemy();

        SeishaSeichuuCurrentDelay = bossCyanData.seishaSeichuuBaseDelayBetweenKanji;
    }

    /// <summary>
    /// The flag and the boss collider are always switched together.
    /// </summary>
    public void SetCanTakeHitToTrue()
    {
        CanTakeHit = true;
        BossCollider.enabled = true;
    }

    public void SetCanTakeHitToFalse()
    {
        CanTakeHit = false;
        BossCollider.enabled = false;
    }

    /// <summary>
    /// Fraction of the arena width covered by a jump of cyanJumpDistance * modifier; with limits
    /// (-10, 10), a distance of 4 and a modifier of 1.5 this is InverseLerp(-10, 10, -4) = 0.3, and
    /// InverseLerp clamps the result to 0..1.
    /// </summary>
    public float ReturnDashRelative(float modifier)
    {
        return Mathf.InverseLerp(bossCyanData.arenaLimitsX.x, bossCyanData.arenaLimitsX.y, bossCyanData.arenaLimitsX.x + (bossCyanData.cyanJumpDistance * modifier));
    }

    private void Update()
    {
        // The cached velocity is read by SetVelocityX and SetVelocityY to keep the other axis, so
        // it must be refreshed before the state logic runs.
        CurrentVelocity = RB.velocity;
        BossCyanSM.CurrentState.LogicUpdate();
    }

    private void FixedUpdate()
    {
        BossCyanSM.CurrentState.PhysicsUpdate();
    }

    public bool CheckWindPushCooldown()
    {
        // Ready once the cooldown for the current level has fully passed; the comparison is
        // inclusive.
        return Time.time >= WindPushCooldownStartTime + bossCyanData.bossCyanAtk2CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckCentralShotsCooldown()
    {
        return Time.time >= CentralShotsCooldownStartTime + bossCyanData.bossCyanAtk3CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckTrapCooldownAndStoredCharges()
    {
        // All three must hold: at least one stored charge, fewer spawned traps than the maximum,
        // and the fixed cast cooldown passed.
        return CurrentStoredTrapCount > 0 && cyanSpawnedTrapList.Count < bossCyanData.trapMaxSpawned && Time.time >= TrapCooldownStartTime + bossCyanData.trapCastCooldown;
    }

    public bool CheckBannerCooldown()
    {
        return Time.time >= BannerCooldownStartTime + bossCyanData.bossCyanAtk5CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckMarkCooldown()
    {
        return Time.time >= MarkCooldownStartTime + bossCyanData.bossCyanAtk6CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckSharpFeathersCooldown()
    {
        return Time.time >= SharpFeathersCooldownStartTime + bossCyanData.bossCyanAtk7CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckStrongWindsCooldown()
    {
        return Time.time >= StrongWindsCooldownStartTime + bossCyanData.bossCyanAtk8CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckShotSequenceCooldown()
    {
        return Time.time >= ShotSequenceCooldownStartTime + bossCyanData.bossCyanAtk9CooldownArray[DataSingleton.BossFightLevel - 1];
    }


    public bool CheckSeishaSeichuuCooldown()
    {
        return Time.time >= SeishaSeichuuCooldownStartTime + bossCyanData.seishaSeichuuCooldown;
    }

    public bool CheckIfGrounded()
    {
        // RaycastHit2D converts to true when the ray hits a collider on the ground mask within the
        // check length.
        return (Physics2D.Raycast(groundCheck.position, Vector2.down, bossCyanData.groundCheckRaycastLength, bossCyanData.whatIsGround));
    }

    public float CheckBossRelativeArenaPosition()
    {
        // 0 at the left arena limit and 1 at the right, clamped outside the arena.
        return Mathf.InverseLerp(bossCyanData.arenaLimitsX.x, bossCyanData.arenaLimitsX.y, transform.position.x);
    }


    public float CheckTargetRelativeArenaPosition()
    {
        return Mathf.InverseLerp(bossCyanData.arenaLimitsX.x, bossCyanData.arenaLimitsX.y, GameMaster.CurrentTargetForEnemiesList[0].position.x);
    }

    public bool CheckIfTargetOnUpperLevel()
    {
        float targetHeight;

        // When the target is the player, the Player component's transform height is used in place
        // of the target transform's height.
        if (GameMaster.CurrentTargetForEnemiesList[0].CompareTag("PlayerTag"))
        {
            targetHeight = Player.transform.position.y;
        }
        else
        {
            targetHeight = GameMaster.CurrentTargetForEnemiesList[0].position.y;
        }

        // A height exactly at the threshold counts as the upper level.
        return targetHeight >= bossCyanData.minimumHeightToPlayerBeInUpperLevel;
    }

    public void AddDelayToUtilityAttacks()
    {
        // Each clamp only ever moves a start time later, so the attack becomes ready no sooner
        // than the utility delay from now. With a cooldown of 10, a delay of 3 and a time of 100,
        // a start time of 80 becomes 93 (ready at 103), while 95 stays as it is (ready at 105).
        MarkCooldownStartTime = Mathf.Clamp(MarkCooldownStartTime, Time.time - bossCyanData.bossCyanAtk6CooldownArray[DataSingleton.BossFightLevel - 1] + bossCyanData.utilityAttacksDelayAfterAnother, float.MaxValue);
        StrongWindsCooldownStartTime = Mathf.Clamp(StrongWindsCooldownStartTime, Time.time - bossCyanData.bossCyanAtk8CooldownArray[DataSingleton.BossFightLevel - 1] + bossCyanData.utilityAttacksDelayAfterAnother, float.MaxValue);
        TrapCooldownStartTime = Mathf.Clamp(TrapCooldownStartTime, Time.time - bossCyanData.trapCastCooldown + bossCyanData.utilityAttacksDelayAfterAnother, float.MaxValue);

    }

    #region Get Hit and Red Execution
    /// <summary>
    /// Set on each ordinary hit so the blink restarts from the beginning of its curve.
    /// </summary>
    public float BossBlinkCurveTime { get; set; }
    public bool BossIsBlinking { get; set; }
    /// <summary>
    /// Remaining damage before the tolerance effect in TakeHit triggers; refilled each time it
    /// reaches zero.
    /// </summary>
    public float CurentDamageTolerance { get; set; }
    public float TotalDamageTolerance { get; set; }

    //Colliders: Used in spawning the hit particles, in the right spot
    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        // While CanTakeHit is false, the hit has no effect at all: no damage, no effects and no
        // red-mark check.
        if (CanTakeHit == true)
        {
            //check for redMark
            if (GameMaster.BossCanDie == true && GameMaster.RedMarkOnEnemyIsActive == true && Player.StateMachine.CurrentState == Player.ScytheState)
            {
                // Execution branch: the boss is drawn on the UI layer, pausing and dying are
                // disabled, the mark is cleared, and the damage is set to 0 so this hit does not
                // change health. The later SetBossLayerToEnemy call leaves the layer unchanged,
                // because the execution state is no longer noExecution.
                SpriteRenderer.sortingLayerName = "UI";
                BossRedExecutionMarkScript.currentExecutionState = BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted;

                GameMaster.gameCanBePaused = false;
                GameMaster.BossCanDie = false;
                GameMaster.RedMarkOnEnemyIsActive = false;
                amount = 0;

                BossRedExecutionMarkScript.currentExecutionDamageable = GetComponent<IDamageable>();
                // The X offset is mirrored by FacingDirection; offsets (1.5, 0.5) facing -1 from
                // (3, 2) give (1.5, 2.5).
                Vector2 scytheExecutionPosSpawn = new Vector2(cyanVirtualPosition.position.x + (bossCyanData.redExecutionOffsets.x * FacingDirection), cyanVirtualPosition.position.y + bossCyanData.redExecutionOffsets.y);
                Instantiate(Player.playerData.playerScytheData.scytheExecutionPrefabObj, scytheExecutionPosSpawn, Quaternion.Euler(0, 0, 0), transform);

                SetBossLayerToEnemy();
                KillCurrentTweenIfNotNull();
            } 
            else // Otherwise
            {
                // Ordinary hit: the blink restarts from curve time 0 and the hit effects are
                // spawned between the two colliders.
                BossIsBlinking = true;
                BossBlinkCurveTime = 0f;

                hitEffectScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, BossCollider, attackerCollider, HitEffectsScript.TargetType.BossOrEnemy);
            }

            // Health, the hub's damage counter and the tolerance all drop by the same amount,
            // which is zero after an execution.
            ChangeHealth(-amount);
            BossCyanHubState.damageTookInHub += amount;
            CurentDamageTolerance -= amount;
            if (CurentDamageTolerance <= 0)
            {
                // The tolerance refills to a fraction of its total, the next hub idle is
                // shortened, and wind push and central shots become ready half a cooldown earlier;
                // an 8-second cooldown moves back by 4 seconds.
                CurentDamageTolerance = TotalDamageTolerance * bossCyanData.damageToleranceAfterProcMultiplier;
                BossCyanHubState.shortIdleTime = true;
                WindPushCooldownStartTime -= bossCyanData.bossCyanAtk2CooldownArray[DataSingleton.BossFightLevel - 1] * 0.5f;
                CentralShotsCooldownStartTime -= bossCyanData.bossCyanAtk3CooldownArray[DataSingleton.BossFightLevel - 1] * 0.5f;


            }
            // The player re-checks for a red mark after health has been updated by this hit.
            HasTakenHit = true;
            Player.CheckForRedMarkOnEnemy();
        }      
    }
    public void SetBossMaterialAddedColorFadeTo(float fadeAmount)
    {
        bossMaterial.SetFloat("_AddedColorFade", fadeAmount);
    }



    #endregion

    #region Transform Tools
    public void SetNewPosition(float posX, float posY) // Clamps the new position to the arena's bounds.
    {
        // Only X is clamped to the arena; Y is taken as given and Z is kept. Any moving attack is
        // also marked as finished.
        Vector3 newPosition = new Vector3(Mathf.Clamp(posX, bossCyanData.arenaLimitsX.x, bossCyanData.arenaLimitsX.y), posY, transform.position.z);
        transform.position = newPosition;
        IsMovingAttack = false;

    }

    public void SetVelocityX(float velocity)
    {
        // Y comes from the velocity cached in Update, not from the rigidbody's current value.
        workspace.Set(velocity, CurrentVelocity.y);
        RB.velocity = workspace;
    }

    public void SetVelocityY(float velocity)
    {
        workspace.Set(CurrentVelocity.x, velocity);
        RB.velocity = workspace;
    }

    public void SetVelocityXAndY(float velocityX, float velocityY)
    {
        workspace.Set(velocityX, velocityY);
        RB.velocity = workspace;
    }

    public bool BossPlayerColliderShouldBeTrigger { get; set; }

    public void SetBossPlayerColliderShouldBeTriggerTo(bool boolean)
    {
        // Passing false leaves the collider's isTrigger as it is and only updates the flag and
        // IgnoreCollision.
        if (boolean)
        {
           bossPlayerColliderScript.bossPlayerCollider.isTrigger = true;
        }

        BossPlayerColliderShouldBeTrigger = boolean;
        bossPlayerColliderScript.IgnoreCollision = boolean;
    }

    public void CallSetBossIsMovingToFalse()
    {
        BossCyanHubState.SetIsMovingToFalse();
    }

    public void SetVelocityZero()
    {
        // Clearing the cache too stops a SetVelocityX or SetVelocityY call later this frame from
        // bringing back the old velocity.
        RB.velocity = Vector2.zero;
        CurrentVelocity = Vector2.zero;
    }

    public void ResetGravity()
    {
        RB.gravityScale = bossCyanData.baseGravityScale;
    }

    public void ChangeHealth(float changeValue)
    {
        // Positive values heal and negative values damage, always clamped to 0..max; with 100 HP,
        // a change of -150 gives 0.
        BossBarScript.BossCurrentHP = Mathf.Clamp(BossBarScript.BossCurrentHP + changeValue, 0, BossBarScript.BossMaxHealth);

        // The bar is only redrawn when one is assigned; the static HP value changes either way.
        if (bossBar != null)
        {
            bossBar.UpdateBossHealthBar((float)BossBarScript.BossCurrentHP);
        }
    }
    #endregion

    #region Animation Triggers
    public void AnimationActionTrigger()
    {
        // Animation events that arrive while the current state is exiting are dropped.
        if (!BossCyanSM.CurrentState.ReturnIfExitingState())
        {
            BossCyanSM.CurrentState.AnimationActionTrigger(); //Actions
        }
    }

    public void AnimationFinishTrigger()
    {
        if (!BossCyanSM.CurrentState.ReturnIfExitingState())
        {
            BossCyanSM.CurrentState.AnimationFinishTrigger();
        }
    }

    #endregion

    #region Facing and Attack Tools
    public void FacePlayer()
    {
        // Flips only when the boss faces away from the target; equal X counts as the target being
        // on the left, which means facing -1.
        if (transform.position.x < GameMaster.CurrentTargetForEnemiesList[0].position.x && FacingDirection == -1)
        {
            Flip();
        }
        else if (transform.position.x >= GameMaster.CurrentTargetForEnemiesList[0].position.x && FacingDirection == 1)
        {
            Flip();
        }
    }

    public void KillCurrentTweenIfNotNull()
    {
        if (CurrentTween != null)
        {
            // The reference is cleared after Kill so a second call does nothing.
            CurrentTween.Kill();
            CurrentTween = null;
        }
    }
    #endregion

    #region Death, SFX and VFX
    public void BossDeath()
    {
        // The boss is made unhittable and invisible before the death sequence begins.
        GameMaster.BossCanDie = false;
        Anim.enabled = false;
        SpriteRenderer.enabled = false;
        KillCurrentTweenIfNotNull();
        CanTakeHit = false;

        // Setting the Explosion's Color Properties
        KamiExplosionScript.deathExplosionActionLinesGradient = bossCyanData.deathExplosionActionLinesColor;
        KamiExplosionScript.deathExplosionBallColoredColor = bossCyanData.deathExplosionBallColoredColor;
        KamiExplosionScript.deathExplosionColoredParticlesGradient = bossCyanData.deathExplosionColoredParticlesGradient;
        KamiExplosionScript.deathExplosionFlamesGradient = bossCyanData.deathExplosionFlamesGradient;
        KamiExplosionScript.deathExplosionRetractingBallColor = bossCyanData.deathExplosionRetractingBallColor;
        KamiExplosionScript.deathExplosionRingColoredColor = bossCyanData.deathExplosionRingColoredColor;

        // Setting the Energy Ball's Color Properties
        KamiEnergyBallScript.energyBallFlamesGradient = bossCyanData.energyBallFlamesGradient;
        KamiEnergyBallScript.energyBallOutGlareColor = bossCyanData.energyBallOutGlareColor;
        KamiEnergyBallScript.energyBallPulseColor = bossCyanData.energyBallPulseColor;

        gameMaster.TriggerBossDeath(cyanVirtualPosition.position);
    }

    public void PlayGreetingStartSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyan_Greeting_Start, transform.position);
    }

    public void PlayGreetingFinishSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyan_Greeting_Finish, transform.position);
    }

    public void PlayGreetingVocalizationSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyan_Greeting_Vocalization, transform.position);
    }
    #endregion

    #region General Tools
    public void Flip()
    {
        FacingDirection *= -1;
        // Rotating 180 degrees around Y mirrors the children as well, and eulerAngles.y then
        // reflects the facing, which is what the jump wind and strong winds rotations copy.
        transform.Rotate(0, 180, 0);
    }

    public void PlatformsAreActive(bool boolean)
    {
        cyanPlatform1.gameObject.SetActive(boolean);
        cyanPlatform2.gameObject.SetActive(boolean);

    }

    public void ActivateJumpFeathersObj()
    {
        SetBossLayerToForeground();
        cyanJumpFeatherParticlesObj.SetActive(true);
        // The offset is mirrored by facing, and the wind object copies the boss's Y rotation with
        // a tilt of 10 degrees on Z.
        Vector2 spawnPosition = new Vector2(transform.position.x + (bossCyanData.cyanJumpWindObjOffsets.x * FacingDirection), transform.position.y + bossCyanData.cyanJumpWindObjOffsets.y);
        ActivateObjectFromPool(bossCyanData.cyanJumpWindObj, spawnPosition,Quaternion.Euler(0, transform.eulerAngles.y, 10) );
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(groundCheck.position, new Vector3(groundCheck.position.x, groundCheck.position.y - bossCyanData.groundCheckRaycastLength, groundCheck.position.z));
        // Draws the ground ray and a line of the wall-check length toward +X, whatever the facing.
        Gizmos.DrawLine(transform.position, new Vector3(transform.position.x + bossCyanData.distanceFromWallCheckLength, transform.position.y, transform.position.z));
    }

    public void DestroyThis()
    {
        if (gameObject != null)
            Destroy(gameObject);
    }

    #endregion
    #region CyanPraying

    /// <summary>
    /// Kept sorted from smallest to largest localTargetTrapPositionX by AddAndSortTrapToActiveList,
    /// and its count limits new trap casts.
    /// </summary>
    public List<CyanPrefabDoveScript> cyanSpawnedTrapList = new List<CyanPrefabDoveScript>();


    public void AddAndSortTrapToActiveList(CyanPrefabDoveScript target)
    {
        if (cyanSpawnedTrapList.Count > 0)
        {
            for (int i = 0; i < cyanSpawnedTrapList.Count; i++)
            {
                // Inserts before the first trap with a larger X, so equal values go after existing
                // ones. With X values [1, 4, 7], inserting 5 lands at index 2; inserting 9 reaches
                // the last index and is appended.
                if (target.localTargetTrapPositionX < cyanSpawnedTrapList[i].localTargetTrapPositionX)
                {
                    cyanSpawnedTrapList.Insert(i, target);
                    return;
                }
                if (i == cyanSpawnedTrapList.Count-1)
                {
                    cyanSpawnedTrapList.Add(target);
                    return;
                }
            }
        }
        else
        {
            cyanSpawnedTrapList.Add(target);
        }
    }

    #endregion
    #region Strong Winds
    public void StartStrongWindParticles()
    {
        // The event instance is created once and placed at the camera position only when it is
        // created; later calls just start it again.
        if (strongWindsSoundInstance.isValid() == false)
        {
            strongWindsSoundInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyan_StrongWinds_Winds);
            strongWindsSoundInstance.set3DAttributes(RuntimeUtils.To3DAttributes(Camera.main.transform.position));
        }
        strongWindsSoundInstance.start();
        gameMaster.QueueShakeCamera(bossCyanData.strongWindsScreenShakeIntensityAndDuration.x, bossCyanData.strongWindsScreenShakeIntensityAndDuration.y, 1);

        StrongWindsActive = true;
        StrongWindsStartTime = Time.time;
        // The player is pushed in the direction the boss faces: a speed of 6 while facing -1 gives
        // -6.
        Player.CurrentGlobalPushSpeed = bossCyanData.strongWindsSpeed * FacingDirection;
        // The start effect and the loop particles' parent copy the boss's Y rotation, so they
        // point the same way as the push.
        strongWindsStartObj.transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
        strongWindsStartObj.SetActive(true);
        strongWindsLoopParticles[0].transform.parent.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
        strongWindsLoopParticles[0].transform.parent.gameObject.SetActive(true);
    }



    public void StopStrongWindParticles()
    {
        StrongWindsActive = false;
        strongWindsSoundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

        for (int i = 0; i < strongWindsLoopParticles.Length; i++)
        {
            strongWindsLoopParticles[i].Stop();
        }

        // Particles are stopped first and their parent is hidden two seconds later, giving them
        // time to fade. Invoke looks up the method by name, so renaming
        // DisableStrongWindLoopParent breaks this call.
        Invoke("DisableStrongWindLoopParent", 2f);
    }

    public void DisableStrongWindLoopParent()
    {
        strongWindsLoopParticles[0].transform.parent.gameObject.SetActive(false);
    }
    #endregion

    #region Pool
    /// <summary>
    /// Holds inactive objects waiting for reuse; an object is removed while in use and added back
    /// on return.
    /// </summary>
    public List<GameObject> gameObjectPoolBossCyan;

    public void CreatePool()
    {
        gameObjectPoolBossCyan = new List<GameObject>();
    }

    public GameObject SearchPool(string name)
    {
        // Returns the first pooled object whose name contains the given text, or null when none
        // does; matching is by substring, not exact name.
        GameObject returnedGameObject = gameObjectPoolBossCyan.Find(x => x.name.Contains(name));
        if (returnedGameObject != null)
        {
            return returnedGameObject;
        }
        return null;
    }

    public GameObject ActivateObjectFromPool(GameObject reference, Vector2 position, Quaternion rotation)
    {
        // Object.ToString gives "name (UnityEngine.GameObject)", so stripping the suffix leaves
        // the prefab name, which instances named "name(Clone)" contain.
        GameObject returnedObj = SearchPool(((Object)reference).ToString().Replace(" (UnityEngine.GameObject)", ""));
        if (returnedObj != null)
        {
            // Removing the object first keeps it from being handed out again while it is active.
            gameObjectPoolBossCyan.Remove(returnedObj);
            returnedObj.transform.SetPositionAndRotation(position, rotation);
        }
        else
        {
            returnedObj = Instantiate(reference, position, rotation);
        }
        returnedObj.SetActive(true);
        return returnedObj;
    }

    public GameObject ActivateObjectFromPool(GameObject reference, Vector2 position, Quaternion rotation, Transform parent)
    {
        GameObject returnedObj = SearchPool(((Object)reference).ToString().Replace(" (UnityEngine.GameObject)", ""));
        if (returnedObj != null)
        {
            gameObjectPoolBossCyan.Remove(returnedObj);
            returnedObj.transform.SetPositionAndRotation(position, rotation);
            // The parent is set after the position is placed, and SetParent keeps the world
            // position by default.
            returnedObj.transform.SetParent(parent);
        }
        else
        {
            returnedObj = Instantiate(reference, position, rotation, parent);
        }

        returnedObj.SetActive(true);
        return returnedObj;

    }

    public void ReturnObjectToPool(GameObject obj)
    {
        // The object is hidden and moved to the origin until it is taken from the pool again.
        gameObjectPoolBossCyan.Add(obj);
        obj.SetActive(false);
        obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
    }

    public void ReturnObjectToPool(GameObject obj, float time)
    {
        // A null object is skipped. The coroutine runs on this boss, so it stops if the boss is
        // disabled or destroyed.
        if (obj != null)
        {
            StartCoroutine(DelayAndReturnObjectToPool(obj, time));
        }
    }

    IEnumerator DelayAndReturnObjectToPool(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);

        // Checked again because the object can be destroyed during the wait.
        if (obj != null)
        {
            gameObjectPoolBossCyan.Add(obj);
            obj.SetActive(false);
            obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        }

    }

    #endregion

    #region DepthLayers
    public void SetBossLayerToEnemy()
    {
        // Sorting layers only change while no execution is in progress, so the UI layer set by
        // TakeHit stays in place.
        if (BossRedExecutionMarkScript.currentExecutionState == BossRedExecutionMarkScript.RedExecutionMarkState.noExecution)
        {
            SpriteRenderer.sortingLayerName = "Enemy And Platforms";
        }
    }

    public void SetBossLayerToForeground()
    {
        if (BossRedExecutionMarkScript.currentExecutionState == BossRedExecutionMarkScript.RedExecutionMarkState.noExecution)
        {
            SpriteRenderer.sortingLayerName = "Foreground";
        }
    }
    #endregion
}
