/*
 * Runs one red boss body in a Unity 2D fight where several bodies can exist at once, and the first
 * one created holds the shared fight state. Awake builds each body's own state machine and adds
 * the body to the first body's list. Start on the first body also sets up health, save data, music
 * and the lost soul threshold. Update and FixedUpdate pass each frame to the current state.
 * Cooldown checks and health changes read and write the first body, so states on any body share
 * one set of timers and one health bar.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class BossRed : MonoBehaviour, IDamageable
{
    [SerializeField] public AfterimageObjScript bossAfterimage;
    [SerializeField] public RedArenaRainParticlesHandlerScript rainHandler;
    [SerializeField] public SpriteRenderer fogBackBack;
    [SerializeField] public SpriteRenderer fogMidBack;
    [SerializeField] public SpriteRenderer arenaWall;
    [SerializeField] public SpriteRenderer arenaSky;
    [SerializeField] private GameObject redGlowingEyeObj;
    [SerializeField] public GameObject redMarkObj;
    [SerializeField] public GameObject redDashParticles;
    [SerializeField] public BossRedData bossRedData;
    [SerializeField] public FmodEventsData fmodEventsData;
    [SerializeField] public HitEffectsScript hitEffectsScript;
    [SerializeField] public BossBarScript bossBar;
    [SerializeField] public BossPlayerColliderScript bossPlayerColliderScript;
    [SerializeField] public Collider2D BossCollider;
    [SerializeField] private Transform groundCheck;
    [SerializeField] public Transform aux;
    [SerializeField] public Transform redVirtualPosition;
    /// <summary>
    /// Created in OnEnable only while not yet valid, so re-enabling a body does not create a second
    /// movement sound instance.
    /// </summary>
    public EventInstance redRunEventInstance;
    /// <summary>
    /// Reused by the SetVelocity methods to build the vector before it is assigned to the
    /// Rigidbody2D.
    /// </summary>
    private Vector2 workspace;
    /// <summary>
    /// Static, so one flag for every body; while true, bodies enabled through OnEnable go into
    /// shadow form, and the rotation anticipation effect is skipped.
    /// </summary>
    public static bool shadowCloneActive;
    public RedAttacks shadowCloneDefinedAttack;
    /// <summary>
    /// The first body to run Awake while this is null. It holds the shared health, cooldown start
    /// times, body list and the pool made in Start. Unity's == treats a destroyed object as null,
    /// so a destroyed holder can be replaced.
    /// </summary>
    public static BossRed firstBossRed;
    public bool canCheckForMark;
    /// <summary>
    /// Captured in Awake so DeactivateBuffState can restore the afterimage colour after
    /// ActivateBuffState changed it.
    /// </summary>
    private Color afterimageDefaultColor;
    /// <summary>
    /// A per-body copy made in Start, so hit flash values set on one body do not change the
    /// material of the others.
    /// </summary>
    private Material bossMaterial;
    /// <summary>
    /// Holds inactive objects waiting for reuse. ActivateObjectFromPool takes from it,
    /// ReturnObjectToPool adds to it, and Start replaces it with an empty list on the first body
    /// only.
    /// </summary>
    public List<GameObject> gameObjectPoolBossRed;

    #region Check Animation Behaviour for Handling State Machine

    /// <summary>
    /// Each body has its own state machine and state objects, all built in Awake from this body,
    /// the machine, the data asset and an animation name string.
    /// </summary>
    public BossRedSM BossRedSM { get; private set; }
    public BossRedDeathState BossRedDeathState { get; private set; }
    public BossRedIntroState BossRedIntroState { get; private set; }
    public BossRedHubState BossRedHubState { get; private set; }
    public BossRedAttack0 BossRedAttack0 { get; private set; }
    public BossRedAttack1 BossRedAttack1 { get; private set; }
    public BossRedAttack2 BossRedAttack2 { get; private set; }
    public BossRedAttack3 BossRedAttack3 { get; private set; }
    public BossRedAttack4 BossRedAttack4 { get; private set; }
    public BossRedAttack5 BossRedAttack5 { get; private set; }
    public BossRedAttack7 BossRedAttack7 { get; private set; }
    public BossRedAttack8 BossRedAttack8 { get; private set; }
    public BossRedAttack10 BossRedAttack10 { get; private set; }

    #endregion

    #region Components

    public Rigidbody2D RB { get; private set; }
    public Player Player { get; private set; }
    public Animator Anim { get; private set; }
    public SpriteRenderer SpriteRenderer { get; private set; }

    #endregion

    public GameMaster gameMaster { get; set; }
    public bool HasTakenHit { get; set; }
    /// <summary>
    /// Cooldown start times: the Check methods read only the first body's values, which are set in
    /// Awake, EndShadowClones and StartShadowMovesDelay.
    /// </summary>
    public float DashCooldownStartTime { get; set; }
    public float ThrowingScytheCooldownStartTime { get; set; }
    public float DeathWheelCooldownStartTime { get; set; }
    public float RotationsCooldownStartTime { get; set; }
    public float ShadowStepCooldownStartTime { get; set; }
    public float ScytheReturnCooldownStartTime { get; set; }
    public float ShadowCloneCooldownStartTime { get; set; }
    public float ShadowPushCooldownStartTime { get; set; }
    public bool EnteredArena { get; set; }
    public float LastLostSoulSpawnX { get; set; }
    public float LastLostSoulSpawnTime { get; set; }
    /// <summary>
    /// Stays 999 except on the first body, where Start sets it, which is why the soul code reads it
    /// through firstBossRed.
    /// </summary>
    public int LostSoulsCountToActivate { get; private set; } = 999;
    public int LostSoulsCount { get; set; }
    public Tween CurrentTween { get; set; }
    public BossRedProjectileScript scytheRef { get; set; }
    public bool BossIsBlinking { get; set; }
    public float BossBlinkCurveTime { get; set; }
    /// <summary>
    /// Sampled from the Rigidbody2D at the start of each Update. SetVelocityX and SetVelocityY keep
    /// the other axis from this sample, not from the live body.
    /// </summary>
    public Vector2 CurrentVelocity { get; private set; }
    /// <summary>
    /// Either 1 or -1. Start sets it to 1 on the first body, and Flip negates it.
    /// </summary>
    public int FacingDirection { get; set; }
    public int AttackDirection { get; set; }
    /// <summary>
    /// Only the first body's value is used, since ChangeHealth always writes through firstBossRed.
    /// </summary>
    public float BossHealth { get; private set; }
    public int BossCurrentDamage { get; set; }
    public float BossCurrentEffect { get; set; }
    public bool NewAttackWithHitbox { get; set; }
    public bool CanTakeHit { get; set; }
    public int ThisBossRedIndex { get; set; }
    public bool SpawnedFirstLostSoul { get; set; }
    public bool BossPlayerColliderShouldBeTrigger { get; set; }
    public bool ShadowFormActive { get; set; }
    public bool LostSoulsBuffActive { get; private set; }
    /// <summary>
    /// Filled only on the first body, in Awake order; ThisBossRedIndex is each body's position in
    /// it.
    /// </summary>
    public List<BossRed> bossReds = new List<BossRed>();

    public enum RedAttacks
    {
        DoubleSlash,
        DeathWheel,
        Dash
    }

    private void Awake()
    {
        BossRedSM = new global::BossRedSM();
        BossRedDeathState = new global::BossRedDeathState(this, BossRedSM, bossRedData, "death");
        BossRedIntroState = new global::BossRedIntroState(this, BossRedSM, bossRedData, "intro");
        BossRedHubState = new global::BossRedHubState(this, BossRedSM, bossRedData, "hub");
        BossRedAttack0 = new global::BossRedAttack0(this, BossRedSM, bossRedData, "attack0");
        BossRedAttack1 = new global::BossRedAttack1(this, BossRedSM, bossRedData, "attack1");
        BossRedAttack2 = new global::BossRedAttack2(this, BossRedSM, bossRedData, "attack2");
        BossRedAttack3 = new global::BossRedAttack3(this, BossRedSM, bossRedData, "attack3");
        BossRedAttack4 = new global::BossRedAttack4(this, BossRedSM, bossRedData, "attack4");
        BossRedAttack5 = new global::BossRedAttack5(this, BossRedSM, bossRedData, "attack5");
        BossRedAttack7 = new global::BossRedAttack7(this, BossRedSM, bossRedData, "attack7");
        BossRedAttack8 = new global::BossRedAttack8(this, BossRedSM, bossRedData, "attack8");
        BossRedAttack10 = new global::BossRedAttack10(this, BossRedSM, bossRedData, "attack10");


        Anim = GetComponent<Animator>();
        RB = GetComponent<Rigidbody2D>();
        Player = FindObjectOfType<Player>();
        gameMaster = FindObjectOfType<GameMaster>();
        SpriteRenderer = GetComponent<SpriteRenderer>();
        afterimageDefaultColor = bossAfterimage.afterimageColor;
        canCheckForMark = false;

        // The first body sets the fight's static and global flags; later bodies only add
        // themselves to the list.
        if (firstBossRed == null)
        {
            // The cooldown arrays are indexed with level minus one, so the level must be at least
            // 1 when any Check method runs.
            if (DataSingleton.BossFightLevel <= 0) DataSingleton.BossFightLevel = bossRedData.bossRedCurrentLevel;
            DataSingleton.BossFightSceneIndex = GameMaster.ReturnLoadedScene();

            GameMaster.IsFightingBoss = true;
            GameMaster.gameCanBePaused = false;
            global::BossRedHubState.playerJustTookDamage = false;
            KamiDialogueManagerScript.kamiTextOnRightSide = false;
            DataSingleton.Instance.CurrentKami = DataSingleton.Kami.RED;
            DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Red;
            LostSoulsCount = 0;
            global::BossRedAttack0.singleSlashCounter = 0;
            global::BossRedHubState.skipIdle = false;
            redGlowingEyeObj.SetActive(false);
            shadowCloneActive = false;
            firstBossRed = this;
            ThisBossRedIndex = firstBossRed.bossReds.Count;
            firstBossRed.bossReds.Add(this);


            // Starting 99 seconds in the past makes these attacks ready at once, provided the
            // level's cooldown is at most 99 seconds. Shadow push starts now, so it waits its full
            // cooldown first.
            DashCooldownStartTime = Time.time - 99f;
            ThrowingScytheCooldownStartTime = Time.time - 99f;
            DeathWheelCooldownStartTime = Time.time - 99f;
            RotationsCooldownStartTime = Time.time - 99f;
            ShadowStepCooldownStartTime = Time.time - 99f;
            ScytheReturnCooldownStartTime = Time.time - 99f;
            ShadowCloneCooldownStartTime = Time.time - 99f;
            ShadowPushCooldownStartTime = Time.time;
        }
        else
        {
            // Later bodies take the next index in the first body's list.
            ThisBossRedIndex = firstBossRed.bossReds.Count;
            firstBossRed.bossReds.Add(this);
        }
    }

    /// <summary>
    /// Lets the current state shut down when this body is deactivated, as EndShadowClones does to
    /// one body.
    /// </summary>
    private void OnDisable()
    {
        BossRedSM.DisableState();
    }

    private void OnEnable()
    {
        CanTakeHit = true;

        if (!redRunEventInstance.isValid())
        {
            redRunEventInstance = AudioSingletonScript.Instance.CreateEventInstance(fmodEventsData.fmodBossData
                .redMovement);
            // Places the 3D sound at this body's transform when the instance is created.
            redRunEventInstance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject.transform));
        }

        // Start initializes only the first body. A body that is enabled after the first has
        // entered the arena and has no state yet starts in BossRedAttack8.
        if (firstBossRed.EnteredArena && BossRedSM.CurrentState == null)
        {
            BossRedSM.Initialize(BossRedAttack8);
        }

        // Bodies enabled during a clone phase appear in shadow form.
        if (shadowCloneActive) ShadowCloneActivate();
    }

    private void Start()
    {
        #region First Boss Red Creation Only

        if (firstBossRed == this)
        {
            gameMaster.KamiFirstMeet(DataSingleton.Instance.CurrentKami);
            // The first body starts in the intro state; other bodies get their state in OnEnable.
            BossRedSM.Initialize(BossRedIntroState);

            // When the current kami equals the last attempted fight, the body is placed at the
            // arena entry and counted as entered at once.
            if (DataSingleton.Instance.CurrentKami == DataSingleton.Instance.LastKamiFightAttempt)
            {
                transform.position = new Vector2(bossRedData.enterArenaPositionX, bossRedData.redArenaFloorHeight);
                EnteredArena = true;
            }

            // The save point index and a random integer from 0 to 9 are written into the slot data
            // before it is saved.
            gameMaster.GameData.currentGameDataDictionary["savePointIndex"] =
                ((int)DataSingleton.CurrentSavePointIndex).ToString();
            gameMaster.GameData.currentGameDataDictionary["rageQuit"] = Random.Range(0, 10).ToString();
            gameMaster.SaveCurrentSlotData();

            // The current kami's enum value is the index into the music array; this step is
            // skipped when no music manager exists.
            if (FindObjectOfType<MusicManagerScript>() != null)
                FindObjectOfType<MusicManagerScript>().LoadMusic(
                    fmodEventsData.fmodBossData.kami_music_array[(int)DataSingleton.Instance.CurrentKami]);

            // Max health grows linearly with level, and hard mode scales it by a multiplier picked
            // by how many kami are defeated. Example: base 1000, increase 0.1, level 3 gives 1000
            // + 1000 × 0.1 × 3 = 1300; a multiplier of 1.5 gives 1950.
            float hardModeHealthMultiplier = 1;
            if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode)
                hardModeHealthMultiplier = Player.playerData.hardModeBossHealthMultipliers[DataSingleton.defeatedKamiList.Count];
            BossBarScript.BossMaxHealth = (bossRedData.bossBaseHP +
                                           bossRedData.bossBaseHP * bossRedData.bossHPIncreaseByLevel *
                                           DataSingleton.BossFightLevel) * hardModeHealthMultiplier;

            GameMaster.BossCanDie = true;

            CreatePool();

            // Health starts at 0, so adding the maximum fills it, and ChangeHealth updates the
            // bar.
            ChangeHealth(BossBarScript.BossMaxHealth);
            global::BossRedAttack4.rotationsAttackLock = true;
            // Seeds the soul spawn time 99 seconds ahead and the spawn x at 99. ActivateBuffState,
            // IncreaseLostSoulCount and ResetLostSoulCount later overwrite the time.
            LastLostSoulSpawnTime = Time.time + 99f;
            LastLostSoulSpawnX = 99f;

            // In hard mode the threshold drops by the reduction times the defeated count below 9,
            // truncated. Example: base 10, reduction 0.5, 4 defeated gives (9 - 4) × 0.5 = 2.5,
            // truncated to 2, so 8 souls are needed.
            if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode)
                LostSoulsCountToActivate = bossRedData.lostSoulsCountToActivate -
                                           (int)((9 - DataSingleton.defeatedKamiList.Count) *
                                                 bossRedData.lostSoulsCountReduceByLvUnder10);
            else
                LostSoulsCountToActivate = bossRedData.lostSoulsCountToActivate;
            FacingDirection = 1;
            // Resets the global audio parameter that IncreaseLostSoulCount raises from 0 to 8.
            AudioSingletonScript.Instance.SetGlobalParameterByName("red_arena_red", 0f);
        }

        #endregion

        // From here the code runs for every body, clones included.
        canCheckForMark = true;
        bossMaterial = Instantiate(SpriteRenderer.material);
        SpriteRenderer.material = bossMaterial;
        // The flash colour is set once here; afterwards only _AddedColorFade changes, through
        // SetBossMaterialAddedColorFadeTo.
        bossMaterial.SetColor("_AddedColor", bossRedData.hitFlashColor);
        SetBossMaterialAddedColorFadeTo(1f);
        // Turns the body toward the current target before its first frame.
        FacePlayer();
    }

    private void Update()
    {
        // Velocity is sampled before the state's logic runs, so SetVelocity calls made inside it
        // keep the other axis from this frame. This needs a state set by Start or OnEnable.
        CurrentVelocity = RB.velocity;
        BossRedSM.CurrentState.LogicUpdate();
    }

    private void FixedUpdate()
    {
        BossRedSM.CurrentState.PhysicsUpdate();
    }


    /// <summary>
    /// An attack is ready once the first body's start time plus this level's cooldown has passed.
    /// Example: start 20 at level 2 reads element 1; if that is 5, the attack is ready from time
    /// 25. All eight Check methods follow this pattern, each with its own array.
    /// </summary>
    public bool CheckDashCooldown()
    {
        return Time.time >=
               firstBossRed.DashCooldownStartTime +
               bossRedData.bossRedAtk1CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckThrowingScytheCooldown()
    {
        return Time.time >=
               firstBossRed.ThrowingScytheCooldownStartTime +
               bossRedData.bossRedAtk2CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckDeathWheelCooldown()
    {
        return Time.time >=
               firstBossRed.DeathWheelCooldownStartTime +
               bossRedData.bossRedAtk3CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckRotationsCooldown()
    {
        return Time.time >=
               firstBossRed.RotationsCooldownStartTime +
               bossRedData.bossRedAtk4CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckShadowStepCooldown()
    {
        return Time.time >=
               firstBossRed.ShadowStepCooldownStartTime +
               bossRedData.bossRedAtk5CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckScytheReturnCooldown()
    {
        return Time.time >=
               firstBossRed.ScytheReturnCooldownStartTime + bossRedData
               .bossRedAtk7CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckShadowCloneCooldown()
    {
        return Time.time >=
               firstBossRed.ShadowCloneCooldownStartTime + bossRedData
               .bossRedAtk8CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    /// <summary>
    /// Shadow push uses the atk9 array. Its start time is set to now in Awake, so it is not ready
    /// until its first cooldown has passed.
    /// </summary>
    public bool CheckShadowPushCooldown()
    {
        return Time.time >=
               firstBossRed.ShadowPushCooldownStartTime + bossRedData
               .bossRedAtk9CooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public void SetBossMaterialAddedColorFadeTo(float fadeAmount)
    {
        // Writes to this body's copied material, which exists only after Start has run.
        bossMaterial.SetFloat("_AddedColorFade", fadeAmount);
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (CanTakeHit)
        {
            // In shadow form no health is lost; only the phantom hurt sound and neutral hit
            // effects play.
            if (!ShadowFormActive)
            {
                // An execution needs all three: the boss can die, a red mark is active, and the
                // hit is a scythe hit. The flags are cleared so the same mark cannot start a
                // second execution, and the damage is zeroed for this hit.
                if (GameMaster.BossCanDie && GameMaster.RedMarkOnEnemyIsActive &&
                    hitEffect == HitEffectsScript.HitEffect.Scythe)
                {
                    SpriteRenderer.sortingLayerName = "UI";
                    GameMaster.gameCanBePaused = false;
                    GameMaster.BossCanDie = false;
                    GameMaster.RedMarkOnEnemyIsActive = false;
                    amount = 0;

                    BossRedExecutionMarkScript.currentExecutionState = BossRedExecutionMarkScript
                        .RedExecutionMarkState.bossIsBeingExecuted;
                    BossRedExecutionMarkScript.currentExecutionDamageable = GetComponent<IDamageable>();

                    // The execution object goes at the virtual position, with the x offset
                    // mirrored by FacingDirection, and is parented to this body. Example: an x
                    // offset of 1.5 while facing -1 puts it 1.5 units to the left.
                    Vector2 instantiateLocation = new Vector2(
                        redVirtualPosition.position.x + bossRedData.redExecutionOffsets.x * FacingDirection,
                        redVirtualPosition.position.y + bossRedData.redExecutionOffsets.y);
                    Instantiate(Player.playerData.playerScytheData.scytheExecutionPrefabObj, instantiateLocation,
                        Quaternion.Euler(0, 0, 0), transform);
                }
                else
                {
                    // Each normal hit restarts the blink curve from 0.
                    BossIsBlinking = true;
                    BossBlinkCurveTime = 0;
                    hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, BossCollider,
                        attackerCollider, HitEffectsScript.TargetType.BossOrEnemy);
                }

                // Runs on both paths, but on the execution path the amount is 0, so health only
                // changes on normal hits.
                ChangeHealth(-amount);
                Player.CheckForRedMarkOnEnemy();
            }
            else
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData
                    .red_PhantomHurt, aux.position);
                hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, BossCollider, attackerCollider,
                    HitEffectsScript.TargetType.NoEffectTarget);
            }

            // Also set in shadow form, so states see the strike whether or not damage was dealt.
            HasTakenHit = true;
        }
    }

    /// <summary>
    /// Moves the body to the arena entry, fires the animator trigger and puts the body in shadow
    /// form.
    /// </summary>
    public void EnterArena()
    {
        Anim.SetTrigger("trigger");
        transform.position = new Vector2(bossRedData.enterArenaPositionX, bossRedData.redArenaFloorHeight);
        ShadowCloneActivate();
    }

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
    /// Also clears the cached velocity, so a later SetVelocityX or SetVelocityY in the same frame
    /// does not bring back the old value on the other axis.
    /// </summary>
    public void SetVelocityZero()
    {
        RB.velocity = Vector2.zero;
        CurrentVelocity = Vector2.zero;
    }

    public void ResetGravity()
    {
        RB.gravityScale = bossRedData.baseGravityScale;
    }

    /// <summary>
    /// Works on the first body's health whichever body calls it, clamped to 0..max. Example: 50
    /// health and a change of -80 gives 0. The bar updates only if the first body has one, and the
    /// static current HP always mirrors the result.
    /// </summary>
    public void ChangeHealth(float changeValue)
    {
        firstBossRed.BossHealth = Mathf.Clamp(firstBossRed.BossHealth + changeValue, 0, BossBarScript.BossMaxHealth);

        if (firstBossRed.bossBar != null)
        {
            firstBossRed.bossBar.UpdateBossHealthBar(firstBossRed.BossHealth);
        }

        BossBarScript.BossCurrentHP = firstBossRed.BossHealth;
    }

    public bool CheckIfGrounded()
    {
        // The hit result converts to true when a collider on the ground layers lies within the
        // data asset's ray length below groundCheck.
        return (bool)Physics2D.Raycast(groundCheck.position, Vector2.down, bossRedData.groundCheckRaycastLength,
            bossRedData.whatIsGround);
    }

    public void AnimationActionTrigger()
    {
        // Animation events reach the current state only while it is not exiting, so an event fired
        // during a transition is dropped.
        if (!BossRedSM.CurrentState.ReturnIfExitingState())
        {
            BossRedSM.CurrentState.AnimationActionTrigger();
        }
    }


    public void AnimationFinishTrigger()
    {
        if (!BossRedSM.CurrentState.ReturnIfExitingState())
        {
            BossRedSM.CurrentState.AnimationFinishTrigger();
        }
    }

    private void PhantomStepTrigger()
    {
        // Uses the same exiting guard as the other animation triggers.
        if (!BossRedSM.CurrentState.ReturnIfExitingState())
        {
            BossRedSM.CurrentState.PhantomStepTrigger();
        }
    }


    public void FacePlayer()
    {
        // Compares against the first entry of GameMaster's target list, not Player. An equal x
        // counts as the target being on the left. Example: body at 3, target at 5, facing -1:
        // since 3 < 5 the body flips to 1.
        if (transform.position.x < GameMaster.CurrentTargetForEnemiesList[0].position.x &&
            FacingDirection == -1)
        {
            Flip();
        }
        else if (transform.position.x >= GameMaster.CurrentTargetForEnemiesList[0].position.x &&
                 FacingDirection == 1)
        {
            Flip();
        }
    }

    public void Flip()
    {
        // Rotates 180 degrees around Y instead of negating scale, so children such as aux turn
        // with the body; FacingDirection and the rotation must stay in step.
        FacingDirection *= -1;
        transform.Rotate(0.0f, 180.0f, 0.0f);
    }

    public void SetBossPlayerColliderShouldBeTriggerTo(bool boolean)
    {
        // Passing true makes the player collider a trigger and ignores collision. Passing false
        // clears the flag and IgnoreCollision but leaves isTrigger as it was.
        if (boolean)
        {
            bossPlayerColliderScript.bossPlayerCollider.isTrigger = true;
        }

        BossPlayerColliderShouldBeTrigger = boolean;
        bossPlayerColliderScript.IgnoreCollision = boolean;
    }


    public void CreatePool()
    {
        // Replaces the list with an empty one, so objects in the old list are no longer tracked.
        gameObjectPoolBossRed = new List<GameObject>();
    }

    public GameObject SearchPool(string name)
    {
        // if something in pool has the name we searching for
        GameObject result = gameObjectPoolBossRed.Find(x => x.name.Contains(name));

        if (result != null)
        {
            return result;
        }
        else
        {
            return null;
        }
    }

    public GameObject ActivateObjectFromPool(GameObject reference, Vector2 position, Quaternion rotation)
    {
        // Object.ToString returns the name followed by the type in parentheses; stripping that
        // suffix leaves the name to search for.
        GameObject obj = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));

        if (obj != null)
        {
            // Removing the object first means the same pooled object is never handed out twice
            // while active.
            gameObjectPoolBossRed.Remove(obj);
            obj.transform.SetPositionAndRotation(position, rotation);
        }
        else
        {
            // When nothing is free, a new instance is made, and it joins the pool only when
            // returned.
            obj = Instantiate(reference, position, rotation);
        }

        obj.SetActive(true);
        return obj;
    }

    public GameObject ActivateObjectFromPool(GameObject reference, Vector2 position, Quaternion rotation,
        Transform parent)
    {
        // Same as the overload above, but a reused object is also re-parented, and a new one is
        // created under the parent.
        GameObject obj = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));

        if (obj != null)
        {
            gameObjectPoolBossRed.Remove(obj);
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
        gameObjectPoolBossRed.Add(obj);
        obj.SetActive(false);
        // Returned objects are deactivated and moved to the origin with no rotation.
        obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
    }

    public void ReturnObjectToPool(GameObject obj, float time)
    {
        // Null objects are ignored. The coroutine runs on this body, so deactivating the body
        // before the delay ends stops the return.
        if (obj != null) StartCoroutine(DelayAndReturnObjectToPool(obj, time));
    }

    private IEnumerator DelayAndReturnObjectToPool(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);

        // Checked again because the object may be destroyed during the wait.
        if (obj != null)
        {
            gameObjectPoolBossRed.Add(obj);
            obj.SetActive(false);
            obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
        }
    }

    public void BossDeath()
    {
        // Uses the first body's rain handler, since ResetLostSoulCount also works through the
        // first body.
        firstBossRed.rainHandler.StopDefaultRain(true);
        ResetLostSoulCount();

        // With the Animator, the hitbox flag and hit acceptance all off, no further animation
        // events or hits act on the dying body.
        Anim.enabled = false;
        NewAttackWithHitbox = false;
        CanTakeHit = false;

        KillCurrentTweenIfNotNull();

        GameMaster.BossCanDie = false;

        // The static colour fields of the explosion and energy ball scripts are filled before
        // TriggerBossDeath, so effects it starts can read this boss's colours.
        KamiExplosionScript.deathExplosionActionLinesGradient =
            bossRedData.deathExplosionActionLinesColor;
        KamiExplosionScript.deathExplosionBallColoredColor =
            bossRedData.deathExplosionBallColoredColor;
        KamiExplosionScript.deathExplosionColoredParticlesGradient =
            bossRedData.deathExplosionColoredParticlesGradient;
        KamiExplosionScript.deathExplosionFlamesGradient = bossRedData.deathExplosionFlamesGradient;
        KamiExplosionScript.deathExplosionRetractingBallColor = bossRedData.deathExplosionRetractingBallColor;
        KamiExplosionScript.deathExplosionRingColoredColor = bossRedData.deathExplosionRingColoredColor;

        KamiEnergyBallScript.energyBallFlamesGradient = bossRedData.energyBallFlamesGradient;
        KamiEnergyBallScript.energyBallOutGlareColor = bossRedData.energyBallOutGlareColor;
        KamiEnergyBallScript.energyBallPulseColor = bossRedData.energyBallPulseColor;

        gameMaster.TriggerBossDeath(redVirtualPosition.position);
    }

    public void InstantiateRotationAntecipationEffect()
    {
        // Skipped while shadow clones are active, so clone phases play no glow object or sound.
        if (!shadowCloneActive)
        {
            Instantiate(bossRedData.rotationsAntecipationObj, aux.position, Quaternion.Euler(0, 0, 0), aux);
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData
                .redRotations_Glow, transform.position);
        }
    }

    public void DisableDashParticles()
    {
        redDashParticles.SetActive(false);
    }

    public void PlayScytheReformSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData
            .red_ScytheThrow_Recreate, transform.position);
    }

    public void PlayShadowCloneSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData
            .red_Clone_Summon, transform.position);
    }

    public void PlayShadowFormInSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData
            .red_Shadow_In, transform.position);
    }

    public void PlayShadowFormOutSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData
            .red_Shadow_Out, transform.position);
    }

    #region Shadow Clone

    public void ShadowCloneActivate()
    {
        // The particles take the body's Y rotation, so they face the same way as the flipped body.
        ActivateObjectFromPool(bossRedData.shadowCloneInParticles, redVirtualPosition.position,
            Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0));
        redGlowingEyeObj.SetActive(true);
        SpriteRenderer.color = Color.black;
        SetBossPlayerColliderShouldBeTriggerTo(true);
        bossPlayerColliderScript.bossPlayerCollider.isTrigger = true;
        bossPlayerColliderScript.IgnoreCollision = true;
        // With this set, TakeHit skips health loss for this body.
        ShadowFormActive = true;
    }

    /// <summary>
    /// Undoes the shadow look on this body; only IgnoreCollision is cleared, and isTrigger on the
    /// player collider stays as it was. The out afterimage comes from the first body's pool and
    /// grows from this body's scale to the data asset's final scale.
    /// </summary>
    public void ShadowCloneDisable()
    {
        redGlowingEyeObj.SetActive(false);
        SpriteRenderer.color = Color.white;
        bossPlayerColliderScript.IgnoreCollision = false;

        PlayShadowFormOutSound();
        ShadowFormActive = false;

        firstBossRed.ActivateObjectFromPool(bossRedData.expandingAfterimageObj, transform.position,
                Quaternion.Euler(0, transform.eulerAngles.y, 0))
            .GetComponent<ExpandingAfterimageScript>().ExpandingAfterimage(SpriteRenderer, Color.black, 0,
                transform.localScale.x, bossRedData.shadowOutAfterimageFinalScale,
                bossRedData.shadowOutAfterimageDuration);
    }

    public void EndShadowClones()
    {
        StartShadowMovesDelay();
        // Setting the clone cooldown to now overrides the clamp that StartShadowMovesDelay just
        // applied to it.
        firstBossRed.ShadowCloneCooldownStartTime = Time.time;
        shadowCloneActive = false;

        for (var i = 0; i < firstBossRed.bossReds.Count; i++)
        {
            firstBossRed.bossReds[i].ShadowCloneDisable();
        }

        // Integer Random.Range excludes the upper bound, so entry 0 or 1 is disabled. Entry 0 is
        // the first body, so it can be the one hidden, and its OnDisable ends its state.
        firstBossRed.bossReds[Random.Range(0, 2)].gameObject.SetActive(false);
    }

    public void StartShadowMovesDelay()
    {
        // Each shadow move's start time is raised, never lowered, to at least now minus its
        // cooldown plus the shared delay, so no move is ready before that delay has passed.
        // Example: cooldown 10, delay 3, now 100, start 50 gives a minimum of 93, ready at 103; a
        // start of 98 already means ready at 108, so it stays.
        firstBossRed.ShadowCloneCooldownStartTime = Mathf.Clamp(firstBossRed.ShadowCloneCooldownStartTime,
            Time.time -
            bossRedData.bossRedAtk8CooldownArray[DataSingleton.BossFightLevel - 1] +
            bossRedData.shadowMovesSharedDelay, float.MaxValue);

        firstBossRed.ShadowStepCooldownStartTime = Mathf.Clamp(firstBossRed.ShadowStepCooldownStartTime,
            Time.time -
            bossRedData.bossRedAtk5CooldownArray[DataSingleton.BossFightLevel - 1] +
            bossRedData.shadowMovesSharedDelay, float.MaxValue);

        firstBossRed.ShadowPushCooldownStartTime = Mathf.Clamp(firstBossRed.ShadowPushCooldownStartTime,
            Time.time -
            bossRedData.bossRedAtk9CooldownArray[DataSingleton.BossFightLevel - 1] +
            bossRedData.shadowMovesSharedDelay, float.MaxValue);
    }

    #endregion

    #region Soul buff

    public void IncreaseLostSoulCount()
    {
        // Counts only during a boss fight. The calling body's count goes up, the threshold comes
        // from the first body, and InverseLerp clamps the fraction to 0..1. Example: threshold 8
        // and count 2 give 0.25, so wall, sky and fog move a quarter of the way to red.
        if (GameMaster.IsFightingBoss)
        {
            float percent =
                Mathf.InverseLerp(0, firstBossRed.LostSoulsCountToActivate, ++LostSoulsCount);

            Vector3 auxVector = new Vector3(
                Mathf.Lerp(bossRedData.arenaWallDefaultColor.r, bossRedData.arenaWallRedColor.r, percent),
                Mathf.Lerp(bossRedData.arenaWallDefaultColor.g, bossRedData.arenaWallRedColor.g, percent),
                Mathf.Lerp(bossRedData.arenaWallDefaultColor.b, bossRedData.arenaWallRedColor.b, percent));

            arenaWall.color = new Color(auxVector.x, auxVector.y, auxVector.z);

            auxVector.Set(
                Mathf.Lerp(bossRedData.arenaSkyDefaultColor.r, bossRedData.arenaSkyRedColor.r, percent),
                Mathf.Lerp(bossRedData.arenaSkyDefaultColor.g, bossRedData.arenaSkyRedColor.g, percent),
                Mathf.Lerp(bossRedData.arenaSkyDefaultColor.b, bossRedData.arenaSkyRedColor.b, percent));

            arenaSky.color = new Color(auxVector.x, auxVector.y, auxVector.z);

            auxVector.Set(
                Mathf.Lerp(Color.white.r, bossRedData.arenaSkyRedColor.r, percent),
                Mathf.Lerp(Color.white.g, bossRedData.arenaSkyRedColor.g, percent),
                Mathf.Lerp(Color.white.b, bossRedData.arenaSkyRedColor.b, percent));

            // The fog goes from white toward the sky's red colour but keeps its current alpha.
            fogBackBack.color = new Color(auxVector.x, auxVector.y, auxVector.z, fogBackBack.color.a);
            fogMidBack.color = new Color(auxVector.x, auxVector.y, auxVector.z, fogMidBack.color.a);

            // Only a count exactly equal to the threshold starts the red rain anticipation and
            // raises all lost souls. Higher counts just repeat the fully red colours.
            if (LostSoulsCount == firstBossRed.LostSoulsCountToActivate)
            {
                firstBossRed.LastLostSoulSpawnTime = Time.time;
                firstBossRed.rainHandler.StartRedRainAntecipation();
                foreach (BossRedLostSoul lostSoul in FindObjectsOfType<BossRedLostSoul>())
                    lostSoul.Rise(false);
            }

            // The audio parameter uses the same fraction scaled to 0..8: threshold 8 and count 2
            // give 2.
            float globalParameter =
                Mathf.Lerp(0, 8, Mathf.InverseLerp(0, firstBossRed.LostSoulsCountToActivate, LostSoulsCount));
            AudioSingletonScript.Instance.SetGlobalParameterByName("red_arena_red", globalParameter);
        }
    }

    public void ActivateBuffState()
    {
        // Changes only this body's afterimage colour and animation speed, but restarts the first
        // body's soul spawn timer.
        bossAfterimage.afterimageColor = bossRedData.lostSoulsAfterimageColor;
        Anim.speed = bossRedData.lostSoulsBuffAnimSpeed;
        LostSoulsBuffActive = true;
        firstBossRed.LastLostSoulSpawnTime = Time.time;
    }

    public void DeactivateBuffState()
    {
        // Restores the afterimage colour captured in Awake and normal animation speed.
        bossAfterimage.afterimageColor = afterimageDefaultColor;
        Anim.speed = 1f;
        LostSoulsBuffActive = false;
    }

    public void ResetLostSoulCount()
    {
        // Does nothing below the data asset's minimum level. Otherwise it ends this body's buff,
        // stops the red rain, restarts the spawn timer, zeroes the first body's count and restores
        // wall and sky colours; fog and the audio parameter are left as they are.
        if (DataSingleton.BossFightLevel >= firstBossRed.bossRedData.lostSoulsMinLvToUse)
        {
            DeactivateBuffState();
            firstBossRed.rainHandler.StopRedRain();
            firstBossRed.LastLostSoulSpawnTime = Time.time;
            firstBossRed.LostSoulsCount = 0;
            firstBossRed.arenaWall.color = bossRedData.arenaWallDefaultColor;
            firstBossRed.arenaSky.color = bossRedData.arenaSkyDefaultColor;
        }
    }

    #endregion

    #region Other

    public void KillCurrentTweenIfNotNull()
    {
        if (CurrentTween != null)
        {
            CurrentTween.Kill();
            // Clearing the reference after Kill makes repeat calls do nothing.
            CurrentTween = null;
        }
    }

    #endregion

    private void OnDrawGizmos()
    {
        #region Raycast Drawings

        // Draws the ground check ray in the editor with the same origin and length that
        // CheckIfGrounded uses.
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(groundCheck.position, new Vector3(groundCheck.position.x,
            groundCheck.position.y - bossRedData.groundCheckRaycastLength,
            groundCheck.position.z));

        #endregion
    }
}
