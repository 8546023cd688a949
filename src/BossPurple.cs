using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FMODUnity;
using FMOD.Studio;

/// <summary>
/// Boss controller: it builds every state, drives the state machine from Update and FixedUpdate,
/// and owns health, the decoys' shared bookkeeping, the arena platforms, effects pooling and the
/// arena bounds. PurpleDecoyScript derives from it, so each decoy is a BossPurple with its own
/// machine and health; mainBossPurple is always the real boss, and the pool is kept on it.
/// </summary>
public class BossPurple : MonoBehaviour, IDamageable
{
    public static BossPurple mainBossPurple;
    /// <summary>
    /// Switched on when the intro ends, off while the stake trap and the mega crusher run.
    /// </summary>
    public static bool autoPlatformDropsAreActive;

    public BossPurpleSM BossPurpleSM { get; protected set; }
    public BossPurpleIntroState BossPurpleIntroState { get; protected set; }
    public BossPurpleHubState BossPurpleHubState { get; protected set; }
    public BossPurpleDeathState BossPurpleDeathState { get; protected set; }
    public BossPurpleAttack0 BossPurpleAttack0 { get; protected set; }
    public BossPurpleAttack1 BossPurpleAttack1 { get; protected set; }
    public BossPurpleAttack2 BossPurpleAttack2 { get; protected set; }
    public BossPurpleAttack3 BossPurpleAttack3 { get; protected set; }
    public BossPurpleAttack4 BossPurpleAttack4 { get; protected set; }
    public BossPurpleAttack5 BossPurpleAttack5 { get; protected set; }
    public BossPurpleAttack6 BossPurpleAttack6 { get; protected set; }
    public BossPurpleAttack7 BossPurpleAttack7 { get; protected set; }
    public BossPurpleAttack8 BossPurpleAttack8 { get; protected set; }
    public BossPurpleAttack9 BossPurpleAttack9 { get; protected set; }
    public BossPurpleAttack10 BossPurpleAttack10 { get; protected set; }

    [SerializeField] public BossPurpleData bossPurpleData;
    [SerializeField] public FmodEventsData fmodEventsData;
    [SerializeField] public HitEffectsScript hitEffectsScript;
    [SerializeField] public BossBarScript bossBar;
    [SerializeField] public BossPlayerColliderScript bossPlayerColliderScript;
    [SerializeField] public Collider2D BossCollider;
    [SerializeField] public SpriteRenderer AddedSpriteRenderer;

    [SerializeField] private Transform groundCheck;
    [SerializeField] public Transform aux;
    [SerializeField] public Transform purpleVirtualPosition;
    [SerializeField] public ParticleSystem jumpSmokeObj;

    [Header("Arena")]
    [SerializeField] public PurpleArenaPlatformScript[] purpleArenaPlatformScriptArray;
    [SerializeField] public PurpleArenaMechanismsManager purpleArenaMechanismsManager;
    [SerializeField] public PurpleArenaStakesManager purpleArenaStakesManager;
    [SerializeField] public Collider2D leftWallCollider;
    [SerializeField] public Collider2D rightWallCollider;
    [SerializeField] public Collider2D floorCollider;

    public Rigidbody2D RB { get; protected set; }
    public GameMaster gameMaster { get; set; }
    public Player Player { get; protected set; }
    public Animator Anim { get; protected set; }
    public SpriteRenderer SpriteRenderer { get; protected set; }

