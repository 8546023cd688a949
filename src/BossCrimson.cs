/*
 * Runs one boss fight. Awake builds the state machine and its states, which share bossCrimsonData,
 * then resets the fight flags and back-dates the attack cooldowns. Start loads the music, saves
 * the slot, sets the maximum health and enters the intro state. Update and FixedUpdate pass each
 * frame to the current state, which calls back here for movement, facing, cooldown checks, hit
 * windows and pooled objects. Cooldown lengths come from per-level arrays indexed with
 * DataSingleton.BossFightLevel. Damage enters through TakeHit, and health is kept in static fields
 * of BossBarScript.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using Unity.Mathematics;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;

public class BossCrimson : MonoBehaviour, IDamageable
{
    #region Script References
    [SerializeField] public PlayerJadeBlackout playerJadeBlackout;
    /// <summary>
    /// Phase gems on the boss bar. Awake activates those whose index is below
    /// CrimsonCurrentHealthState.
    /// </summary>
    [SerializeField] public GameObject[] jadeBarGemsArray;
    [SerializeField] public RectTransform jadeFourthPhaseHud;
    [SerializeField] public GameObject healthPhaseTransitionHitObj;
    [SerializeField] public GameObject scorchingDashEffectsObj;
    [SerializeField] public GameObject fanParticles;
    [SerializeField] public JadeGroundFireScript groundFireScript;
    [SerializeField] public BossCrimsonData bossCrimsonData;
    [SerializeField] public FmodEventsData fmodEventsData;
    [SerializeField] public HitEffectsScript hitEffectsScript;
    [SerializeField] public BossBarScript bossBar;
    [SerializeField] public BossPlayerColliderScript bossPlayerColliderScript;
    [SerializeField] public Collider2D BossCollider;
    #endregion

    #region Components
    public Rigidbody2D RB { get; private set; }
    public Player Player { get; private set; }
    public Animator Anim { get; private set; }
    public SpriteRenderer SpriteRenderer { get; private set; }
    public GameMaster GameMaster {get; set; }
    #endregion

    #region Boss Health Values and Attack Cooldowns
    public bool HasTakenHit { get; set; } = false;
    public float FireFromAboveCooldownStartTime { get; set; }
    public float HallucinateCooldownStartTime { get; set; }
    public float CrimsonCometCooldownStartTime { get; set; }
    public float ScorchingDashCooldownStartTime { get; set; } 
    public float TeleportExplosionCooldownStartTime { get; set; } 
    public float ScrollingPillarsCooldownStartTime { get; set; } 
    public float BlackoutCooldownStartTime { get; set; }
    public bool UsedEnterArenaTeleport { get; set; }
    public bool FourthPhaseIsActive { get; set; } = false;
    public bool FirePillarsAreActive { get; private set; } = false;
    public bool HallucinateIsActive { get; set; } = false;
    public float HallucinateDebuffStartTime { get; set; }
    /// <summary>
    /// Index into teleportExplosionCooldownMultiplierPerPhase. It must stay within that array's
    /// length. Awake starts it at 0.
    /// </summary>
    public int CrimsonCurrentHealthState { get; set; }
    /// <summary>
    /// Set with BossBlinkCurveTime reset to 0 on each ordinary hit.
    /// </summary>
    public bool BossIsBlinking { get; set; } = false;
    public float BossBlinkCurveTime { get; set; }

    #endregion

    #region Miscellaneous
    [SerializeField]
    private Transform groundCheck;
    [SerializeField] public Transform aux;
    [SerializeField] public Transform bossVirtualPosition;
    [SerializeField] public SpriteRenderer wingsSpriteRenderer;
    /// <summary>
    /// Reused buffer that the SetVelocity methods fill before assigning RB.velocity.
    /// </summary>
    private Vector2 workspace;
    public Vector2 CurrentVelocity { get; private set; }
    #endregion

    #region State Variables
    /// <summary>
    /// Holds -1 or 1. Start sets -1, and only Flip changes it afterwards, by negating it.
    /// </summary>
    public int FacingDirection { get; private set; }
    public int AttackDirection { get; set; }
    public int BossCurrentDamage { get; set; } = 0;
    public float BossCurrentEffect { get; set; } = 0f;
    public bool NewAttackWithHitbox { get; set; } = false;
    public bool ReachedFirstTransition { get; set; } = false;
    public bool ReachedSecondTransition { get; set; } = false;
    public bool CanTakeHit { get; set; } = false;
    #endregion Miscellaneous

    #region Tweening
    /// <summary>
    /// The tween being tracked for this boss. KillCurrentTweenIfNotNull kills and clears it on
    /// disable and on death.
    /// </summary>
    public Tween currentTween;
    #endregion

    /// <summary>
    /// Each cooldown check compares Time.time with the stored start time plus the cooldown for the
    /// current level. BossFightLevel must be at least 1 because it is used as level minus one;
    /// Awake replaces a value of 0 or below.
    /// </summary>
    public bool CheckFireFromAboveCooldown()
    {
        return Time.time >= FireFromAboveCooldownStartTime + bossCrimsonData.fireFromAboveCooldownArray[DataSingleton.BossFightLevel-1];
    }
    public bool CheckHallucinateCooldown()
    {
        return Time.time >= HallucinateCooldownStartTime + bossCrimsonData.hallucinateCooldownArray[DataSingleton.BossFightLevel-1];
    }
    public bool CheckScorchingDashCooldown()
    {
        return Time.time >= ScorchingDashCooldownStartTime + bossCrimsonData.scorchingDashCooldownArray[DataSingleton.BossFightLevel-1];
    }
    public bool CheckCrimsonCometCooldown()
    {
        return Time.time >= CrimsonCometCooldownStartTime + bossCrimsonData.crimsonCometCooldownArray[DataSingleton.BossFightLevel-1];
    }
    public bool CheckTeleportExplosionCooldown()
    {
        // The base cooldown is scaled by a per-phase factor. For example, a base of 8 with a
        // factor of 0.5 in state 1 gives an attack that is ready 4 seconds after its start time.
        return Time.time >= (TeleportExplosionCooldownStartTime + bossCrimsonData.teleportExplosionCooldownArray[DataSingleton.BossFightLevel-1]*bossCrimsonData.teleportExplosionCooldownMultiplierPerPhase[CrimsonCurrentHealthState]);
    }
    public bool CheckScrollingPillarsCooldown()
    {
        return Time.time >= ScrollingPillarsCooldownStartTime + bossCrimsonData.pillarBarrageCooldownArray[DataSingleton.BossFightLevel-1];
    }
    public bool CheckBlackoutCooldown()
    {
        // The Blackout cooldown length is read from searingSpearsCooldownArray.
        return Time.time >= BlackoutCooldownStartTime + bossCrimsonData.searingSpearsCooldownArray[DataSingleton.BossFightLevel-1];
    }
    /// <summary>
    /// Makes sure neither debuff attack is ready sooner than debuffAttacksDelayBetween seconds from
    /// now. Later start times are left unchanged. Example with cooldown 10, delay 3 and time 100:
    /// the lower bound is 93. A start of 85, which was ready at 95, becomes 93 and is ready at 103.
    /// A start of 95, ready at 105, stays as it is.
    /// </summary>
    public void AddDelayToDebuffs()
    {
        HallucinateCooldownStartTime = Mathf.Clamp(HallucinateCooldownStartTime, Time.time- bossCrimsonData.hallucinateCooldownArray[DataSingleton.BossFightLevel-1]+bossCrimsonData.debuffAttacksDelayBetween, float.MaxValue);
        BlackoutCooldownStartTime = Mathf.Clamp(BlackoutCooldownStartTime, Time.time - bossCrimsonData.searingSpearsCooldownArray[DataSingleton.BossFightLevel-1] + bossCrimsonData.debuffAttacksDelayBetween, float.MaxValue);
    }

    #region Fields and derived Properties
    public BossCrimsonSM BossCrimsonSM { get; private set; }

    public BossCrimsonDeathState BossCrimsonDeathState { get; private set; }
    public BossCrimsonIntroState BossCrimsonIntroState { get; private set; }

    public BossCrimsonHubState BossCrimsonHubState { get; private set; }
    public CrimsonAtkCrimsonComet CrimsonAtkCrimsonComet { get; private set; }
    public CrimsonAtkExplosiveWings CrimsonAtkExplosiveWings { get; private set; }
    public CrimsonAtkFireFromAbove CrimsonAtkFireFromAbove { get; private set; }
    public CrimsonAtkHallucinate CrimsonAtkHallucinate { get; private set; }
    public CrimsonAtkHellsFountain CrimsonAtkHellsFountain { get; private set; }
    public CrimsonAtkScorchingDash CrimsonAtkScorchingDash { get; private set; }
    public CrimsonAtkVengefulFlame CrimsonAtkVengefulFlame { get; private set; }
    public CrimsonAtkScrollingPillars CrimsonAtkScrollingPillars { get; private set; }
    public CrimsonAtkSearingSpears CrimsonAtkSearingSpears { get; private set; }
    public CrimsonAtkTeleportExplosion CrimsonAtkTeleportExplosion { get; private set; }
    public CrimsonTeleportState CrimsonTeleportState { get; private set; }
    #endregion

    #region Boss Material and Shader
    private Material bossMaterial;
    #endregion

    private void OnDisable()
    {
        KillCurrentTweenIfNotNull();
    }
    private void Awake()
    {
        // Marks this fight's kami and save point in shared static state before anything reads
        // them.
        KamiDialogueManagerScript.kamiTextOnRightSide = false;
        DataSingleton.Instance.CurrentKami = DataSingleton.Kami.JADE;
        DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Jade;
        // Every state receives this component, the same state machine and the same data, plus the
        // name of its animation. Several states share the "teleport" animation name.
        BossCrimsonSM = new BossCrimsonSM();
        BossCrimsonDeathState = new BossCrimsonDeathState(this, BossCrimsonSM, bossCrimsonData, "death");
        BossCrimsonIntroState = new BossCrimsonIntroState(this, BossCrimsonSM, bossCrimsonData, "intro");
        BossCrimsonHubState = new BossCrimsonHubState(this, BossCrimsonSM, bossCrimsonData, "hub");
        CrimsonAtkCrimsonComet = new CrimsonAtkCrimsonComet(this, BossCrimsonSM, bossCrimsonData, "crimsonComet");
        CrimsonAtkExplosiveWings = new CrimsonAtkExplosiveWings(this, BossCrimsonSM, bossCrimsonData, "explosiveWings");
        CrimsonAtkFireFromAbove = new CrimsonAtkFireFromAbove(this, BossCrimsonSM, bossCrimsonData, "fireFromAbove");
        CrimsonAtkHallucinate = new CrimsonAtkHallucinate(this, BossCrimsonSM, bossCrimsonData, "hallucinate");
        CrimsonAtkHellsFountain = new CrimsonAtkHellsFountain(this, BossCrimsonSM, bossCrimsonData, "hellsFountain");
        CrimsonAtkScorchingDash = new CrimsonAtkScorchingDash(this, BossCrimsonSM, bossCrimsonData, "scorchingDash");
        CrimsonAtkVengefulFlame = new CrimsonAtkVengefulFlame(this, BossCrimsonSM, bossCrimsonData, "vengefulFlame");
        CrimsonAtkSearingSpears = new CrimsonAtkSearingSpears(this, BossCrimsonSM, bossCrimsonData, "blackout");
        CrimsonAtkScrollingPillars = new CrimsonAtkScrollingPillars(this, BossCrimsonSM, bossCrimsonData, "teleport");
        CrimsonAtkTeleportExplosion = new CrimsonAtkTeleportExplosion(this, BossCrimsonSM, bossCrimsonData, "teleport");
        CrimsonTeleportState = new CrimsonTeleportState(this, BossCrimsonSM, bossCrimsonData, "teleport");
        Anim = GetComponent<Animator>();
        RB = GetComponent<Rigidbody2D>();
        // Player and GameMaster are found in the scene. Start and TakeHit use both without a null
        // check, so each must exist.
        Player = FindObjectOfType<Player>();
        GameMaster = FindObjectOfType<GameMaster>();
        SpriteRenderer = GetComponent<SpriteRenderer>();

        scorchingDashEffectsObj.SetActive(false);
        healthPhaseTransitionHitObj.SetActive(false);

        // A level of 0 or below falls back to the level in the data asset. This keeps the
        // level-minus-one indexes in the cooldown checks non-negative.
        if(DataSingleton.BossFightLevel <=0 )
        {
            DataSingleton.BossFightLevel = bossCrimsonData.bossCrimsonCurrentLevel;
        }

        DataSingleton.BossFightSceneIndex = GameMaster.ReturnLoadedScene();
        GameMaster.IsFightingBoss = true;
        GameMaster.gameCanBePaused = false;
        CrimsonCurrentHealthState = 0;
        // With CrimsonCurrentHealthState just set to 0, no index satisfies i < 0, so no gem is
        // switched on here.
        for(int i = 0; i < jadeBarGemsArray.Length; i ++)
        {
            if (i < CrimsonCurrentHealthState)
            {
                jadeBarGemsArray[i].SetActive(true);
            }
        }
        jadeFourthPhaseHud.gameObject.SetActive(false);
        // Puts the hub and teleport flags into a known starting state before the intro state runs.
        BossCrimsonHubState.ignoreIdleTime = false;
        BossCrimsonHubState.alreadyTeleported = false;
        BossCrimsonHubState.skipTeleport = false;
        BossCrimsonHubState.skipPillars = false;
        CrimsonTeleportState.scorchingDashTeleport = false;
        BossCrimsonHubState.canSpawnPillar = false;
        BossCrimsonHubState.spawnedPillar = false;
        HallucinateIsActive = false;
        FirePillarsAreActive = false;

        // Back-dating every start time by 99 seconds makes each attack available at the start of
        // the fight, as long as its cooldown for this level is 99 seconds or less.
        CrimsonCometCooldownStartTime = Time.time - 99f;
        HallucinateCooldownStartTime = Time.time - 99f;
        ScorchingDashCooldownStartTime = Time.time - 99f;
        FireFromAboveCooldownStartTime = Time.time - 99f;
        ScrollingPillarsCooldownStartTime = Time.time - 99f;
        TeleportExplosionCooldownStartTime = Time.time - 99f;
        BlackoutCooldownStartTime = Time.time - 99f;
    }
    void Start()
    {
        GameMaster.KamiFirstMeet(DataSingleton.Instance.CurrentKami);

        BossCrimsonSM.Initialize(BossCrimsonIntroState);

        // When the last attempted fight was also this kami, the boss is placed at its starting
        // spot at once. UsedEnterArenaTeleport is set so that TeleportToIntroPosition then does
        // nothing.
        if (DataSingleton.Instance.CurrentKami== DataSingleton.Instance.LastKamiFightAttempt)
        {
            UsedEnterArenaTeleport = true;
            transform.position = new Vector2(bossCrimsonData.bossStartingPositionX, bossCrimsonData.crimsonArenaFloorHeight);
            FacePlayer();
            groundFireScript.Surge();
        }

        GameMaster.GameData.currentGameDataDictionary["savePointIndex"] = ((int)DataSingleton.CurrentSavePointIndex).ToString();
        // Random.Range with integer bounds excludes the upper bound, so the stored value is a
        // digit from 0 to 9. It is written before the slot is saved.
        GameMaster.GameData.currentGameDataDictionary["rageQuit"] = UnityEngine.Random.Range(0,10).ToString();
        GameMaster.SaveCurrentSlotData();

        // Gives the boss its own copy of the material, so setting the flash colour and fade does
        // not change the shared asset.
        bossMaterial = Instantiate(SpriteRenderer.material);
        SpriteRenderer.material = bossMaterial;
        bossMaterial.SetColor("_AddedColor", bossCrimsonData.hitFlashColor);
        SetBossMaterialAddedColorFadeTo(1f);

        if (FindObjectOfType<MusicManagerScript>() != null)
        {
            FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.kami_music_array[(int)DataSingleton.Instance.CurrentKami]);
        }

        FacingDirection = -1;
        CreatePool();
        float healthMultiplier = 1;
        if(DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode)
        {
            // In hard mode the health multiplier is picked by how many kami have already been
            // defeated, so that list's count must be a valid index into the multiplier array.
            healthMultiplier = Player.playerData.hardModeBossHealthMultipliers[DataSingleton.defeatedKamiList.Count];
        }
        // Example: base HP 100, increase 0.5 and level 2 give 100 + 100 × 0.5 × 2 = 200, then
        // multiplied by the hard mode factor.
        BossBarScript.BossMaxHealth = (bossCrimsonData.bossBaseHP+(bossCrimsonData.bossBaseHP*bossCrimsonData.bossHPIncreaseByLevel*DataSingleton.BossFightLevel))*healthMultiplier;
        // Adding the maximum and clamping to [0, max] fills the bar from any non-negative current
        // value.
        ChangeHealth(BossBarScript.BossMaxHealth);
        GameMaster.BossCanDie = true;
        CanTakeHit = true;
        RB.gravityScale = 0;
        FacePlayer();
        BossCrimsonBasicProjectileScript.currentActiveFirePillars.Clear();
    }
    void Update()
    {
        // Velocity is cached before the state logic runs. The single-axis setters read the axis
        // they keep from this cached value.
        CurrentVelocity = RB.velocity;
        BossCrimsonSM.CurrentState.LogicUpdate();
    }
    private void FixedUpdate()
    {
        BossCrimsonSM.CurrentState.PhysicsUpdate();
    }
    public void SetBossMaterialAddedColorFadeTo(float fadeAmount)
    {
        bossMaterial.SetFloat("_AddedColorFade", fadeAmount);
    }
    /// <summary>
    /// The hit flag and the boss collider are always switched together.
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
    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (CanTakeHit)
        {
            // Execution path. It needs an active red mark, the boss able to die and the player in
            // the scythe state. The boss sprites are moved to the UI layer, pausing and further
            // deaths are blocked, the red mark is cleared and the damage is set to 0. The scythe
            // execution prefab is then spawned as a child of the boss.
            if (GameMaster.BossCanDie && GameMaster.RedMarkOnEnemyIsActive && Player.StateMachine.CurrentState == Player.ScytheState)
            {
                SpriteRenderer.sortingLayerName = "UI";
                wingsSpriteRenderer.sortingLayerName = "UI";

                GameMaster.gameCanBePaused = false;
                GameMaster.BossCanDie = false;
                GameMaster.RedMarkOnEnemyIsActive = false;
                amount = 0;
                BossRedExecutionMarkScript.currentExecutionState = BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted;
                BossRedExecutionMarkScript.currentExecutionDamageable = this.GetComponent<IDamageable>();
                // The horizontal offset is multiplied by FacingDirection, so it mirrors to
                // whichever side the boss faces.
                Vector2 position = new Vector2(bossVirtualPosition.position.x + (bossCrimsonData.redExecutionOffsets.x * FacingDirection), bossVirtualPosition.position.y + bossCrimsonData.redExecutionOffsets.y);
                GameObject scytheExecutionObj = Instantiate(Player.playerData.playerScytheData.scytheExecutionPrefabObj, position, Quaternion.Euler(0f, 0f, 0f), transform);
            }
            else
            {
                BossIsBlinking = true;
                BossBlinkCurveTime = 0f;
                hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, BossCollider, attackerCollider, HitEffectsScript.TargetType.BossOrEnemy);
            }

            // The execution branch clears RedMarkOnEnemyIsActive first. So 999 damage applies only
            // when the mark is active in the scythe state while BossCanDie is false.
            if(GameMaster.RedMarkOnEnemyIsActive && Player.StateMachine.CurrentState == Player.ScytheState)
            {
                amount = 999;
            }
            // Damage is applied as a negative health change. ChangeHealth clamps the result at 0.
            ChangeHealth(-amount);
            HasTakenHit = true;
            Player.CheckForRedMarkOnEnemy();
        }
    }
    /// <summary>
    /// The kept axis comes from CurrentVelocity, cached in Update. A change to the other axis made
    /// earlier in the same frame is therefore replaced by the cached value.
    /// </summary>
    public void SetVelocityX(float velocity)
    {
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
    /// <summary>
    /// Also clears the cached velocity, so setters used later in the frame keep a zero on the other
    /// axis.
    /// </summary>
    public void SetVelocityZero()
    {
        RB.velocity = Vector2.zero;
        CurrentVelocity = Vector2.zero;
    }
    public void ResetGravity()
    {
        RB.gravityScale = bossCrimsonData.baseGravityScale;
    }
    public void EnableFirePillars()
    {
        FirePillarsAreActive = true;
    }
    public void DisableFirePillars()
    {
        FirePillarsAreActive = false;
    }
    /// <summary>
    /// Health is static and clamped to [0, BossMaxHealth]. The bar is updated only when a bar
    /// reference is set.
    /// </summary>
    public void ChangeHealth(float changeValue)
    {
        BossBarScript.BossCurrentHP = Mathf.Clamp(BossBarScript.BossCurrentHP + changeValue, 0, BossBarScript.BossMaxHealth);
        if (bossBar != null)
            bossBar.UpdateBossHealthBar(BossBarScript.BossCurrentHP);
    }
    /// <summary>
    /// Casts a ray straight down from groundCheck with the data's length and ground layers. The hit
    /// result converts to true when a collider is hit.
    /// </summary>
    public bool CheckIfGrounded()
    {
        return Physics2D.Raycast(groundCheck.position, Vector2.down, bossCrimsonData.groundCheckRaycastLength, bossCrimsonData.whatIsGround);
    }
    /// <summary>
    /// Does nothing if Start already placed the boss. Otherwise it moves to the same spot Start
    /// uses, plays the teleport sound and surges the ground fire.
    /// </summary>
    public void TeleportToIntroPosition()
    {
        if (!UsedEnterArenaTeleport)
        {
            transform.position = new Vector2(bossCrimsonData.bossStartingPositionX, bossCrimsonData.crimsonArenaFloorHeight);
            AudioSingletonScript.Instance.PlayOneShot(fmodEventsData.fmodBossData.jadeTeleport_Teleport, transform.position);
            FacePlayer();
            groundFireScript.Surge();
        }
    }
    public void EnterArena()
    {
        Anim.SetTrigger("trigger");
    }
    /// <summary>
    /// Animation events are passed to the current state only while that state is not exiting. This
    /// stops a late event from acting on a state that is being left.
    /// </summary>
    public void AnimationActionTrigger()
    {
        if(!BossCrimsonSM.CurrentState.ReturnIfExitingState())
        {
            BossCrimsonSM.CurrentState.AnimationActionTrigger();
        }
    }
    public void AnimationFinishTrigger()
    {
        if(!BossCrimsonSM.CurrentState.ReturnIfExitingState())
        {
            BossCrimsonSM.CurrentState.AnimationFinishTrigger();
        }
    }
    /// <summary>
    /// Faces the first entry of CurrentTargetForEnemiesList. An equal x counts as the target being
    /// on the left. Example: boss at x 5 facing -1 with the target at x 8 leads to a flip to 1.
    /// </summary>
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
        // Rotating 180 degrees about Y mirrors the whole object, children included, to match the
        // new FacingDirection.
        transform.Rotate(0f, 180, 0f);
    }
    public bool BossPlayerColliderShouldBeTrigger { get; set; } = false;
    /// <summary>
    /// True makes the player collider a trigger and sets IgnoreCollision. False clears
    /// IgnoreCollision but leaves isTrigger unchanged here.
    /// </summary>
    public void SetBossPlayerColliderShouldBeTriggerTo(bool boolean)
    {
        bossPlayerColliderScript.IgnoreCollision = boolean;
        if(boolean)
            bossPlayerColliderScript.bossPlayerCollider.isTrigger = boolean;
        BossPlayerColliderShouldBeTrigger = boolean;
    }
    public void SetBossPlayerColliderShouldBeTriggerToTrue()
    {
        SetBossPlayerColliderShouldBeTriggerTo(true);
    }
    public void SetBossPlayerColliderShouldBeTriggerToFalse()
    {
        SetBossPlayerColliderShouldBeTriggerTo(false);
    }
    public void SetBossLayerOrderToFront()
    {
        // A sorting order of 101 draws the boss above sprites on lower orders in its layer. The
        // back order is 0.
        SpriteRenderer.sortingOrder = 101;
    }
    public void SetBossLayerOrderToBack()
    {
        SpriteRenderer.sortingOrder = 0;
    }
    public void InstantiateEnergyBall()
    {
        // The energy ball is created directly, not taken from the pool.
        Instantiate(bossCrimsonData.energyBallPrefab, transform.position, Quaternion.Euler(0f, 0f, 0f));
    }
    #region Pooling
    public List<GameObject> gameObjectPoolBossCrimson;
    public void CreatePool()
    {
        gameObjectPoolBossCrimson = new List<GameObject>();
    }
    /// <summary>
    /// Returns the first pooled object whose name contains the text, or null. Because the match is
    /// a substring, pooled copies with Unity's "(Clone)" suffix still match their prefab name.
    /// </summary>
    public GameObject SearchPool(string name)
    {
        GameObject existentProjectile = gameObjectPoolBossCrimson.Find(x => x.name.Contains(name));
        if (existentProjectile != null)
        {
            return existentProjectile;
        }
        return null;
    }

    public GameObject ActivateObjectFromPool(GameObject reference, Vector2 position, Quaternion rotation)
    {
        // A GameObject's ToString gives the name followed by " (UnityEngine.GameObject)". Removing
        // that suffix leaves the prefab name used for the pool search.
        GameObject objToPool = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));
        if (objToPool != null)
        {
            // A reused object leaves the pool list and is moved before being shown. If none is
            // pooled, a new instance is created.
            gameObjectPoolBossCrimson.Remove(objToPool);
            objToPool.transform.SetPositionAndRotation(position, rotation);
        }
        else
        {
            objToPool = Instantiate(reference, position, rotation);
        }
        objToPool.SetActive(true);
        return objToPool;
    }
    /// <summary>
    /// Same as the overload above, but the object is also parented to the given transform. The
    /// boolean argument is not read.
    /// </summary>
    public GameObject ActivateObjectFromPool(bool returnReference, GameObject reference, Vector2 position, Quaternion rotation, Transform parent)
    {
        GameObject objToPool = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));
        if (objToPool != null)
        {
            gameObjectPoolBossCrimson.Remove(objToPool);
            objToPool.transform.SetPositionAndRotation(position, rotation);
            objToPool.transform.SetParent(parent);
            objToPool.SetActive(true);
        }
        else
        {
            objToPool = Instantiate(reference, position, rotation, parent);
        }
        objToPool.SetActive(true);
        return objToPool;
    }
    /// <summary>
    /// Only active objects are pooled, so returning the same object twice adds it only once. Pooled
    /// objects are hidden and parked at the origin with no rotation.
    /// </summary>
    public void ReturnObjectToPool(GameObject obj)
    {
        if (obj.activeSelf)
        {
            gameObjectPoolBossCrimson.Add(obj);
            obj.SetActive(false);
            obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f,0f,0f));
        }
    }
    /// <summary>
    /// The delay runs as a coroutine on this component, so it depends on this component staying
    /// active until it ends.
    /// </summary>
    public void ReturnObjectToPool(GameObject obj, float time)
    {
        if (obj != null)
        {
            StartCoroutine(DelayAndReturnObjectToPool(obj, time));
        }
    }
    private IEnumerator DelayAndReturnObjectToPool(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        // The object may have been destroyed during the wait. Like the immediate return, this
        // path only adds active objects, so the same object is not added to the pool twice.
        if (obj != null && obj.activeSelf)
        {
            gameObjectPoolBossCrimson.Add(obj);
            obj.SetActive(false);
            obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f,0f,0f));
        }
    }
    #endregion
    public void KillCurrentTweenIfNotNull()
    {
        if (currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }
    }
    /// <summary>
    /// Stops tweens, animation and any further hits. It then copies this boss's colours into the
    /// static fields of the explosion and energy ball scripts before GameMaster starts the death
    /// sequence at the virtual position.
    /// </summary>
    public void BossDeath()
    {
        KillCurrentTweenIfNotNull();
        Anim.enabled = false;
        NewAttackWithHitbox = false;
        GameMaster.BossCanDie = false;
        CanTakeHit = false;
        KamiExplosionScript.deathExplosionActionLinesGradient = bossCrimsonData.deathExplosionActionLinesColor;
        KamiExplosionScript.deathExplosionBallColoredColor = bossCrimsonData.deathExplosionBallColoredColor;
        KamiExplosionScript.deathExplosionColoredParticlesGradient = bossCrimsonData.deathExplosionColoredParticlesGradient;
        KamiExplosionScript.deathExplosionFlamesGradient = bossCrimsonData.deathExplosionFlamesGradient;
        KamiExplosionScript.deathExplosionRetractingBallColor = bossCrimsonData.deathExplosionRetractingBallColor;
        KamiExplosionScript.deathExplosionRingColoredColor = bossCrimsonData.deathExplosionRingColoredColor;
        KamiEnergyBallScript.energyBallFlamesGradient = bossCrimsonData.energyBallFlamesGradient;
        KamiEnergyBallScript.energyBallOutGlareColor = bossCrimsonData.energyBallOutGlareColor;
        KamiEnergyBallScript.energyBallPulseColor = bossCrimsonData.energyBallPulseColor;
        GameMaster.TriggerBossDeath(bossVirtualPosition.position);
    }
    /// <summary>
    /// Draws the same downward ray that CheckIfGrounded casts.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(groundCheck.position, new Vector3(groundCheck.position.x, groundCheck.position.y - bossCrimsonData.groundCheckRaycastLength, groundCheck.position.z));
    }
}