    public EventInstance jumpLoopSoundInstance;
    public bool isDecoy;

    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }
    public Tween CurrentTween { get; set; }
    public bool BossIsBlinking { get; set; }
    public float BossBlinkCurveTime { get; set; }
    public Vector2 CurrentVelocity { get; private set; }
    public int FacingDirection { get; protected set; }
    public int BossCurrentDamage { get; set; }
    public HitEffectsScript.HitEffect BossCurrentEffect { get; set; }
    public bool NewAttackWithHitbox { get; set; }
    /// <summary>
    /// Only Attack6 (acrobatics) turns it off, until its first spin.
    /// </summary>
    public bool HitboxCanDealDamage { get; set; } = true;
    public bool BossPlayerColliderShouldBeTrigger { get; set; }

    /// <summary>
    /// Written by the ground check only while BossCanBeGrounded (the hub); states and the arena
    /// platforms set it directly otherwise.
    /// </summary>
    public bool IsGrounded { get; set; }
    public bool BossCanBeGrounded { get; set; }
    public GameObject CloudPlatformReference { get; set; }

    public float BossOrDecoyMaxHealth { get; set; }
    public float BossOrDecoyCurrentHealth { get; set; }
    public int DefaultOrderInLayer { get; set; }
    public bool DecoyFirstIdle { get; set; }
    public float DecoyMaxDuration { get; set; }
    public float SpawnTime { get; set; }
    public int NumberOfActiveDecoys { get; set; }
    public float CurrentMechanismsDefaultRate { get; set; }

    public float Attack0CooldownStartTime { get; set; }
    public float Attack1CooldownStartTime { get; set; }
    public float Attack2CooldownStartTime { get; set; }
    public float Attack4CooldownStartTime { get; set; }
    public float Attack5CooldownStartTime { get; set; }
    public float Attack6CooldownStartTime { get; set; }
    public float Attack7CooldownStartTime { get; set; }
    public float Attack8CooldownStartTime { get; set; }
    public float Attack9CooldownStartTime { get; set; }
    /// <summary>
    /// Shared by the boss and its decoys: set on mainBossPurple whenever any of them starts the
    /// attack.
    /// </summary>
    public float Attack1ShortCooldownStartTime { get; set; }
    public float Attack2ShortCooldownStartTime { get; set; }
    public float Attack3ShortCooldownStartTime { get; set; }

    /// <summary>
    /// Index 0 is the boss; decoys add themselves on enable and leave when returned to the pool.
    /// </summary>
    public List<BossPurple> bossAndDecoysList = new List<BossPurple>();
    /// <summary>
    /// Sorting orders not yet taken by a decoy; each decoy object keeps the one it takes.
    /// </summary>
    public List<int> availableDecoyOrderInLayerList = new List<int>();
    public List<GameObject> gameObjectPoolBossPurple;

    protected Material bossMaterial;

    public virtual void Awake()
    {
        mainBossPurple = this;
        isDecoy = false;
        KamiDialogueManagerScript.kamiTextOnRightSide = true;

        DataSingleton.Instance.CurrentKami = DataSingleton.Kami.PURPLE;
        DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Purple;

        // A level of 0 or less means none is set; every per-level array is read at
        // BossFightLevel - 1.
        if (DataSingleton.BossFightLevel <= 0)
            DataSingleton.BossFightLevel = bossPurpleData.bossPurpleCurrentLevel;
        DataSingleton.BossFightSceneIndex = GameMaster.ReturnLoadedScene();
        GameMaster.IsFightingBoss = true;
        GameMaster.gameCanBePaused = false;

        BossPurpleSM = new BossPurpleSM();
        BossPurpleIntroState = new BossPurpleIntroState(this, BossPurpleSM, bossPurpleData, "intro");
        BossPurpleHubState = new BossPurpleHubState(this, BossPurpleSM, bossPurpleData, "hub");
        BossPurpleDeathState = new BossPurpleDeathState(this, BossPurpleSM, bossPurpleData, "death");
        BossPurpleAttack0 = new BossPurpleAttack0(this, BossPurpleSM, bossPurpleData, "attack0");
        BossPurpleAttack1 = new BossPurpleAttack1(this, BossPurpleSM, bossPurpleData, "attack1");
        BossPurpleAttack2 = new BossPurpleAttack2(this, BossPurpleSM, bossPurpleData, "attack2");
        BossPurpleAttack3 = new BossPurpleAttack3(this, BossPurpleSM, bossPurpleData, "attack3");
        BossPurpleAttack4 = new BossPurpleAttack4(this, BossPurpleSM, bossPurpleData, "attack4");
        BossPurpleAttack5 = new BossPurpleAttack5(this, BossPurpleSM, bossPurpleData, "attack5");
        BossPurpleAttack6 = new BossPurpleAttack6(this, BossPurpleSM, bossPurpleData, "attack6");
        BossPurpleAttack7 = new BossPurpleAttack7(this, BossPurpleSM, bossPurpleData, "attack7");
        BossPurpleAttack8 = new BossPurpleAttack8(this, BossPurpleSM, bossPurpleData, "attack8");
        BossPurpleAttack9 = new BossPurpleAttack9(this, BossPurpleSM, bossPurpleData, "attack9");
        BossPurpleAttack10 = new BossPurpleAttack10(this, BossPurpleSM, bossPurpleData, "attack10");
        Anim = GetComponent<Animator>();
        RB = GetComponent<Rigidbody2D>();
        Player = FindObjectOfType<Player>();
        // As with the other bosses, the intro is entered before gameMaster is found.
        BossPurpleSM.Initialize(BossPurpleIntroState);

        gameMaster = FindObjectOfType<GameMaster>();
        SpriteRenderer = GetComponent<SpriteRenderer>();

        BossCurrentEffect = HitEffectsScript.HitEffect.None;
        IsGrounded = true;
        NumberOfActiveDecoys = 0;
        bossAndDecoysList.Clear();
        bossAndDecoysList.Add(this);

        // Read by PurpleArenaMechanismsManager.Start, so it is set here. From the overclock level
        // the gears run at the overclock rate by default.
        if (DataSingleton.BossFightLevel >= bossPurpleData.overclockMinLvToUse)
            CurrentMechanismsDefaultRate = bossPurpleData.overclockDefaultMechanismsMultiplier;
        else
            CurrentMechanismsDefaultRate = bossPurpleData.arenaDefaultMechanismSpeed;

        // Statics outlive the scene, so a respawned boss starts from a clean slate.
        autoPlatformDropsAreActive = false;
        BossPurpleHubState.shouldUseAcrobatics = false;
        BossPurpleAttack2.lastPosFirstChanged = false;
        PurpleArenaPlatformScript.platformThatBossIs = null;

        // Minus 99 makes each cooldown count as already elapsed. Attack9's first use is delayed
        // from the end of the intro (BossPurpleIntroState).
        Attack0CooldownStartTime = Time.time - 99;
        Attack1CooldownStartTime = Time.time - 99;
        Attack2CooldownStartTime = Time.time - 99;
        Attack4CooldownStartTime = Time.time - 99;
        Attack5CooldownStartTime = Time.time - 99;
        Attack6CooldownStartTime = Time.time - 99;
        Attack7CooldownStartTime = Time.time - 99;
        Attack8CooldownStartTime = Time.time - 99;
        Attack9CooldownStartTime = Time.time - 99;
        Attack1ShortCooldownStartTime = Time.time - 99;
        Attack2ShortCooldownStartTime = Time.time - 99;
        Attack3ShortCooldownStartTime = Time.time - 99;
    }

    public virtual void Start()
    {
        gameMaster.KamiFirstMeet(DataSingleton.Instance.CurrentKami);
        gameMaster.GameData.currentGameDataDictionary["savePointIndex"] = ((int)DataSingleton.CurrentSavePointIndex).ToString();
        gameMaster.GameData.currentGameDataDictionary["rageQuit"] = Random.Range(0, 10).ToString();
        gameMaster.SaveCurrentSlotData();

        // Each body gets its own material copy, so a hit flash only tints the one that was hit.
        bossMaterial = Instantiate(SpriteRenderer.material);
        SpriteRenderer.material = bossMaterial;
        bossMaterial.SetColor("_AddedColor", bossPurpleData.hitFlashColor);
        SetBossMaterialAddedColorFadeTo(1f);

        if (FindObjectOfType<MusicManagerScript>() != null)
            FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.kami_music_array[(int)DataSingleton.Instance.CurrentKami]);

        FacingDirection = 1;
        CreatePool();

        float hardModeBossHealthMultiplierValue = 1f;
        if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode)
            hardModeBossHealthMultiplierValue = Player.playerData.hardModeBossHealthMultipliers[DataSingleton.defeatedKamiList.Count];

        // Example: base 1000, 0.1 increase per level, level 2 and multiplier 1 give 1200.
        BossBarScript.BossMaxHealth = (bossPurpleData.bossBaseHP + bossPurpleData.bossBaseHP * bossPurpleData.bossHPIncreaseByLevel * DataSingleton.BossFightLevel) * hardModeBossHealthMultiplierValue;
        BossOrDecoyMaxHealth = BossBarScript.BossMaxHealth;
        ChangeHealth(BossOrDecoyMaxHealth);
        GameMaster.BossCanDie = true;
        CanTakeHit = true;

        FacePlayer();

        if (!jumpLoopSoundInstance.isValid())
        {
            jumpLoopSoundInstance = AudioSingletonScript.Instance.CreateEventInstance(fmodEventsData.fmodBossData.purpleJump_Loop);
            jumpLoopSoundInstance.set3DAttributes(transform.To3DAttributes());
        }

        // One free sorting order per decoy that can be out at once, drawn above the boss.
        DefaultOrderInLayer = SpriteRenderer.sortingOrder;
        availableDecoyOrderInLayerList.Clear();
        for (int i = 1; i <= bossPurpleData.bossPurpleDecoyMaxNumber; i++)
        {
            availableDecoyOrderInLayerList.Add(DefaultOrderInLayer + i);
        }
    }

    public virtual void Update()
    {
        CurrentVelocity = RB.velocity;
        if (!isDecoy)
        {
            CheckAutomaticPlatformDrop();
        }
        BossPurpleSM.CurrentState.LogicUpdate();
    }

    public virtual void FixedUpdate()
    {
        if (BossCanBeGrounded)
        {
            IsGrounded = CheckIfGrounded();
        }
        BossPurpleSM.CurrentState.PhysicsUpdate();
    }

    #region COOLDOWNS
    // The arrays are indexed by BossFightLevel - 1, so each needs one entry per level.
    public bool CheckAttack0Cooldown()
    {
        return Time.time >= Attack0CooldownStartTime + bossPurpleData.bossPurpleAtk0CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckAttack4Cooldown()
    {
        return Time.time >= Attack4CooldownStartTime + bossPurpleData.bossPurpleAtk4CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckAttack5Cooldown()
    {
        return Time.time >= Attack5CooldownStartTime + bossPurpleData.bossPurpleAtk5CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckAttack6Cooldown()
    {
        return Time.time >= Attack6CooldownStartTime + bossPurpleData.bossPurpleAtk6CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckMegaCrusherCooldown()
    {
        return DataSingleton.BossFightLevel >= bossPurpleData.megaCrusherMinLvToUse && Time.time >= Attack9CooldownStartTime + bossPurpleData.bossPurpleAtk9CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    /// <summary>
    /// The dung throw waits its added cooldown both after this body's last throw ended and after
    /// any body (boss or decoy) last started one.
    /// </summary>
    public bool CheckIfAttack1IsOffAddedCooldown()
    {
        return Time.time >= Attack1CooldownStartTime + bossPurpleData.dungProjectileAddedCooldown && Time.time >= mainBossPurple.Attack1ShortCooldownStartTime + bossPurpleData.dungProjectileAddedCooldown;
    }

    public bool CheckIfAttack2IsOffAddedCooldown()
    {
        return Time.time >= Attack2CooldownStartTime + bossPurpleData.bambooStrikeAddedCooldown && Time.time >= mainBossPurple.Attack2ShortCooldownStartTime + bossPurpleData.bambooStrikeAddedCooldown;
    }

    public bool CheckIfAttack3IsOffAddedCooldown()
    {
        return Time.time >= mainBossPurple.Attack3ShortCooldownStartTime + bossPurpleData.purpleBarrelAddedCooldown;
    }

    /// <summary>
    /// The jet pistol and the elephant gun are decoy attacks whose start times are kept on the
    /// boss, so all decoys share one cooldown.
    /// </summary>
    public bool CheckIfAttack7IsOffAddedCooldown()
    {
        return Time.time >= mainBossPurple.Attack7CooldownStartTime + bossPurpleData.bossPurpleAtk7CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckIfAttack8IsOffAddedCooldown()
    {
        return Time.time >= mainBossPurple.Attack8CooldownStartTime + bossPurpleData.bossPurpleAtk8CooldownArray[DataSingleton.BossFightLevel - 1];
    }
    #endregion

    #region INTERFACES METHODS
    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (CanTakeHit)
        {
            // Only the boss itself can be executed by the red scythe.
            if (!isDecoy && GameMaster.BossCanDie && GameMaster.RedMarkOnEnemyIsActive && Player.StateMachine.CurrentState == Player.ScytheState)
            {
                SpriteRenderer.sortingLayerName = "UI";
                GameMaster.gameCanBePaused = false;
                GameMaster.BossCanDie = false;
                GameMaster.RedMarkOnEnemyIsActive = false;
                amount = 0;
                BossRedExecutionMarkScript.currentExecutionState = BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted;
                BossRedExecutionMarkScript.currentExecutionDamageable = GetComponent<IDamageable>();

                Vector2 executionPosition = new Vector2(purpleVirtualPosition.position.x + bossPurpleData.redExecutionOffsets.x * FacingDirection, purpleVirtualPosition.position.y + bossPurpleData.redExecutionOffsets.y);
                Instantiate(Player.playerData.playerScytheData.scytheExecutionPrefabObj, executionPosition, Quaternion.Euler(0, 0, 0), transform);
                KillCurrentTweenIfNotNull();
            }
            else
            {
                BossIsBlinking = true;
                BossBlinkCurveTime = 0;
                // Decoys are spawned from a prefab, so the scene's hit effects are taken from the
                // boss.
                mainBossPurple.hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, BossCollider, attackerCollider, HitEffectsScript.TargetType.BossOrEnemy);
            }

            ChangeHealth(-amount);
            HasTakenHit = true;

            if (!isDecoy)
                Player.CheckForRedMarkOnEnemy();
        }
    }
    #endregion

    #region SET METHODS
    public void SetVelocityZero()
    {
        RB.velocity = Vector2.zero;
        CurrentVelocity = Vector2.zero;
    }

    public void ResetGravity()
    {
        RB.gravityScale = bossPurpleData.baseGravityScale;
    }

    public void SetBossMaterialAddedColorFadeTo(float fadeAmount)
    {
        bossMaterial.SetFloat("_AddedColorFade", fadeAmount);
    }

    public void SetCanTakeHitToTrue()
    {
        CanTakeHit = true;
    }

    /// <summary>
    /// A body whose main collider is a trigger passes through the platforms, as in every jump.
    /// </summary>
    public void SetBossMainColliderShouldBeTriggerTo(bool boolean)
    {
        BossCollider.isTrigger = boolean;
    }

    public void SetBossPlayerColliderShouldBeTriggerTo(bool boolean)
    {
        // The collider is only switched to a trigger here; IgnoreCollision follows both ways.
        if (boolean)
            bossPlayerColliderScript.bossPlayerCollider.isTrigger = true;
        BossPlayerColliderShouldBeTrigger = boolean;
        bossPlayerColliderScript.IgnoreCollision = boolean;
    }

    public void SetSpriteRendererToForeground()
    {
        if (BossRedExecutionMarkScript.currentExecutionState == BossRedExecutionMarkScript.RedExecutionMarkState.noExecution)
            SpriteRenderer.sortingLayerName = "Foreground";
    }

    public void SetSpriteRendererToEnemyLayer()
    {
        if (BossRedExecutionMarkScript.currentExecutionState == BossRedExecutionMarkScript.RedExecutionMarkState.noExecution)
            SpriteRenderer.sortingLayerName = "Enemy And Platforms";
    }
    #endregion

    #region OTHER METHODS
    /// <summary>
    /// The boss's health is the bar's health; a decoy's lives only here.
    /// </summary>
    public void ChangeHealth(float changeValue)
    {
        BossOrDecoyCurrentHealth = Mathf.Clamp(BossOrDecoyCurrentHealth + changeValue, 0, BossOrDecoyMaxHealth);
        if (!isDecoy)
        {
            BossBarScript.BossCurrentHP = BossOrDecoyCurrentHealth;
            if (bossBar != null)
                bossBar.UpdateBossHealthBar(BossBarScript.BossCurrentHP);
        }
    }

    /// <summary>
    /// Two rays down, either side of the ground check, against the layer that only blocks the
    /// boss.
    /// </summary>
    public bool CheckIfGrounded()
    {
        Vector2 offset = new Vector2(bossPurpleData.groundChecksDistanceFromCenter, 0f);
        return Physics2D.Raycast((Vector2)groundCheck.position + offset, Vector2.down, bossPurpleData.groundCheckRaycastLength, bossPurpleData.layerOnlyBlocksBoss)
            || Physics2D.Raycast((Vector2)groundCheck.position - offset, Vector2.down, bossPurpleData.groundCheckRaycastLength, bossPurpleData.layerOnlyBlocksBoss);
    }

    /// <summary>
    /// When the platform under a casting body has dropped, a cloud holds it in the air until the
    /// state ends (the states call DeactivateCloudPlatformIfPossible and restore gravity).
    /// </summary>
    public void CreateCloudPlatformIfNotGrounded()
    {
        if (CloudPlatformReference == null && !CheckIfGrounded())
        {
            IsGrounded = false;
            RB.gravityScale = 0f;
            SetVelocityZero();
            CloudPlatformReference = mainBossPurple.ActivateObjectFromPool(bossPurpleData.cloudPlatformObj, transform.position, Quaternion.Euler(0, 0, 0));
        }
    }

    public void DeactivateCloudPlatformIfPossible()
    {
        if (CloudPlatformReference != null)
        {
            mainBossPurple.ReturnObjectToPool(CloudPlatformReference);
            CloudPlatformReference = null;
        }
    }

    public Vector2 ReturnVectorInsideArenaMovementBounds(Vector2 vector)
    {
        vector.Set(Mathf.Clamp(vector.x, bossPurpleData.purpleArenaMinWidthForBossMovement, bossPurpleData.purpleArenaMaxWidthForBossMovement),
            Mathf.Clamp(vector.y, bossPurpleData.purpleArenaMinHeightForBossMovement, bossPurpleData.purpleArenaMaxHeightForBossMovement));
        return vector;
    }

    public bool CheckIfVectorIsInsidePurpleArenaBounds(Vector3 vector)
    {
        return vector.x >= bossPurpleData.purpleArenaMinWidthForBossMovement && vector.x <= bossPurpleData.purpleArenaMaxWidthForBossMovement
            && vector.y >= bossPurpleData.purpleArenaMinHeightForBossMovement && vector.y <= bossPurpleData.purpleArenaMaxHeightForBossMovement;
    }

    /// <summary>
    /// Measured from each platform's playerProximityAux to the first enemy target.
    /// </summary>
    public PurpleArenaPlatformScript ReturnPlatformClosestToPlayer()
    {
        PurpleArenaPlatformScript closest = purpleArenaPlatformScriptArray[0];
        for (int i = 1; i < purpleArenaPlatformScriptArray.Length; i++)
        {
            if (Vector2.Distance(purpleArenaPlatformScriptArray[i].playerProximityAux.position, GameMaster.CurrentTargetForEnemiesList[0].position) < Vector2.Distance(closest.playerProximityAux.position, GameMaster.CurrentTargetForEnemiesList[0].position))
            {
                closest = purpleArenaPlatformScriptArray[i];
            }
        }
        return closest;
    }

    /// <summary>
    /// Spring jump out of the stakes (called while in the hub): to a random active platform other
    /// than the player's, with the arena trap's spring timings.
    /// </summary>
    public void JumpToPlatform()
    {
        List<PurpleArenaPlatformScript> platforms = new List<PurpleArenaPlatformScript>();
        PurpleArenaPlatformScript playerPlatform = ReturnPlatformClosestToPlayer();
        for (int i = 0; i < purpleArenaPlatformScriptArray.Length; i++)
        {
            if (purpleArenaPlatformScriptArray[i].PlatformIsActive && purpleArenaPlatformScriptArray[i] != playerPlatform)
                platforms.Add(purpleArenaPlatformScriptArray[i]);
        }
        if (platforms.Count == 0)
            platforms.Add(playerPlatform);

        Vector2 targetPosition = platforms[Random.Range(0, platforms.Count)].transform.position;
        targetPosition = ReturnVectorInsideArenaMovementBounds(targetPosition + bossPurpleData.arenaTrapSpringPositionOffsets);
        if ((FacingDirection == -1 && targetPosition.x > purpleVirtualPosition.position.x) || (FacingDirection == 1 && targetPosition.x < purpleVirtualPosition.position.x))
            Flip();

        KillCurrentTweenIfNotNull();
        RB.gravityScale = 0f;
        SetVelocityZero();
        SetBossPlayerColliderShouldBeTriggerTo(true);
        SetBossMainColliderShouldBeTriggerTo(true);
        AudioSingletonScript.Instance.PlayOneShot(fmodEventsData.fmodBossData.purpleArenaSpring, transform.position);
        jumpSmokeObj.gameObject.SetActive(true);

        float duration = bossPurpleData.arenaTrapJumpBaseDuration + Vector2.Distance(transform.position, targetPosition) * bossPurpleData.arenaTrapJumpAddedDistanceMultiplier;
        CurrentTween = transform.DOJump(targetPosition, bossPurpleData.arenaTrapSpringJumpHeight, 1, duration).SetEase(Ease.OutSine).OnComplete(() =>
        {
            jumpSmokeObj.Stop();
            SetBossMainColliderShouldBeTriggerTo(false);
            ResetGravity();
            CurrentTween = null;
        });
    }

    /// <summary>
    /// Invoked by name 0.3 s after Attack0's smoke, at the position it stored.
    /// </summary>
    public void SummonDecoy()
    {
        GameObject decoy = ActivateObjectFromPool(bossPurpleData.bossPurpleDecoyPrefab, BossPurpleAttack0.currentDecoySummonPos, Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0));
        NumberOfActiveDecoys++;
        // The decoy's body hits with the intro damage as it appears.
        decoy.GetComponent<BossPurple>().BossCurrentDamage = bossPurpleData.decoyIntroAttackDamage;
        AudioSingletonScript.Instance.PlayOneShot(fmodEventsData.fmodBossData.purpleDecoySpawnAttack, decoy.transform.position);
    }

    /// <summary>
    /// Invoked by name by Attack4 as each stake wave strikes.
    /// </summary>
    public void TrapStakesCameraShake()
    {
        gameMaster.QueueShakeCamera(bossPurpleData.arenaTrapStakesShakeIntensity, bossPurpleData.arenaTrapStakesShakeDuration);
    }

    /// <summary>
    /// While automatic drops are on, the platform nearest the player drops every level cooldown and
    /// rises again after purplePlatformsDroppedDuration. The gears speed up for the drop and again
    /// for the rise; the platform's animation puts them back (PurpleArenaPlatformScript.ResetMechanisms).
    /// </summary>
    private void CheckAutomaticPlatformDrop()
    {
        if (autoPlatformDropsAreActive && GameMaster.IsFightingBoss && BossPurpleSM.CurrentState != BossPurpleDeathState
            && Time.time >= PurpleArenaPlatformScript.lastPlatformDropTime + bossPurpleData.purplePlatformsDropCooldownArray[DataSingleton.BossFightLevel - 1])
        {
            PurpleArenaPlatformScript.lastPlatformDropTime = Time.time;
            PurpleArenaPlatformScript platform = ReturnPlatformClosestToPlayer();
            if (platform.PlatformIsActive && !platform.PlatformStartedFalling)
            {
                purpleArenaMechanismsManager.AdjustMechanisms(bossPurpleData.arenaPlatformDropMechanismsMultiplier, bossPurpleData.arenaPlatformDropMechanismsTimeToChange);
                platform.DropPlatform(bossPurpleData.purplePlatformsDroppedDuration);
                // Scheduled after the adjustment, which cancels a pending one.
                Invoke(nameof(IncreaseMechanismsForPlatformDropRise), bossPurpleData.purplePlatformsDroppedDuration);
            }
        }
    }

    public void IncreaseMechanismsForPlatformDropRise()
    {
        purpleArenaMechanismsManager.AdjustMechanisms(bossPurpleData.arenaPlatformDropMechanismsMultiplier, bossPurpleData.arenaPlatformDropMechanismsTimeToChange);
    }

    /// <summary>
    /// During acrobatics the main collider is a trigger: the floor makes the boss bounce with the
    /// ground-hit sound, a wall sends it back the other way.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (BossPurpleAttack6 != null && BossPurpleSM.CurrentState == BossPurpleAttack6 && BossPurpleAttack6.isPerfomingAcrobatics)
        {
            if (collision == floorCollider)
                BossPurpleAttack6.Bounce();
            else if (collision == leftWallCollider)
                BossPurpleAttack6.Bounce(1);
            else if (collision == rightWallCollider)
                BossPurpleAttack6.Bounce(-1);
        }
    }

    public void BossDeath()
    {
        GameMaster.BossCanDie = false;
        Anim.enabled = false;
        NewAttackWithHitbox = false;
        KillCurrentTweenIfNotNull();
        CanTakeHit = false;
        KamiExplosionScript.deathExplosionActionLinesGradient = bossPurpleData.deathExplosionActionLinesColor;
        KamiExplosionScript.deathExplosionBallColoredColor = bossPurpleData.deathExplosionBallColoredColor;
        KamiExplosionScript.deathExplosionColoredParticlesGradient = bossPurpleData.deathExplosionColoredParticlesGradient;
        KamiExplosionScript.deathExplosionFlamesGradient = bossPurpleData.deathExplosionFlamesGradient;
        KamiExplosionScript.deathExplosionRetractingBallColor = bossPurpleData.deathExplosionRetractingBallColor;
        KamiExplosionScript.deathExplosionRingColoredColor = bossPurpleData.deathExplosionRingColoredColor;
        KamiEnergyBallScript.energyBallFlamesGradient = bossPurpleData.energyBallFlamesGradient;
        KamiEnergyBallScript.energyBallOutGlareColor = bossPurpleData.energyBallOutGlareColor;
        KamiEnergyBallScript.energyBallPulseColor = bossPurpleData.energyBallPulseColor;
        gameMaster.TriggerBossDeath(purpleVirtualPosition.position);
    }

    public void KillCurrentTweenIfNotNull()
    {
        if (CurrentTween != null)
        {
            CurrentTween.Kill();
            CurrentTween = null;
        }
    }

    public void FacePlayer()
    {
        if (transform.position.x < GameMaster.CurrentTargetForEnemiesList[0].position.x && FacingDirection == -1)
        {
            Flip();
        }
        else if (transform.position.x >= GameMaster.CurrentTargetForEnemiesList[0].position.x && FacingDirection == 1)
        {
            Flip();
        }
    }

    public void Flip()
    {
        FacingDirection *= -1;
        transform.Rotate(0.0f, 180.0f, 0.0f);
    }
    #endregion

    #region ANIM - EVENTS
    public void AnimationActionTrigger()
    {
        if (!BossPurpleSM.CurrentState.ReturnIfExitingState())
            BossPurpleSM.CurrentState.AnimationActionTrigger();
    }

    public void AnimationFinishTrigger()
    {
        if (!BossPurpleSM.CurrentState.ReturnIfExitingState())
            BossPurpleSM.CurrentState.AnimationFinishTrigger();
    }
    #endregion

    #region POOL
    // One pool for the boss and its decoys, kept on mainBossPurple.
    public void CreatePool()
    {
        gameObjectPoolBossPurple = new List<GameObject>();
    }

    public GameObject SearchPool(string name)
    {
        return mainBossPurple.gameObjectPoolBossPurple.Find(x => x.name.Contains(name));
    }

    public GameObject ActivateObjectFromPool(GameObject reference, Vector3 position, Quaternion rotation)
    {
        GameObject obj = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));
        if (obj != null)
        {
            mainBossPurple.gameObjectPoolBossPurple.Remove(obj);
            obj.transform.SetPositionAndRotation(position, rotation);
        }
        else
        {
            obj = Instantiate(reference, position, rotation);
        }
        obj.SetActive(true);
        return obj;
    }

    public GameObject ActivateObjectFromPool(GameObject reference, Vector3 position, Quaternion rotation, Transform parent)
    {
        GameObject obj = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));
        if (obj != null)
        {
            mainBossPurple.gameObjectPoolBossPurple.Remove(obj);
            obj.transform.SetPositionAndRotation(position, rotation);
            obj.transform.SetParent(parent);
        }
        else
        {
            obj = Instantiate(reference, position, rotation, parent);
        }
        obj.SetActive(true);
        return obj;
    }

    public void ReturnObjectToPool(GameObject obj)
    {
        mainBossPurple.gameObjectPoolBossPurple.Add(obj);
        obj.SetActive(false);
        obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
    }
    #endregion
}
