/*
 * Runs the player character in a Unity 2D scene. Awake builds one object per player state around a
 * single PlayerStateMachine, and Update and FixedUpdate hand each frame to the current state's
 * LogicUpdate and PhysicsUpdate. The rest of the class is a shared toolkit those states call back
 * into: velocity setters that add the global push speed and stand down during variable knockback,
 * ground, wall, ledge and boss-contact checks built on Physics2D casts, damage intake through
 * TakeHit, skill visuals driven by the unlocked skill list, and a small pool matched by object
 * name. Start picks the opening state from save point, revive and game mode flags, and it needs
 * Awake to have already created the states and found the InputHandler. Many flags are static or
 * read by other scripts, which is why Awake and Start reset them in a fixed order.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using DG.Tweening;
using Steamworks;
using UnityEngine;

public class Player : MonoBehaviour, IDamageable
{

    #region SERIALIZEFIELD VARIABLES
    /// <summary>
    /// Read only in Start. When true, Start calls Flip once, so FacingDirection becomes -1 and the
    /// transform turns 180 degrees before the first state runs.
    /// </summary>
    [SerializeField] public bool playerShouldStartFacingLeftInstead;
    /// <summary>
    /// Read only in Start. It picks IntroState when there is no boss fight and the mode is Demo,
    /// Default or HardMode, but only if neither the Inbetween branch nor the revive branch matched
    /// first.
    /// </summary>
    [SerializeField] public bool playerShouldEnterSceneSitting;

    /// <summary>
    /// Overwritten every Update with the rigidbody's current velocity. This class only writes these
    /// two fields, so they mirror physics rather than drive it.
    /// </summary>
    [SerializeField] public float speedX;
    [SerializeField] public float speedY;

    [SerializeField] public bool playerCanDie;
    public SpriteRenderer playerSpriteRenderer;
    public Animator anim;
    /// <summary>
    /// Every velocity setter below writes rb.velocity directly. ChangePlayerGlobalSpeedTo and
    /// GravityReset also rewrite its gravityScale.
    /// </summary>
    public Rigidbody2D rb;
    public GameMaster gameMaster;

    /// <summary>
    /// The ground collider answers grounding and inside-ground checks. The boss collider switches
    /// isTrigger during boss contact, and its bounds size the wall and head stomp checks. Awake
    /// fetches playerCollider from this object, and Start caches its size.
    /// </summary>
    public Collider2D playerGroundCollider;
    public Collider2D playerBossCollider;
    public Collider2D playerCollider;


    [SerializeField] public GameObject petalsHudOverlay;
    [SerializeField] public GameObject foliageShaderEmitters;
    [SerializeField] public SpriteRenderer PlayerAddedSpriteRenderer;
    /// <summary>
    /// Awake inserts this transform at the front of the shared enemy target list. It is also the
    /// spawn anchor and parent for most skill effects, and hiding the player deactivates its game
    /// object.
    /// </summary>
    [SerializeField] public Transform playerPositionVirtual;
    [SerializeField] public Transform playerCameraFollowTransform;
    /// <summary>
    /// Used as the spawn point for the shield break effect, the dodge smoke and the ripple effects.
    /// </summary>
    [SerializeField] public Transform auxTransform;

    [SerializeField] public PlayerData playerData;
    [SerializeField] public FmodEventsData fmodEventsData;

    [SerializeField] public GameObject bossCamera;
    /// <summary>
    /// Used only when a boss is retried: ChangePlayerStateToIntro then skips the intro and calls
    /// InvokeDisableEvent on this object.
    /// </summary>
    [SerializeField] public BossIntroEffectsObjScript currentBossIntroEffectObj;

    /// <summary>
    /// Moved and activated in TakeHit on each damaging hit. It sits at the player's position during
    /// a devour hit, otherwise at the hit splash offset.
    /// </summary>
    [SerializeField] public GameObject hurtGlow;
    /// <summary>
    /// CheckForRedMarkOnEnemy activates both marks. Its fall-through path deactivates only the HUD
    /// one.
    /// </summary>
    [SerializeField] public GameObject RedMarkOnEnemyHUD;
    [SerializeField] public GameObject RedMarkOnEnemy;

    /// <summary>
    /// Created lazily in UpdatePlayerSkillMaxChargeTime, and only on the call that first
    /// instantiates the spear effect while no valid instance exists yet.
    /// </summary>
    public FMOD.Studio.EventInstance spearEventInstance;
    #endregion

    #region State Variables
    /// <summary>
    /// Every state below shares this one machine. The setters are private, so the states exist
    /// once, built in Awake, and code elsewhere tells states apart by comparing CurrentState with
    /// these references.
    /// </summary>
    public PlayerStateMachine StateMachine { get; private set; }
    public PlayerFoxState FoxState { get; private set; }
    public PlayerDeathState DeathState { get; private set; }
    public PlayerIntroState IntroState { get; private set; }
    public PlayerIdleState IdleState { get; private set; }
    public PlayerRunState RunState { get; private set; }
    public PlayerCrouchState CrouchState{ get; private set; }
    public PlayerJumpState JumpState { get; private set; }
    public PlayerInAirState InAirState { get; private set; }
    public PlayerSoftLandState SoftLandState { get; private set; }
    public PlayerWallSlideState WallSlideState { get; private set; }
    public PlayerWallJumpState WallJumpState { get; private set; }
    public PlayerLedgeGrabState LedgeGrabState { get; private set; }
    public PlayerDodgeRollState DodgeRollState { get; private set; }
    public PlayerDashState DashState { get; private set; }
    public PlayerImpactState ImpactState { get; private set; }
    public PlayerDecoyState DecoyState { get; private set; }
    public PlayerShieldState ShieldState { get; private set; }
    public PlayerPetalsState PetalsState { get; private set; }
    public PlayerBasicAttackState BasicAttackState { get; private set; }
    public PlayerHeadStompState HeadStompState { get; private set; }
    public PlayerRetaliateState RetaliateState { get; private set; }
    public PlayerBowState BowState { get; private set; }
    public PlayerScytheState ScytheState { get; private set; }
    public PlayerSpearState SpearState { get; private set; }
    public PlayerHurtState HurtState { get; private set; }
    public PlayerStunnedState StunnedState { get; private set; }
    #endregion

    /// <summary>
    /// Found in Awake with FindObjectOfType. Awake dereferences it at once, so the scene needs an
    /// InputHandler before this object wakes.
    /// </summary>
    public InputHandler InputHandler { get; private set; }

    /// <summary>
    /// EndCinematic turns every entry into a solid collider by clearing isTrigger once the entry
    /// walk is over.
    /// </summary>
    [SerializeField] private Collider2D[] arenaEntranceCollider;

    /// <summary>
    /// These are ray origins. frontCheck is the lower wall ray and ledgeCheck the upper one. A
    /// ledge grab needs the lower ray to hit while the upper ray misses, both cast toward
    /// FacingDirection.
    /// </summary>
    [SerializeField] public Transform groundCheck;
    [SerializeField] public Transform frontCheck;
    [SerializeField] public Transform ledgeCheck;

    /// <summary>
    /// Start finds this by the VirtualCameraTag tag. ChangeCameraYOffsetTo does nothing while it is
    /// null.
    /// </summary>
    public GameObject CurrentVirtualCameraObject { get; set; }
    /// <summary>
    /// Refreshed every FixedUpdate while IsGrounded is true, so in the air it keeps the height from
    /// the last grounded physics step.
    /// </summary>
    public float LastPlayerGroundedPositionY { get; private set; }//comment: I'm using this to guarantee skills like Purple Decoy don't end up in the eventual platform trigger colliders

    public GameObject PetalsParticlesRef { get; set; }
    #region CONFLICT SAFE VARIABLES
    /// <summary>
    /// Found in Awake. TakeHit reads current health to choose between the hurt, execution and
    /// borrowed-time branches, and changes it by the hit amount.
    /// </summary>
    public PlayerHealth PlayerHealth { get; private set; }
    public HitEffectsScript.HitEffect CurrentHitEffect;
    /// <summary>
    /// Created once by UpdatePlayerSkillMaxChargeTime when GREEN is unlocked, without a parent.
    /// After that it is only switched active or inactive, including by EndPetalsBorrowedTime.
    /// </summary>
    public PlayerGreenSkillScript greenSkillScript;
    /// <summary>
    /// Assigned only on Start's Inbetween branch. It stays null in every other scene setup.
    /// </summary>
    public InbetweenScript InbetweenScript { get; private set; }
    #endregion

    #region FULL GAME VARIABLES
    /// <summary>
    /// In TakeHit this places the hurt glow on the player's own position, and a borrowed-time start
    /// then gets zero remaining duration instead of the base duration.
    /// </summary>
    public bool BossOrangeDevour { get; set; }
    /// <summary>
    /// Added to the X component by every velocity setter except SetVelocityXAndYIgnoringGlobalPush.
    /// For example, a push of 2 with SetVelocityX(5) gives 7. While idle, its size also chooses the
    /// pushed animation.
    /// </summary>
    public float CurrentGlobalPushSpeed { get; set; }




    /// <summary>
    /// Awake sets this to none. UpdatePlayerSkillMaxChargeTime shows the charge effect again only
    /// while it is none, and clears a cyan charge when CYAN is locked.
    /// </summary>
    public PlayerChargedSkills PlayerCurrentChargedSkill { get; set; }
    /// <summary>
    /// Started 99 seconds in the past, so any cooldown shorter than that reads as already elapsed
    /// on the first check.
    /// </summary>
    public float LastPlayerBlinkTime { get; set; }

    /// <summary>
    /// Set by UpdatePlayerSkillMaxChargeTime to the decoy charge time when PURPLE is unlocked,
    /// otherwise to the bow charge time when CYAN is unlocked. With neither unlocked it keeps its
    /// old value.
    /// </summary>
    public float PlayerSkillCurrentMaxCharge { get; set; }

    /// <summary>
    /// Starts at the shield's maximum energy. Each block or break in TakeHit subtracts the hit and
    /// clamps to between 0 and the maximum, then UpdateOrangeGemState turns the result into the 0
    /// to 3 gem state.
    /// </summary>
    public int CurrentShieldEnergy { get; set; }
    public int CurrentOrangeGemState { get; private set; }
    /// <summary>
    /// Set when the shield breaks. InstantlyRegenerateShield moves it back by the recharge delay.
    /// </summary>
    public float ShieldBreakTime { get; private set; }

    /// <summary>
    /// Set by ReadyScythe and cleared by InterruptScytheReady. SetPlayerMaterialBlinkFadeTo reads
    /// it to choose the scythe-ready tint over white.
    /// </summary>
    public bool PlayerHasBlinkReady { get; set; }
    public bool PlayerHasScytheReady { get; set; }
    public float PlayerScytheReadyStartTime { get; set; }

    /// <summary>
    /// Static, so the counts outlive this component and are shared by every Player. Start zeroes
    /// them only when a boss fight is active, TakeHit counts shield parries and blocks, and
    /// UpdateSkillUseStats adds them onto the stored Steam stats.
    /// </summary>
    public static int scytheUseCount = 0, bowUseCount = 0, shieldParryCount = 0, shieldBlockCount = 0, decoyUseCount = 0, slamUseCountWeak = 0, slamUseCountStrong = 0, regenerationUseCount = 0, dashUseCount = 0, spearUseCountSuccess = 0, spearUseCountFail = 0, petalsBorrowedTimeWin = 0, petalsBorrowedTimeLose = 0;
    /// <summary>
    /// - DEBUG ONLY, NEVER OFF -
    /// </summary>
    public bool debugMode = true;
    /// <summary>
    /// While true, TakeHit takes time off PetalsBorrowedTimeRemainingDuration instead of health.
    /// For example, a loss of 0.5 per hit and a hit of 2 removes 1 second. It also blocks the
    /// scythe ready, the jade gem and the red mark.
    /// </summary>
    public bool PetalsBorrowedTimeIsActive { get; set; }
    public float PetalsBorrowedTimeRemainingDuration { get; set; }
    public float RegenerationPrepareProgress { get; set; }
    public float RegenerationHealProgress { get; set; }

    /// <summary>
    /// Static flag that DropDownOnPlatform sets. StartVariableKnockback and
    /// EndPlayerVariableKnockback clear it. While it is true, landing in VerifyIfGrounded ends the
    /// knockback early.
    /// </summary>
    public static bool dropDownKnockback = false;
    public float LastRegenerationTime { get; set; }
    public float LastBowCastTime { get; set; }
    /// <summary>
    /// Created on the first PlaySkillNotAvailableEffect call. The last colour starts at nullKami,
    /// so the first call with any real skill counts as a colour change and plays.
    /// </summary>
    private ParticleSystem skillNotAvailableEffect;
    private DataSingleton.Kami skillNotAvailableLastColor = DataSingleton.Kami.nullKami;
    public bool PlayerFrogSpawned { get; set; }
    /// <summary>
    /// Start sets this to 1. It scales animator speed, gravity and basic movement speed, and
    /// vertical velocities by its square root. Because gravity takes the multiplier itself, jump
    /// apex height stays the same: at 0.25, a jump of 10 becomes 5 under quarter gravity and
    /// reaches the same height.
    /// </summary>
    public float PlayerCurrentGlobalSpeedMultiplier { get; set; }
    public float CurrentCameraYOffset { get; set; }
    public bool CanMoveGrass { get; set; } = false; // CAN THE PLAYER INTERACT WITH GRASS | REACTION TO PLAYER MOVEMENT

    #region BASIC MOVEMENT

    /// <summary>
    /// The last value read from the deceleration curve. When the curve returns exactly 0, the next
    /// movement update resets both timers.
    /// </summary>
    private float decelerationMultiplier = 1;
    /// <summary>
    /// accelerationTime and decelerationTime are curve inputs in seconds. accelerationMultiplier is
    /// the acceleration curve's last output, and it also sets how fast deceleration runs.
    /// </summary>
    public float accelerationMultiplier, accelerationTime = 0, decelerationTime = 0;
    public bool isDecelerating = false;
    /// <summary>
    /// step is fixed at 1 / accelerationMultiplier when deceleration starts. For example, releasing
    /// at multiplier 0.5 gives step 2, so decelerationTime runs twice as fast and a half-speed run
    /// stops in half the curve time.
    /// </summary>
    float step, targetSpeed;
    public float TimeOfLastJump { get; set; }
    /// <summary>
    /// Flip, variable knockback and drop-down clear it. ConsumeBasicMovementBoost clears it while
    /// jumping the acceleration timer to 1.
    /// </summary>
    public bool BasicMovementBoost { get; private set; }
    #endregion

    public bool HasTakenDamage { get; set; } = false;
    public bool HasTakenHit { get; set; } = false;
    public bool NewAttackWithHitbox { get; set; } = false;
    public bool IsOnDropDownPlatformTrigger { get; set; }
    /// <summary>
    /// Only Flip changes this, and each Flip also turns the transform 180 degrees about Y. That
    /// keeps the value (1 or -1) in step with the sprite's facing.
    /// </summary>
    public int FacingDirection { get; private set; }
    public float LastFlipTime { get; private set; }
    public bool JustJumped { get; set; }
    public float PlayerCurrentDamage { get; set; }

    public PlayerBasicAttackModifier CurrentBasicCombo { get; set; }
    public PlayerScytheModifier CurrentScytheCombo { get; set; }
    /// <summary>
    /// This class only ever sets it to true, in Awake and VerifyIfGrounded. The collision callbacks
    /// run the grounding check only while it is false.
    /// </summary>
    public bool IsGrounded { get; set; }
    /// <summary>
    /// Awake copies this from playerData.baseGravityScale, but Start's ChangePlayerGlobalSpeedTo(1)
    /// overwrites it with the multiplier. From then on GravityReset restores that multiplier value.
    /// </summary>
    public float PlayerDefaultGravityScale { get; private set; }
    /// <summary>
    /// Holds the inverse of the last SetPlayerDetectBossCollisionTo argument.
    /// </summary>
    public bool DoNotCheckForBossCollision { get; private set; }
    public float LastBasicComboGroundedTime { get; set; }
    public bool IsAttacking { get; set; }
    public bool ShouldHeadStomp { get; set; }
    /// <summary>
    /// TakeHit compares this with the hit direction to decide whether the shield covers the hit. A
    /// value of 2 instead matches hits flagged by GameMaster.EnemyDownwardsHitOnPlayer, and it
    /// picks the upward effect offsets.
    /// </summary>
    public int ShieldingDirection { get; set; }
    public bool IsShieldBreak { get; set; }
    public bool ShouldHurt { get; set; }
    /// <summary>
    /// False means an incoming hit counts as dodged: blink, a possible scythe ready and no damage.
    /// SetCanTakeHitTo(false) also cancels any pending ResetVulnerability.
    /// </summary>
    public bool CanTakeHit { get; set; }
    public bool CanTakeHitLock { get; private set; }
    /// <summary>
    /// StartPlayerStun sets both values. EndPlayerStun zeroes only the duration.
    /// </summary>
    public float CurrentStunTime { get; private set; }
    public float StunStartTime { get; private set; }
    /// <summary>
    /// StartVariableKnockback sets these three. While IsSufferingVariableKnockback is true, every
    /// velocity setter returns without touching the rigidbody.
    /// </summary>
    public float VariableKnockbackStartTime { get; set; }
    public float VariableKnockBackDuration { get; set; }
    public bool IsSufferingVariableKnockback { get; set; }

    /// <summary>
    /// Set in TakeHit when a fatal hit starts borrowed time without a devour.
    /// </summary>
    public bool ShouldBeInPetalsState { get; set; }


    public bool BossOrangeShouldFlipToPlayerDirection { get; set; }
    /// <summary>
    /// Chosen once at the start of each boss-collider contact in HandlePlayerBossCollision. It is
    /// +1 or -1 and sets the X sign of the push velocity.
    /// </summary>
    public float PushDirection { get; set; }
    public bool IsBeingPushedFromBossCollider { get; private set; }
    /// <summary>
    /// Set by StartPlayerEnterArenaCinematic to a direction clamped to between -1 and 1, which
    /// stands in for held input during the cinematic.
    /// </summary>
    public int Xinput { get; set; }

    public bool CinematicActive { get; set; }
    public bool PlayerIsCurrentEnemyTarget { get; set; }
    public bool PlayerMaterialIsBlinking { get; set; }
    /// <summary>
    /// PlayerBlink resets this to 0 when it starts a blink.
    /// </summary>
    public float BlinkCurveTime { get; set; }
    public int SpearCurrentCharges { get; set; }
    /// <summary>
    /// Start captures this from the collider's world-space bounds, so it already includes any
    /// transform scaling at that moment.
    /// </summary>
    public Vector2 PlayerDefaultColliderSize { get; private set; }

    #endregion

    #region WORK VARIABLES
    /// <summary>
    /// Shared scratch vector for the velocity setters, TakeHit, StartVariableKnockback and
    /// DetermineCornerPosition. Several other methods declare a local with the same name, and those
    /// leave this field alone.
    /// </summary>
    public Vector2 workVector;
    /// <summary>
    /// Start instantiates a copy of the renderer's material and assigns it. Every _AddedColor
    /// change afterwards goes to this copy.
    /// </summary>
    Material playerMaterial;
    /// <summary>
    /// Looked up lazily on the first parry during a BLUE fight and reused afterwards.
    /// </summary>
    BossBlue bossBlueReferenceForParries;//comment: used to change BLUE boss posture from outside the boss
    #endregion

    #region POOL VARIABLES
    /// <summary>
    /// Holds inactive objects ready for reuse, matched by name. Start builds it,
    /// ActivateObjectFromPool takes entries out, and ReturnObjectToPool puts them back.
    /// </summary>
    public List<GameObject> gameObjectPoolPlayer;
    #endregion

    #region RUNTIME VARIABLES
    public DG.Tweening.Tween currentPlayerTween;
    /// <summary>
    /// The petals instances are stopped immediately in EndPetalsBorrowedTime. The clap instance is
    /// created in StartClapChargingSoundInstance and released in SummonNpc.
    /// </summary>
    public FMOD.Studio.EventInstance petalsSnapshot, petalsLoop, clapChargeEventInstance;
    #endregion
    /// <summary>
    /// Points per skill for the current session, added through IncreaseMostUsedSkillsTemporaryList.
    /// A skill's first add creates its entry.
    /// </summary>
    public Dictionary<DataSingleton.Kami, int> skillUsageDictionary = new Dictionary<DataSingleton.Kami, int>();



    #region UP FRONT SETUP

    /// <summary>
    /// Builds every state before any Start runs. Each state gets the same machine, the same data
    /// and a name string, and JumpState and InAirState share the name "inAir". Awake then finds the
    /// scene singletons and resets static flags that outlive the previous scene.
    /// </summary>
    private void Awake()
    {
        
        StateMachine = new PlayerStateMachine();

        FoxState = new PlayerFoxState(this, StateMachine, playerData, "fox");
        DeathState = new PlayerDeathState(this, StateMachine, playerData, "death");

        IntroState = new PlayerIntroState(this, StateMachine, playerData, "intro");
        IdleState = new PlayerIdleState(this, StateMachine, playerData, "idle");
        RunState = new PlayerRunState(this, StateMachine, playerData, "run");

        JumpState = new PlayerJumpState(this, StateMachine, playerData, "inAir");
        InAirState = new PlayerInAirState(this, StateMachine, playerData, "inAir");
        SoftLandState = new PlayerSoftLandState(this, StateMachine, playerData, "softLand");
        WallSlideState = new PlayerWallSlideState(this, StateMachine, playerData, "wallSlide");
        WallJumpState = new PlayerWallJumpState(this, StateMachine, playerData, "wallJump");
        LedgeGrabState = new PlayerLedgeGrabState(this, StateMachine, playerData, "ledgeGrab");

        DodgeRollState = new PlayerDodgeRollState(this, StateMachine, playerData, "dodgeRoll");
        DashState = new PlayerDashState(this, StateMachine, playerData, "dash");
        ImpactState = new PlayerImpactState(this, StateMachine, playerData, "impact");
        DecoyState = new PlayerDecoyState(this, StateMachine, playerData, "decoy");
        ShieldState = new PlayerShieldState(this, StateMachine, playerData, "shield");
        PetalsState = new PlayerPetalsState(this, StateMachine, playerData, "invencibility");

        BasicAttackState = new PlayerBasicAttackState(this, StateMachine, playerData, "basicAttack");
        HeadStompState = new PlayerHeadStompState(this, StateMachine, playerData, "headStomp");
        RetaliateState = new PlayerRetaliateState(this, StateMachine, playerData, "retaliate");
        BowState = new PlayerBowState(this, StateMachine, playerData, "bow");
        ScytheState = new PlayerScytheState(this, StateMachine, playerData, "scythe");
        SpearState = new PlayerSpearState(this, StateMachine, playerData, "spear");

        HurtState = new PlayerHurtState(this, StateMachine, playerData, "hurt");
        StunnedState = new PlayerStunnedState(this, StateMachine, playerData, "pushed");

        CrouchState = new PlayerCrouchState(this, StateMachine, playerData, "crouch");

        InputHandler = FindObjectOfType<InputHandler>();
        gameMaster = FindObjectOfType<GameMaster>();
        PlayerHealth = FindObjectOfType<PlayerHealth>();


        // Fetches the first Collider2D on this object, overwriting any inspector value. Start
        // reads its bounds.
        playerCollider = GetComponent<Collider2D>();

        // Update treats the player as the enemies' target only while this transform is at index 0.
        // Anything inserted ahead of it later makes PlayerIsCurrentEnemyTarget false.
        GameMaster.CurrentTargetForEnemiesList.Insert(0, playerPositionVirtual.transform);

        #region BOOLS SETUP
        // These are static fields on other classes. They keep their values across scene loads, so
        // they are reset here before any state reads them.
        PlayerDodgeRollState.playerIsMoving = false;
        PlayerDodgeRollState.quickDodge = false;

        PlayerCrouchState.isCrouched = false;
        PlayerCrouchState.cameFromSlamState = false;

        PlayerIntroState.canPressAnyButtonToLeaveIntro = false;

        PlayerLedgeGrabState.shouldGroundAfterLedgeGrab = false;

        PlayerHeadStompState.purpleStakesHurt = false;

        PlayerIdleState.purpleIdleComment = false;

        PlayerPurpleDecoyScript.instance = null;
        PlayerPurpleDecoyScript.decoyShouldRespectGlobalPush = true;

        BossOrange.allowWallJumpOnBoss = false; // HARD RESET TO FALSE ONLY AT PLAYER'S. SCRIPT CAN BE EDITED BY MULTIPLE OBJECTS (BOSS EXPLOSION, ROCKS, ETC...)

        PlayerState.borrowedTimeCanBeSkipped = true; // HARD SET PERMANENT TO TRUE
        #endregion

        #region VARIABLES SETUP
        FacingDirection = 1;
        CurrentBasicCombo = PlayerBasicAttackModifier.neutral_1;
        // Started 99 seconds in the past, so the first bow cooldown check sees enough time as
        // already elapsed.
        LastBowCastTime = Time.time - 99f;

        CurrentGlobalPushSpeed = 0f;
        IsGrounded = true;
        // UpdatePlayerSkillMaxChargeTime, called from Start, re-enables the charge effect only
        // while this is none. Setting it here first is what makes that effect show.
        PlayerCurrentChargedSkill = PlayerChargedSkills.none; //OMEGA IMPORTANT
        GameMaster.RedMarkOnPlayerIsActive = false;
        IsSufferingVariableKnockback = false; 
        ShouldHurt = false;
        HeadStompState.AfterHurtVFX = false;

        BossOrangeShouldFlipToPlayerDirection = true;

        PlayerHasScytheReady = false;
        PlayerHasBlinkReady = true;

        // The shield starts at full energy, and UpdateOrangeGemState right after derives the
        // matching gem state from it.
        CurrentShieldEnergy = playerData.playerShieldData.shieldMaxEnergy;

        SpearCurrentCharges = playerData.playerSpearData.spearMaxChargesAmount;

        UpdateOrangeGemState();

        // Start's ChangePlayerGlobalSpeedTo overwrites this value again.
        PlayerDefaultGravityScale = playerData.baseGravityScale;
        ShieldingDirection = playerData.playerShieldData.shieldDirectionWithoutBlock;

        LastPlayerBlinkTime = Time.time - 99f;

        InputHandler.SetCanOffsetVirtualCameraTo(true);
        #endregion VARIABLES SETUP



    }


    /// <summary>
    /// Adds this session's static counters onto the values already stored in Steam. Each stat is
    /// read first and written only if the read succeeded, and StoreStats runs once at the end if
    /// any write succeeded. The counters are not cleared here, so each batch of counts should be
    /// sent once. For example, a stored 10 with scytheUseCount 3 becomes 13.
    /// </summary>
    public void UpdateSkillUseStats()
    {
        if (DataSingleton.Instance.SteamInitialized)
        {
            bool steamStatsChanged = false;
            if (SteamUserStats.GetStat("_SKILL_RED", out int steamStatSkill))
            {
                // The |= keeps the flag true once any single SetStat has succeeded, even if later
                // ones fail.
                steamStatsChanged |= SteamUserStats.SetStat("_SKILL_RED", steamStatSkill + scytheUseCount);
            }
            if (SteamUserStats.GetStat("_SKILL_CYAN", out steamStatSkill))
            {
                steamStatsChanged |= SteamUserStats.SetStat("_SKILL_CYAN", steamStatSkill + bowUseCount);
            }
            if (SteamUserStats.GetStat("_SKILL_ORANGE_BLOCK", out steamStatSkill))
            {
                steamStatsChanged |= SteamUserStats.SetStat("_SKILL_ORANGE_BLOCK", steamStatSkill + shieldBlockCount);
            }
            if (SteamUserStats.GetStat("_SKILL_ORANGE_PARRY", out steamStatSkill))
            {
                steamStatsChanged |= SteamUserStats.SetStat("_SKILL_ORANGE_PARRY", steamStatSkill + shieldParryCount);
            }
            if (SteamUserStats.GetStat("_SKILL_BROWN_WEAK", out steamStatSkill))
            {
                steamStatsChanged |= SteamUserStats.SetStat("_SKILL_BROWN_WEAK", steamStatSkill + slamUseCountWeak);
            }
            if (SteamUserStats.GetStat("_SKILL_BROWN_STRONG", out steamStatSkill))
            {
                steamStatsChanged |= SteamUserStats.SetStat("_SKILL_BROWN_STRONG", steamStatSkill + slamUseCountStrong);
            }
            if (SteamUserStats.GetStat("_SKILL_PINK_WIN", out steamStatSkill))
            {
                steamStatsChanged |= SteamUserStats.SetStat("_SKILL_PINK_WIN", steamStatSkill + petalsBorrowedTimeWin);
            }
            if (SteamUserStats.GetStat("_SKILL_PINK_LOSE", out steamStatSkill))
            {
                steamStatsChanged |= SteamUserStats.SetStat("_SKILL_PINK_LOSE", steamStatSkill + petalsBorrowedTimeLose);
            }
            if (SteamUserStats.GetStat("_SKILL_BLUE_SUCCESS", out steamStatSkill))
            {
                steamStatsChanged |= SteamUserStats.SetStat("_SKILL_BLUE_SUCCESS", steamStatSkill + spearUseCountSuccess);
            }
            if (SteamUserStats.GetStat("_SKILL_BLUE_FAIL", out steamStatSkill))
            {
                steamStatsChanged |= SteamUserStats.SetStat("_SKILL_BLUE_FAIL", steamStatSkill + spearUseCountFail);
            }
            if (SteamUserStats.GetStat("_SKILL_YELLOW", out steamStatSkill))
            {
                steamStatsChanged |= SteamUserStats.SetStat("_SKILL_YELLOW", steamStatSkill + dashUseCount);
            }
            if (SteamUserStats.GetStat("_SKILL_GREEN", out steamStatSkill))
            {
                steamStatsChanged |= SteamUserStats.SetStat("_SKILL_GREEN", steamStatSkill + regenerationUseCount);
            }
            if (SteamUserStats.GetStat("_SKILL_PURPLE", out steamStatSkill))
            {
                steamStatsChanged |= SteamUserStats.SetStat("_SKILL_PURPLE", steamStatSkill + decoyUseCount);
            }

            if (steamStatsChanged)
            {
                SteamUserStats.StoreStats();
            }
        }
    }

    /// <summary>
    /// Caches the collider size, resets boss-fight counters, applies facing and material setup,
    /// then chooses the first state. It finishes by syncing skill visuals and building the pool.
    /// Any ActivateObjectFromPool call needs CreatePool to have run first.
    /// </summary>
    void Start()
    {
        PlayerDefaultColliderSize = playerCollider.bounds.size;
        #region BOSS INITIALIZATION -> SHOULD GET STATS FROM DATASINGLETON FOR RUN REPORT

        // The counters are static, so they are zeroed only when this scene is a boss fight. Counts
        // from other scenes carry over.
        if (GameMaster.IsFightingBoss)
        {
            shieldParryCount = 0;
            shieldBlockCount = 0;

            scytheUseCount = 0;
            bowUseCount = 0;
            decoyUseCount = 0;

            slamUseCountWeak = 0;
            slamUseCountStrong = 0;

            regenerationUseCount = 0;

            dashUseCount = 0;

            spearUseCountSuccess = 0;
            spearUseCountFail = 0;

            petalsBorrowedTimeWin = 0;
            petalsBorrowedTimeLose = 0;

        }
        #endregion

        if (playerShouldStartFacingLeftInstead)
        {
            Flip();
        }

        anim.SetBool("deathLock", false);
        #region INITIALIZATION OF MATERIAL AND EFFECTS
        // Gives this player its own material, so the colour and fade changes below touch only this
        // sprite.
        playerMaterial = Instantiate(playerSpriteRenderer.material);
        playerSpriteRenderer.material = playerMaterial;
        playerMaterial.SetColor("_AddedColor", playerData.whiteColor);
        SetPlayerMaterialBlinkFadeTo(1f);

        // Sets animator speed, gravity scale and the default gravity to 1. This replaces the base
        // gravity Awake stored.
        ChangePlayerGlobalSpeedTo(1f);

        #endregion

        // The first matching branch wins. An Inbetween save point starts the fox state. A revive
        // starts idle while hidden and with inputs off. A sitting entry starts the intro. Anything
        // else starts idle, and outside a boss fight it also resumes the clock and music and
        // allows pausing.
        bool gameCanBePausedAfterSetup = false;
        if (DataSingleton.CurrentSavePointIndex == DataSingleton.SavePointLocation.Inbetween && (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo || DataSingleton.CurrentGameMode == DataSingleton.GameMode.Default || DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode))
        {
            InbetweenScript = FindObjectOfType<InbetweenScript>(true);
            StateMachine.Initialize(FoxState);
        }
        else if (DataSingleton.PlayerIsBeingRevived && (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo && !DataSingleton.SkipJadeDemoIntro || DataSingleton.CurrentGameMode == DataSingleton.GameMode.Default || DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode))
        {
            playerSpriteRenderer.enabled = false;
            playerPositionVirtual.gameObject.SetActive(false);

            GameMaster.GameplayInputsAreActive = false;
            StateMachine.Initialize(IdleState);

        }
        else if (!GameMaster.IsFightingBoss && playerShouldEnterSceneSitting && (DataSingleton.CurrentGameMode == DataSingleton.GameMode.Demo || DataSingleton.CurrentGameMode == DataSingleton.GameMode.Default || DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode))
        {
            StateMachine.Initialize(IntroState);

        }
        else
        {
            StateMachine.Initialize(IdleState);

            if (!GameMaster.IsFightingBoss)
            {
                gameCanBePausedAfterSetup = true;
                // This sets gameCanBePaused to true itself. The assignment after the branches then
                // writes the same value, while every other branch ends with pausing off.
                ResumeClockAndInputs(false);

                StartMusic();
                Debug.Log("free");
            }
        }

        GameMaster.gameCanBePaused = gameCanBePausedAfterSetup;

        SetCanTakeHitTo(true);

        UpdatePlayerSkillMaxChargeTime(); // THIS WILL CREATE THE SCYTHE IF IT IS UNLOCKED

        // FindWithTag returns the first tagged object, or null when none is active, and camera
        // offset changes are skipped while it is null.
        CurrentVirtualCameraObject = GameObject.FindWithTag("VirtualCameraTag");
        CurrentCameraYOffset = playerData.defaultCameraYOffset;

        CreatePool();
    }

    /// <summary>
    /// Brings skill visuals and the charge time in line with DataSingleton.unlockedSkillList. Each
    /// effect object is created the first time its skill is unlocked and only switched on or off
    /// afterwards, so this can run again whenever unlocks change. PURPLE takes priority over CYAN
    /// for the charge time.
    /// </summary>
    public void UpdatePlayerSkillMaxChargeTime()
    {
        bool skillIsUnlocked = true;

        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.PURPLE))
        {
            PlayerSkillCurrentMaxCharge = playerData.playerDecoyData.decoySkillChargeTime;
            // With PURPLE unlocked but CYAN locked, a charge already held as cyan is cleared
            // through the input handler.
            if (!DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.CYAN))
            {
                if (PlayerCurrentChargedSkill == PlayerChargedSkills.cyan)
                {
                    InputHandler.ResetCurrentChargeTime();
                }
            }
        }
        else if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.CYAN))
        {
            PlayerSkillCurrentMaxCharge = playerData.playerBowData.bowSkillChargeTime;
        }
        else
        {
            // With no charged skill unlocked, any charge in progress is cleared and the charge
            // effect is hidden below.
            InputHandler.ResetCurrentChargeTime();
            skillIsUnlocked = false;
        }


        if (skillIsUnlocked)
        {
            if (FindObjectOfType<PlayerChargeAttackVfxScript>(true) != null)
            {
                // An existing charge effect is switched back on only while no charged skill is
                // held.
                if (PlayerCurrentChargedSkill == PlayerChargedSkills.none)
                {
                    FindObjectOfType<PlayerChargeAttackVfxScript>(true).gameObject.SetActive(true);
                }
            }
            else
            {
                // The new effect is parented to playerPositionVirtual with the player's current Y
                // rotation, so it follows the player and starts facing the same way.
                Instantiate(playerData.vFXplayerChargedSkillsObj, playerPositionVirtual.position, Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0), playerPositionVirtual);
            }
        }
        else
        {
            if (FindObjectOfType<PlayerChargeAttackVfxScript>(true) != null)
            {
                FindObjectOfType<PlayerChargeAttackVfxScript>(true).gameObject.SetActive(false);
            }
        }



        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.RED))
        {
            if (FindObjectOfType<PlayerScytheVfxScript>(true) != null)
            {
                FindObjectOfType<PlayerScytheVfxScript>(true).gameObject.SetActive(true);
            }
            else
            {
                Instantiate(playerData.vFXplayerScytheSkillObj, playerPositionVirtual.position, Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0), playerPositionVirtual);
            }
        }
        else
        {
            // This lookup leaves out inactive objects. A scythe effect that is already hidden is
            // not found, so it is neither interrupted nor hidden again.
            if (FindObjectOfType<PlayerScytheVfxScript>() != null)
            {
                InterruptScytheReady(false);
                FindObjectOfType<PlayerScytheVfxScript>(true).gameObject.SetActive(false);
            }
        }

        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.BLUE))
        {
            if (FindObjectOfType<PlayerSpearVfxScript>(true) != null)
            {
                FindObjectOfType<PlayerSpearVfxScript>(true).gameObject.SetActive(true);
            }
            else
            {
                Instantiate(playerData.vFXplayerSpearSkillObj, playerPositionVirtual.position, Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0), playerPositionVirtual);
                // The spear sound instance is created only alongside the first spear effect, and
                // placed at the player's transform once.
                if (!spearEventInstance.isValid())
                {
                    spearEventInstance = AudioSingletonScript.Instance.CreateEventInstance(fmodEventsData.playerSpear_Attack);
                    spearEventInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject.transform));
                }
            }
        }
        else
        {
            if (FindObjectOfType<PlayerSpearVfxScript>(true) != null)
            {
                FindObjectOfType<PlayerSpearVfxScript>(true).gameObject.SetActive(false);
            }
        }

        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.GREEN))
        {

            if (greenSkillScript != null)
            {
                greenSkillScript.gameObject.SetActive(true);
            }
            else
            {
                // The local offset is mirrored by facing. For example, position (10, 2), offsets
                // (1, 0.5) and FacingDirection -1 spawn the frog at (9, 2.5).
                Vector2 workVector = new Vector2(playerPositionVirtual.position.x + playerData.playerRegenerationData.regenerationObjOffsets.x * FacingDirection, playerPositionVirtual.position.y + playerData.playerRegenerationData.regenerationObjOffsets.y);
                PlayerFrogSpawned = true;
                // A newly spawned frog starts with its prepare progress already full.
                RegenerationPrepareProgress = playerData.playerRegenerationData.regenerationPrepareDuration;
                greenSkillScript = Instantiate(playerData.playerRegenerationData.regenerationObj, workVector, Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0)).GetComponent<PlayerGreenSkillScript>();
            }
        }
        else
        {
            if (greenSkillScript != null)
            {
                greenSkillScript.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Function that starts the whole enter arena cinematic, with the first parameter playing a key role for direction definition. The -1 value means to act as if the button "left" was being pressed, 1 acts as if the button "right" was being pressed, and finally 0 acts as if absolutely no button is being pressed.
    /// </summary>
    /// <param name="direction"></param>
    /// <param name="duration"></param>
    /// <param name="changeToIntroState"></param>
    public void StartPlayerEnterArenaCinematic(int direction, float duration, bool changeToIntroState)
    {
        // Both EndCinematic and the optional intro change are scheduled by Invoke with the same
        // duration. For example, a direction of 5 is clamped to 1 before it becomes Xinput.
        GameMaster.GameplayInputsAreActive = false;
        direction = Mathf.Clamp(direction, -1, 1);
        CinematicActive = true;
        Xinput = direction;

        Invoke("EndCinematic", duration);


        if (changeToIntroState)
        {
            Invoke("ChangePlayerStateToIntro", duration);

            // Boss entrance calls are scheduled only when this kami differs from the last
            // attempted one. A retry of the same boss skips them.
            if (DataSingleton.Instance.CurrentKami != DataSingleton.Instance.LastKamiFightAttempt)
            {
                #region BOSS EXECUTIONS

                if (DataSingleton.Instance.CurrentKami == DataSingleton.Kami.RED)
                {
                    // Each branch calls its boss method by name through Invoke, using the delay
                    // from that boss's data. It expects the matching boss to be present in the
                    // scene.
                    BossRed callBossRedInvokeEnterArena = FindObjectOfType<BossRed>();
                    callBossRedInvokeEnterArena.Invoke("EnterArena", callBossRedInvokeEnterArena.bossRedData.enterArenaDelay);
                }

                else if (DataSingleton.Instance.CurrentKami == DataSingleton.Kami.JADE)
                {
                    BossCrimson callBossCrimsonInvokeEnterArena = FindObjectOfType<BossCrimson>();
                    callBossCrimsonInvokeEnterArena.Invoke("EnterArena", callBossCrimsonInvokeEnterArena.bossCrimsonData.enterArenaDelay);
                }
                else if (DataSingleton.Instance.CurrentKami == DataSingleton.Kami.ORANGE)
                {
                    BossOrange callBossOrangeIntroSurgeShield = FindObjectOfType<BossOrange>();
                    callBossOrangeIntroSurgeShield.Invoke("IntroSurgeShield", callBossOrangeIntroSurgeShield.bossOrangeData.introSurgeShieldDelay);
                }

                #endregion

            }
        }

        // The state machine can still be null here if this runs before Awake.
        if (StateMachine != null && StateMachine.CurrentState == FoxState)
        {
            FoxState.InbetweenEndStopRunning();
        }
    }

    /// <summary>
    /// On a first attempt against this kami, this may play the intro commentary, records the
    /// attempt and enters IntroState. On a retry it skips the intro, resumes the clock and inputs
    /// with the boss bar placed on the HUD, and goes straight to idle.
    /// </summary>
    public void ChangePlayerStateToIntro()
    {
        if (DataSingleton.Instance.CurrentKami != DataSingleton.Instance.LastKamiFightAttempt)
        {
            // Outside Demo the commentary always plays. In Demo it plays only while fewer than
            // three kami are defeated, so a defeated list of count 3 gets none.
            if (DataSingleton.CurrentGameMode != DataSingleton.GameMode.Demo || (DataSingleton.defeatedKamiList != null && DataSingleton.defeatedKamiList.Count < 3))
            {
                FindObjectOfType<KamiDialogueManagerScript>().ActivateFightIntroCommentary();
            }

            //comment: this checks if the boss was killed, if the boss was killed and attempted again LastKamiFightAttempt will equal to currentKami, making the audio not play
            DataSingleton.Instance.LastKamiFightAttempt = DataSingleton.Instance.CurrentKami;
            // The attempt is saved as the enum's integer value written as a string.
            gameMaster.GameData.currentGameDataDictionary["lastKamiAttempt"] = ((int)DataSingleton.Instance.LastKamiFightAttempt).ToString();

            StateMachine.ChangeState(IntroState);
        }
        else
        {
            ResumeClockAndInputs(true);

            StateMachine.ChangeState(IdleState);
            currentBossIntroEffectObj.InvokeDisableEvent();
        }
    }

    /// <summary>
    /// Ends the cinematic flag and makes the arena entries solid.
    /// </summary>
    public void EndCinematic()
    {
        CinematicActive = false;
        if (arenaEntranceCollider != null)
        {
            for (int i = 0; i < arenaEntranceCollider.Length; i++)
            {
                arenaEntranceCollider[i].isTrigger = false;
            }

        }

        // Only the YELLOW fight re-enables inputs here. For other kami the inputs stay off at this
        // point.
        if (DataSingleton.Instance.CurrentKami == DataSingleton.Kami.YELLOW)
        {
            GameMaster.GameplayInputsAreActive = true;
        }

    }
    #endregion UP FRONT SETUP

    /// <summary>
    /// Reads index 0 of the shared target list, so that list must be non-empty. Awake's insert
    /// ensures that unless something removes it later.
    /// </summary>
    private void Update()
    {
        PlayerIsCurrentEnemyTarget = GameMaster.CurrentTargetForEnemiesList[0] == playerPositionVirtual.transform;
        StateMachine.CurrentState.LogicUpdate();

        speedX = rb.velocity.x;
        speedY = rb.velocity.y;
    }

    /// <summary>
    /// The grounded height is recorded after the state's physics step, so it reflects any grounding
    /// changes that step made.
    /// </summary>
    private void FixedUpdate()
    {
        StateMachine.CurrentState.PhysicsUpdate();

        if (IsGrounded)
        {
            LastPlayerGroundedPositionY = transform.position.y;
        }

    }

    #region PSYCHICS UPDATE -> VELOCITY/CSPEED, BOOLEANS, COLLIDER TRIGGERS

    #region VELOCITIES
    /// <summary>
    /// "Zero" keeps the global push speed on X. Standing still while pushed therefore still moves
    /// with the push.
    /// </summary>
    public void SetVelocityZero()
    {
        if (!IsSufferingVariableKnockback)
        {
            workVector.Set(CurrentGlobalPushSpeed, 0);
            rb.velocity = workVector;
        }

    }
    public void SetVelocityX(float velocity)
    {
        if (!IsSufferingVariableKnockback)
        {
            workVector.Set(velocity + CurrentGlobalPushSpeed, rb.velocity.y);
            rb.velocity = workVector;
        }

    }
    public void SetVelocityY(float velocity)
    {
        if (!IsSufferingVariableKnockback)
        {
            // Vertical speed is scaled by the square root of the global speed multiplier, which
            // pairs with gravity scaled by the multiplier itself.
            workVector.Set(rb.velocity.x, velocity * Mathf.Sqrt(PlayerCurrentGlobalSpeedMultiplier));
            rb.velocity = workVector;
        }
    }
    public void SetVelocityXAndY(float velocityX, float velocityY)
    {

        if (!IsSufferingVariableKnockback)
        {
            workVector.Set(velocityX + CurrentGlobalPushSpeed, velocityY * Mathf.Sqrt(PlayerCurrentGlobalSpeedMultiplier));
            rb.velocity = workVector;
        }

    }
    /// <summary>
    /// Same as SetVelocityXAndY, but without the push term added to X.
    /// </summary>
    public void SetVelocityXAndYIgnoringGlobalPush(float velocityX, float velocityY)
    {
        if (!IsSufferingVariableKnockback)
        {
            workVector.Set(velocityX, velocityY * Mathf.Sqrt(PlayerCurrentGlobalSpeedMultiplier));
            rb.velocity = workVector;
        }

    }
    #endregion

    #region BOOLEANS AND TRIGGERS
    /// <summary>
    /// Turning detection off makes the boss collider a trigger and ends any push. Turning it on
    /// only clears the flag, and leaves isTrigger for HandlePlayerBossCollision to manage.
    /// </summary>
    public void SetPlayerDetectBossCollisionTo(bool active)
    {
        DoNotCheckForBossCollision = !active;
        if (!active)
        {
            playerBossCollider.isTrigger = true;
            IsBeingPushedFromBossCollider = false;
        }
    }

    /// <summary>
    /// Handles overlap between the boss collider and the current opposing collider, which needs an
    /// ICharacterCollision that is not ignoring collisions. The push direction is chosen once per
    /// contact. After that, every call keeps the collider a trigger and sets X velocity to the push
    /// speed directly, bypassing the knockback guard.
    /// </summary>
    public void HandlePlayerBossCollision()
    {
        if (GameMaster.CurrentOpposingCollider != null && Physics2D.IsTouchingLayers(playerBossCollider, playerData.whatIsBossPlayerCollider))
        {
            ICharacterCollision opponentActiveInteraction = GameMaster.CurrentOpposingCollider.gameObject.GetComponent<ICharacterCollision>();
            if (opponentActiveInteraction != null && !opponentActiveInteraction.IgnoreCollision)
            {
                if (!IsBeingPushedFromBossCollider)
                {
                    // A push starts only when one of the two colliders is already a trigger. With
                    // both solid, no push begins.
                    if (playerBossCollider.isTrigger || GameMaster.CurrentOpposingCollider.isTrigger)
                    {
                        IsBeingPushedFromBossCollider = true;

                        // Walls take precedence: a wall on the left pushes right, and a wall on
                        // the right pushes left. Otherwise the player is pushed away from the
                        // opponent's centre. For example, player x 3 and boss centre 5 give -1.
                        if (CheckIfNearWallLeft(true))
                        {
                            PushDirection = 1;
                        }
                        else if (CheckIfNearWallRight(true))
                        {
                            PushDirection = -1;
                        }
                        else if (transform.position.x > GameMaster.CurrentOpposingCollider.bounds.center.x)
                        {
                            PushDirection = 1;
                        }
                        else
                        {
                            PushDirection = -1;
                        }
                    }
                }
                if (IsBeingPushedFromBossCollider)
                {
                    if (StateMachine.CurrentState == IdleState || StateMachine.CurrentState == RunState || StateMachine.CurrentState == InAirState)
                    {
                        anim.SetBool("pushed", true);
                        anim.SetBool("run", false);
                        anim.SetBool("idle", false);
                        anim.SetBool("wallSlide", false);
                        // backPush is set when the push direction equals FacingDirection.
                        anim.SetBool("backPush", PushDirection == FacingDirection);
                    }
                    playerBossCollider.isTrigger = true;
                    rb.velocity = new Vector2(playerData.insideEnemyPushVector.x * PushDirection, rb.velocity.y);
                }

            }


        }
        else
        {
            IsBeingPushedFromBossCollider = false;
            anim.SetBool("pushed", false);
            if (StateMachine.CurrentState == IdleState)
            {
                if (Mathf.Abs(CurrentGlobalPushSpeed) >= playerData.globalPushMinSpeedForAnimation)
                {
                    int forwardDirection;
                    if (CurrentGlobalPushSpeed > 0)
                    {
                        forwardDirection = 1;
                    }
                    else
                    {
                        forwardDirection = -1;
                    }

                    anim.SetBool("backPush", forwardDirection == FacingDirection);
                    anim.SetBool("pushed", true);
                    anim.SetBool("idle", false);
                }
                else
                {
                    anim.SetBool("pushed", false);
                    anim.SetBool("idle", true);
                }

            }
            else if (StateMachine.CurrentState == RunState)
            {
                anim.SetBool("run", true);
            }


            // The boss collider goes back to solid whenever there is no active contact.
            playerBossCollider.isTrigger = false;
        }
    }

    /// <summary>
    /// Grounds the player only when the ground collider touches ground layers, the state is not
    /// head stomp or hurt, vertical speed is below the air threshold, and the contact point sits at
    /// the collider's bottom. For example, with centre y 1 and extents 0.5, the limit is 0.55: a
    /// floor point at 0.5 passes and a wall point at 0.9 fails.
    /// </summary>
    public void VerifyIfGrounded(Collider2D collider)
    {

        if (Physics2D.IsTouchingLayers(playerGroundCollider, playerData.whatIsGround) && StateMachine.CurrentState != HeadStompState && StateMachine.CurrentState != HurtState && Mathf.Abs(rb.velocity.y) < playerData.minimumSpeedYtoTransitionToAirState)
        {

            if (collider.ClosestPoint(playerGroundCollider.bounds.center).y <= playerGroundCollider.bounds.center.y - playerGroundCollider.bounds.extents.y + 0.05f)
            {
                IsGrounded = true;
                // Landing ends a drop-down knockback early instead of waiting out its duration.
                if (dropDownKnockback == true)
                {
                    EndPlayerVariableKnockback();
                }
            }
        }

    }
    /// <summary>
    /// A stomp needs the player falling or still in the air, with the other collider's nearest
    /// point within headStompDistanceFromTop of the bottom of the player's boss collider. For
    /// example, with the bottom at y 4 and distance 0.2, a point at 4.1 counts and one at 4.5 does
    /// not.
    /// </summary>
    public void VerifyIfShouldHeadStomp(Collider2D collider)
    {

        if (!IsGrounded && rb.velocity.y <= 0)
        {
            if (collider.ClosestPoint(playerBossCollider.bounds.center).y <= (playerBossCollider.bounds.center.y - playerBossCollider.bounds.extents.y) + playerData.headStompDistanceFromTop)
            {
                ShouldHeadStomp = true;
            }
            else
            {
                ShouldHeadStomp = false;
            }
        }
        else
        {
            ShouldHeadStomp = false;
        }
    }

    /// <summary>
    /// A ledge grab needs no active knockback, a vertical speed of at most 0.1, the upper
    /// ledgeCheck ray missing and the lower frontCheck ray hitting, both toward FacingDirection.
    /// </summary>
    public bool VerifyIfShouldLedgeGrab()
    {
        if (!IsSufferingVariableKnockback && rb.velocity.y <= 0.1f && !CheckIfTouchingLedgeTop() && CheckIfTouchingLedgeBottom())
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    public bool CheckIfInsideGround()
    {

        // The overlap box is the ground collider's size plus insideCheckAddedSize, centred on that
        // collider, so a positive added size detects ground slightly beyond its edges.
        Vector2 workVector = new Vector2(playerGroundCollider.bounds.size.x + playerData.insideCheckAddedSize.x, playerGroundCollider.bounds.size.y + playerData.insideCheckAddedSize.y);
        if (Physics2D.OverlapBox(playerGroundCollider.bounds.center, workVector, 0, playerData.whatIsGround))
        {
            return true;
        }
        else
        {
            return false;
        }


    }

    /// <summary>
    /// Together with CheckIfTouchingLedgeTop, these two rays of the same length, cast from
    /// different heights, detect a ledge edge.
    /// </summary>
    public bool CheckIfTouchingLedgeBottom()
    {
        if (Physics2D.Raycast(frontCheck.position, Vector2.right * FacingDirection, playerData.wallCheckLength, playerData.whatIsGround))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool CheckIfTouchingLedgeTop()
    {

        if (Physics2D.Raycast(ledgeCheck.position, Vector2.right * FacingDirection, playerData.wallCheckLength, playerData.whatIsGround))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool CheckIfNearBoss()
    {

        if (Physics2D.Raycast(frontCheck.position, Vector2.right * FacingDirection, playerData.nearBossCheckLength, playerData.whatIsBoss))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool CheckIfNearGround()
    {

        // Uses the blink skill's near-ground distance, cast straight down from groundCheck.
        if (Physics2D.Raycast(groundCheck.position, Vector2.down, playerData.playerFlashData.blinkNearGroundMaxDistance, playerData.whatIsGround))
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// The base distance is the boss collider's width. With the flag set, each boss collider hit
    /// can lengthen it: an overlapping boss gives the gap between left edges, otherwise the centre
    /// distance plus the width. The final ground ray starts at transform.position. For example,
    /// width 1 and a non-overlapping boss 2 away give a 3-unit wall check.
    /// </summary>
    public bool CheckIfNearWallLeft(bool increaseRaycastByEnemiesHit)
    {

        float raycastDistance = playerBossCollider.bounds.size.x;
        float checkDistance = raycastDistance;
        float offsetDistance;
        Vector2 workVector = new Vector2(playerBossCollider.bounds.center.x + playerBossCollider.bounds.extents.x, playerBossCollider.bounds.center.y);
        if (increaseRaycastByEnemiesHit)
        {
            RaycastHit2D[] hits = Physics2D.RaycastAll(workVector, Vector2.left, raycastDistance, playerData.whatIsBoss);

            foreach (RaycastHit2D hit in hits)
            {

                if (hit.collider.OverlapPoint(playerBossCollider.ClosestPoint(hit.collider.bounds.center)))
                {
                    offsetDistance = Mathf.Abs((hit.collider.bounds.center.x - hit.collider.bounds.extents.x) - (playerBossCollider.bounds.center.x - playerBossCollider.bounds.extents.x));
                }
                else
                {
                    offsetDistance = Mathf.Abs(hit.collider.bounds.center.x - playerBossCollider.bounds.center.x) + raycastDistance;
                }

                if (offsetDistance > checkDistance)
                {
                    checkDistance = offsetDistance;
                    Physics2D.RaycastAll(workVector, Vector2.left, checkDistance, playerData.whatIsBoss);
                }


            }
        }

        if (Physics2D.Raycast(transform.position, Vector2.left, checkDistance, playerData.whatIsGround))
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// Mirror of CheckIfNearWallLeft: the same distance growth, but boss hits are gathered and
    /// ground is checked toward the right.
    /// </summary>
    public bool CheckIfNearWallRight(bool increaseRaycastByEnemiesHit)
    {

        float raycastDistance = playerBossCollider.bounds.size.x;
        float checkDistance = raycastDistance;
        float offsetDistance;
        Vector2 workVector = new Vector2(playerBossCollider.bounds.center.x + playerBossCollider.bounds.extents.x, playerBossCollider.bounds.center.y);
        if (increaseRaycastByEnemiesHit)
        {
            RaycastHit2D[] hits = Physics2D.RaycastAll(workVector, Vector2.right, raycastDistance, playerData.whatIsBoss);

            foreach (RaycastHit2D hit in hits)
            {

                if (hit.collider.OverlapPoint(playerBossCollider.ClosestPoint(hit.collider.bounds.center)))
                {
                    offsetDistance = Mathf.Abs((hit.collider.bounds.center.x - hit.collider.bounds.extents.x) - (playerBossCollider.bounds.center.x - playerBossCollider.bounds.extents.x));
                }
                else
                {
                    offsetDistance = Mathf.Abs(hit.collider.bounds.center.x - playerBossCollider.bounds.center.x) + raycastDistance;
                }

                if (offsetDistance > checkDistance)
                {
                    checkDistance = offsetDistance;
                    Physics2D.RaycastAll(workVector, Vector2.right, checkDistance, playerData.whatIsBoss);
                }


            }
        }

        if (Physics2D.Raycast(transform.position, Vector2.right, checkDistance, playerData.whatIsGround))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    #endregion

    #region FLIPS
    /// <summary>
    /// runModifier is set before the Flip call. Zero input never flips, and matching input leaves
    /// facing unchanged.
    /// </summary>
    public void CheckIfShouldFlip(int xInput)
    {

        if (xInput != 0 && xInput != FacingDirection)
        {
            anim.SetInteger("runModifier", 99);
            Flip();
        }
    }

    /// <summary>
    /// Checks both sides whatever the facing. By C# precedence the test reads (right pair) || (left
    /// pair), and each pair needs two rays on the same side to hit ground. Boss walls count only
    /// while BossOrange.allowWallJumpOnBoss is set, and use groundCheck as the second origin.
    /// </summary>
    public bool CheckIfCanWallJump()
    {
        bool canWallJump = false;

        if (Physics2D.Raycast(playerPositionVirtual.position, Vector2.right, playerData.wallJumpCheckLength, playerData.whatIsGround) && Physics2D.Raycast(ledgeCheck.position, Vector2.right, playerData.wallJumpCheckLength, playerData.whatIsGround) || Physics2D.Raycast(playerPositionVirtual.position, Vector2.left, playerData.wallJumpCheckLength, playerData.whatIsGround) && Physics2D.Raycast(ledgeCheck.position, Vector2.left, playerData.wallJumpCheckLength, playerData.whatIsGround))
        {
            canWallJump = true;
        }
        else if (BossOrange.allowWallJumpOnBoss)
        {
            if (Physics2D.Raycast(playerPositionVirtual.position, Vector2.right, playerData.wallJumpCheckLength, playerData.whatIsBossPlayerCollider) && Physics2D.Raycast(groundCheck.position, Vector2.right, playerData.wallJumpCheckLength,playerData.whatIsBossPlayerCollider) || Physics2D.Raycast(playerPositionVirtual.position, Vector2.left, playerData.wallJumpCheckLength, playerData.whatIsBossPlayerCollider) && Physics2D.Raycast(groundCheck.position, Vector2.left, playerData.wallJumpCheckLength, playerData.whatIsBossPlayerCollider))
            {
                canWallJump = true;
            }
        }


        return canWallJump;

    }

    /// <summary>
    /// Needs the rigidbody touching ground layers plus the frontCheck and groundCheck rays both
    /// hitting toward FacingDirection.
    /// </summary>
    public bool CheckIfCanWallSlide()
    {
        if (rb.IsTouchingLayers(playerData.whatIsGround) && CheckIfTouchingLedgeBottom() && Physics2D.Raycast(groundCheck.position, Vector2.right * FacingDirection, playerData.wallJumpCheckLength, playerData.whatIsGround))
        {
            return true;
        }
        else
        {
            return false;
        }

    }
    #endregion
    #endregion

    #region MISCELLANEOUS ANIMATION FUNCTIONS

    /// <summary>
    /// Animation events reach the current state only while that state does not report that it is
    /// exiting. A late event from the previous clip is therefore dropped.
    /// </summary>
    public void AnimationTrigger()
    {
        if (!StateMachine.CurrentState.ReturnIfExitingState())
        {
            StateMachine.CurrentState.AnimationTrigger();
        }

    }

    public void AnimationFinishTrigger()
    {

        if (!StateMachine.CurrentState.ReturnIfExitingState())
        {
            StateMachine.CurrentState.AnimationFinishTrigger();
        }
    }




    public void SetAddedSpriteRendererFlipXToTrue()
    {
        PlayerAddedSpriteRenderer.flipX = true;
    }
    public void SetAddedSpriteRendererFlipXToFalse()
    {
        PlayerAddedSpriteRenderer.flipX = false;
    }

    /// <summary>
    /// The knockback runs straight down at the drop-down speed with a constant zero curve. The
    /// direction 2 multiplies only X, which is 0 here, so it has no effect. The flag is set after
    /// the call because StartVariableKnockback clears it.
    /// </summary>
    public void DropDownOnPlatform()
    {
        SetBasicMovementBoostTo(false);
        DropDownPlatformScript.SetPlatformColliderToTrigger();
        StartVariableKnockback(playerData.dropDownOnPlatformVelocityY, Vector2.down, 2, playerData.dropDownOnPlatformDuration, AnimationCurve.Constant(0, 0, 1));

        dropDownKnockback = true;
    }



    #endregion

    #region COLLISIONS
    /// <summary>
    /// Enter, stay and exit all run the same grounding check, but only for the ground layer and
    /// only while not grounded.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!IsGrounded && collision.collider.gameObject.layer == (int)GameMaster.Layers.GroundLayer)
        {
            VerifyIfGrounded(collision.collider);
        }
    }
    private void OnCollisionStay2D(Collision2D collision)
    {

        if (!IsGrounded && collision.collider.gameObject.layer == (int)GameMaster.Layers.GroundLayer)
        {
            VerifyIfGrounded(collision.collider);
        }

    }
    private void OnCollisionExit2D(Collision2D collision)
    {
        if (!IsGrounded && collision.collider.gameObject.layer == (int)GameMaster.Layers.GroundLayer)
        {
            VerifyIfGrounded(collision.collider);
        }
    }

    /// <summary>
    /// The drop-down flag follows the player's presence inside any trigger tagged
    /// TriggerForDropDownTag.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.CompareTag("TriggerForDropDownTag"))
        {
            IsOnDropDownPlatformTrigger = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("TriggerForDropDownTag"))
        {
            IsOnDropDownPlatformTrigger = false;
        }
    }
    #endregion

    #region ANIMATION OBJ INSTANTIATES AND MORE
    public void ActivateSlamRock()
    {
        // The Vector3 is converted to a Vector2 on assignment, and the X offset is mirrored by
        // facing.
        Vector2 workVector = new Vector3(transform.position.x + playerData.playerSlamData.slamObjOffsets.x * FacingDirection, transform.position.y + playerData.playerSlamData.slamObjOffsets.y, 0f);

        ActivateObjectFromPool(playerData.playerSlamData.slamDamageObj, workVector, Quaternion.Euler(Vector3.zero));
    }

    public void InstantiateShieldBreak()
    {
        // The Z angle comes from the shield state's current guard-break angle.
        Instantiate(playerData.playerShieldData.shieldGuardBreakObject, auxTransform.position, Quaternion.Euler(0, transform.rotation.eulerAngles.y, ShieldState.guardBreakCurrentAngle));
    }

    public void InstantiateSmokeInRun()
    {

        // CanSmoke is cleared on every call, including when the surface parameter check skips the
        // smoke, so each run step allows at most one puff.
        if (RunState.CanSmoke && AudioSingletonScript.Instance.CheckGlobalParameterByName(AudioSingletonScript.Instance.surfaceMaterialParameterString) != 2)
        {
            Vector2 workVector = new Vector2(groundCheck.position.x + playerData.vFXsmokeRunOffset.x * FacingDirection, groundCheck.position.y + playerData.vFXsmokeRunOffset.y);
            ActivateObjectFromPool(playerData.vFXsmokeRun, workVector, Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0));
        }

        RunState.CanSmoke = false;

    }

    public void InstantiateSmokeAfterDodge()
    {
        // The X offset is negated so the smoke appears behind the player, with the rotation turned
        // 180 degrees to match.
        Vector2 workVector = new Vector2(auxTransform.position.x + playerData.vFXsmokeRunOffset.x * FacingDirection * -1f, auxTransform.position.y + playerData.vFXsmokeRunOffset.y);
        ActivateObjectFromPool(playerData.vFXsmokeRun, workVector, Quaternion.Euler(0, transform.rotation.eulerAngles.y + 180, 0));
    }

    public void InstantiateSmokeInWallSlide()
    {
        Vector2 workVector = new Vector2(playerGroundCollider.transform.position.x + playerGroundCollider.bounds.extents.x * FacingDirection, playerGroundCollider.transform.position.y + playerGroundCollider.bounds.extents.y);
        // Parented to the rigidbody's transform, so the smoke slides with the player down the
        // wall.
        ActivateObjectFromPool(playerData.vFXsmokeWallSlide, workVector, Quaternion.Euler(0, transform.rotation.eulerAngles.y - 180, 0), rb.transform);
    }

    public void InstantiateSoftLandSmoke()
    {
        if (AudioSingletonScript.Instance.CheckGlobalParameterByName(AudioSingletonScript.Instance.surfaceMaterialParameterString) != 2)
        {
            Vector2 workVector = new Vector2(groundCheck.position.x + playerData.vFXsmokeLandingOffset.x * FacingDirection, groundCheck.position.y + playerData.vFXsmokeLandingOffset.y);
            ActivateObjectFromPool(playerData.vFXsmokeLanding, workVector, Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0));
        }

    }
    public void InstantiateInbetweenRippleStep()
    {
        Vector2 workVector = new Vector2(auxTransform.position.x + playerData.inbetweenRipplesOffset.x * FacingDirection, auxTransform.position.y + playerData.inbetweenRipplesOffset.y);
        // Ripples are instantiated directly, not taken from the pool.
        Instantiate(playerData.inbetweenRippleStep, workVector, Quaternion.Euler(0f, 0f, 0f));
    }
    public void InstantiateInbetweenRippleIdle()
    {
        Vector2 workVector = new Vector2(auxTransform.position.x + playerData.inbetweenRipplesOffset.x * FacingDirection, auxTransform.position.y + playerData.inbetweenRipplesOffset.y);
        Instantiate(playerData.inbetweenRippleIdle, workVector, Quaternion.Euler(0f, 0f, 0f));
    }

    #endregion

    /// <summary>
    /// Measures the wall distance, then casts down from ledge height at points 0.01 past and 0.01
    /// short of the wall, keeping the shorter drop as the top surface. For example, with xDistance
    /// 0.3, ledge y 5 and drops of 0.4 and 2.0, the corner is at y 4.6. A missed ray reports
    /// distance 0.
    /// </summary>
    public Vector2 DetermineCornerPosition()
    {

        float xDistance = Physics2D.Raycast(frontCheck.position, Vector2.right * FacingDirection, playerData.wallCheckLength, playerData.whatIsGround).distance;

        workVector.Set((xDistance + 0.01f) * FacingDirection, 0f);
        float yDisPositive = Physics2D.Raycast(ledgeCheck.position + (Vector3)(workVector), Vector2.down, 99, playerData.whatIsGround).distance;

        workVector.Set((xDistance - 0.01f) * FacingDirection, 0f);
        float yDisNegative = Physics2D.Raycast(ledgeCheck.position + (Vector3)(workVector), Vector2.down, 99, playerData.whatIsGround).distance;

        if (yDisPositive < yDisNegative)
        {
            workVector.Set(frontCheck.position.x + (xDistance * FacingDirection), (ledgeCheck.position.y - yDisPositive));
        }
        else
        {
            workVector.Set(frontCheck.position.x + (xDistance * FacingDirection), (ledgeCheck.position.y - yDisNegative));
        }

        // The shared workVector is returned. Vector2 is a struct, so the caller receives a copy.
        return workVector;

    }

    /// <summary>
    /// Clearing the boost first makes a turn restart acceleration. The direction and the 180-degree
    /// Y rotation then change together.
    /// </summary>
    public void Flip()
    {
        if (BasicMovementBoost)
        {
            SetBasicMovementBoostTo(false);
        }
        FacingDirection *= -1;
        transform.Rotate(0f, 180f, 0f);

        LastFlipTime = Time.time;


    }




    /// <summary>
    /// Only the Y offset changes and the current X offset is kept. CurrentCameraYOffset is updated
    /// only when the framing transposer exists.
    /// </summary>
    public void ChangeCameraYOffsetTo(float offset)
    {
        if (CurrentVirtualCameraObject != null)
        {
            CinemachineFramingTransposer cameraFrameTransposer = CurrentVirtualCameraObject.GetComponent<CinemachineVirtualCamera>().GetCinemachineComponent<CinemachineFramingTransposer>();
            if (cameraFrameTransposer != null)
            {
                Vector2 offsetVector = new Vector2(cameraFrameTransposer.m_TrackedObjectOffset.x, offset);
                cameraFrameTransposer.m_TrackedObjectOffset = offsetVector;
                CurrentCameraYOffset = offset;
            }

        }


    }

    /// <summary>
    /// Disabling hits cancels any pending ResetVulnerability, so an older timer cannot end a newer
    /// invulnerability early.
    /// </summary>
    public void SetCanTakeHitTo(bool boolean)
    {
        CanTakeHit = boolean;
        if (!boolean)
        {
            CancelInvoke("ResetVulnerability");
        }
    }
    /// <summary>
    /// The tint is picked again on every call, so a scythe readied mid-blink shows its colour on
    /// the next fade change.
    /// </summary>
    public void SetPlayerMaterialBlinkFadeTo(float fadeAmount)
    {
        if (PlayerHasScytheReady)
        {
            playerMaterial.SetColor("_AddedColor", playerData.playerScytheData.playerMaterialColorScytheReady);
        }
        else
        {
            playerMaterial.SetColor("_AddedColor", Color.white);
        }

        playerMaterial.SetFloat("_AddedColorFade", fadeAmount);
    }
    public void GravityReset()
    {
        rb.gravityScale = PlayerDefaultGravityScale;
    }

    /// <summary>
    /// Depends on PlayerScytheVfxScript.instance, which appears once UpdatePlayerSkillMaxChargeTime
    /// has created the scythe effect for an unlocked RED.
    /// </summary>
    public void ReadyScythe()
    {
        PlayerScytheReadyStartTime = Time.time;
        PlayerHasScytheReady = true;
        PlayerScytheVfxScript.instance.SurgeScytheIndicator();
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerScytheIndicator, transform.position);
        gameMaster.QueueGamepadRumbleLinear(playerData.playerScytheData.scytheReadyRumbleIntensity.x, playerData.playerScytheData.scytheReadyRumbleIntensity.y, 0, 0, playerData.playerScytheData.scytheReadyRumbleDuration, 5);
    }

    /// <summary>
    /// Starts a blink from fade 0 with the curve clock at 0. States then drive the fade back up
    /// while PlayerMaterialIsBlinking is true.
    /// </summary>
    public void PlayerBlink()
    {
        SetPlayerMaterialBlinkFadeTo(0f);
        BlinkCurveTime = 0f;
        PlayerMaterialIsBlinking = true;
    }
    /// <summary>
    /// Ignored in invincibility mode or when dead, and processed only with no kami set, a killable
    /// boss or an active execution. In order: a shield parry or block stops the hit; otherwise a
    /// disabled CanTakeHit means a dodge; otherwise health or borrowed time takes the damage. Both
    /// result flags are written at the end.
    /// </summary>
    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider = null)
    {
        if (!GameMaster.InvencibilityMode && StateMachine.CurrentState != DeathState)
        {

            if (DataSingleton.Instance.CurrentKami == DataSingleton.Kami.nullKami || GameMaster.BossCanDie || BossRedExecutionMarkScript.currentExecutionState == BossRedExecutionMarkScript.RedExecutionMarkState.playerIsBeingExecuted)
            {
                int healthDamageHitIncrease = 0, rumbleHit = 0, amountInt = (int)amount;
                // Hyper armor applies only to one-point hits with more than one health left, BROWN
                // unlocked, and no red mark, knockback, stake hurt or shield break. For example,
                // amount 1 at health 3 qualifies; amount 2 does not.
                bool parry = false, debugHyperArmorMode = DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.BROWN) && hitEffect != HitEffectsScript.HitEffect.IgnorePlayerHyperArmor && !GameMaster.RedMarkOnPlayerIsActive && amountInt == 1 && PlayerHealth.PlayerCurrentHealth > 1 && !IsSufferingVariableKnockback && !PlayerHeadStompState.purpleStakesHurt && !IsShieldBreak;
                // Armor usage points are added only while a skill state is running that is neither
                // the dodge roll nor the stun.
                if (debugHyperArmorMode && StateMachine.CurrentState.usingSkill && StateMachine.CurrentState != DodgeRollState && StateMachine.CurrentState != StunnedState)
                {
                    GameMaster.playerStaticRef.IncreaseMostUsedSkillsTemporaryList(DataSingleton.Kami.BROWN, GameMaster.playerStaticRef.playerData.playerSlamData.slamUsagePointsHyperArmor);
                }
                if (StateMachine.CurrentState == ShieldState)
                {
                    // A shield covers hits from its own direction. A shield held at 2 also covers
                    // hits flagged as coming downward.
                    bool shieldIsFacingDirection = ShieldingDirection == direction || (ShieldingDirection == 2 && GameMaster.EnemyDownwardsHitOnPlayer);

                    if (ShieldState.CheckIfParryWindowIsActive())
                    {
                        // Inside the parry window, a parry-modifier shield catches hits from any
                        // direction.
                        if (shieldIsFacingDirection || ShieldState.currentShieldModifier == PlayerShieldState.ShieldModifier.parry)
                        {
                            IncreaseMostUsedSkillsTemporaryList(DataSingleton.Kami.ORANGE, playerData.playerShieldData.shieldUsagePointsDefend);
                            parry = true;
                            if (GameMaster.IsFightingBoss)
                            {
                                shieldParryCount++;
                            }

                            ShieldState.ParryWasPerformed();
                            PlayerShieldHitEffectScript.Parry = true;

                            PlayerShieldHitVfxScript.parry = true;
                            gameMaster.QueueShakeCamera(playerData.playerShieldData.shieldParryShakeIntensity, playerData.playerShieldData.shieldParryShakeDuration, 1);
                            gameMaster.QueueGamepadRumbleLinear(playerData.playerShieldData.shieldBlockRumbleIntensity.x, playerData.playerShieldData.shieldBlockRumbleIntensity.y, 0, 0, playerData.playerShieldData.shieldBlockRumbleDuration, 3);
                            if (ShieldingDirection == 2)
                            {
                                workVector.Set(transform.position.x + playerData.playerShieldData.shieldEffectOffsetsUp.x * FacingDirection, transform.position.y + playerData.playerShieldData.shieldEffectOffsetsUp.y);
                                ActivateObjectFromPool(playerData.playerShieldData.shieldHitObject, workVector, Quaternion.Euler(60f, 0f, Random.Range(0, 360)));
                            }
                            else
                            {
                                workVector.Set(transform.position.x + playerData.playerShieldData.shieldEffectOffsetsNeutral.x * FacingDirection, transform.position.y + playerData.playerShieldData.shieldEffectOffsetsNeutral.y);
                                ActivateObjectFromPool(playerData.playerShieldData.shieldHitObject, workVector, Quaternion.Euler(0f, -40f * FacingDirection, Random.Range(0, 360)));
                            }
                            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerShieldParry, playerPositionVirtual.transform.position);

                            if (DataSingleton.Instance.CurrentKami == DataSingleton.Kami.BLUE)
                            {
                                if (bossBlueReferenceForParries == null)
                                {
                                    bossBlueReferenceForParries = FindObjectOfType<BossBlue>();
                                }
                                // A parry during the BLUE fight lowers that boss's posture by its
                                // configured parry amount.
                                bossBlueReferenceForParries.ChangePosture(-bossBlueReferenceForParries.bossBlueData.playerParryPostureDamage);
                            }
                        }

                    }
                    else if (CanTakeHit && shieldIsFacingDirection)
                    {
                        IncreaseMostUsedSkillsTemporaryList(DataSingleton.Kami.ORANGE, playerData.playerShieldData.shieldUsagePointsDefend);
                        parry = true;
                        if (GameMaster.IsFightingBoss)
                        {
                            shieldBlockCount++;
                        }

                        if (hitEffect == HitEffectsScript.HitEffect.GuardBreakOnPlayer)
                        {
                            // A guard-break hit counts as 99, which forces the break branch
                            // whenever shield energy is 99 or less.
                            amountInt = 99;
                        }

                        // For example, with energy 3, a hit of 2 blocks and leaves 1. A hit of 3
                        // breaks the shield, freezes time briefly and leaves 0.
                        if (CurrentShieldEnergy <= amountInt)
                        {
                            ShieldState.ShieldBreak();
                            ShieldBreakTime = Time.time;
                            SetVelocityZero();
                            gameMaster.SlowGameTimeScaleForDuration(0f, 0.05f);
                            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerShieldGuardBreak, playerPositionVirtual.transform.position);
                            InstantiateShieldBreak();
                            gameMaster.QueueShakeCamera(playerData.playerShieldData.shieldBreakShakeIntensity, playerData.playerShieldData.shieldBreakShakeDuration, 50);
                            gameMaster.QueueGamepadRumbleLinear(playerData.playerShieldData.shieldBreakRumbleIntensity.x, playerData.playerShieldData.shieldBreakRumbleIntensity.y, 0, 0, playerData.playerShieldData.shieldBreakRumbleDuration, 50);

                        }
                        else
                        {
                            ShieldState.BlockWasPerformed();
                        }


                        CurrentShieldEnergy = Mathf.Clamp(CurrentShieldEnergy - amountInt, 0, playerData.playerShieldData.shieldMaxEnergy);
                        UpdateOrangeGemState();

                    }

                }

                if (!parry)
                {
                    // CanTakeHit false means the hit is dodged: the dodge counter rises, so
                    // HasTakenHit ends up false.
                    if (!CanTakeHit)
                    {
                        healthDamageHitIncrease++;
                        // The scythe readies at most once per dodge window, since canReadyScythe
                        // is consumed, and never during borrowed time.
                        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.RED) && PlayerDodgeRollState.canReadyScythe && !PetalsBorrowedTimeIsActive)
                        {
                            ReadyScythe();
                            PlayerDodgeRollState.canReadyScythe = false;
                        }


                        PlayerBlink();

                        if (StateMachine.CurrentState == DashState)
                        {
                            // Dash dodge points are awarded once per dash, guarded by the static
                            // dodgedAttack flag.
                            if (!PlayerDashState.dodgedAttack)
                            {
                                PlayerDashState.dodgedAttack = true;
                                IncreaseMostUsedSkillsTemporaryList(DataSingleton.Kami.YELLOW, playerData.playerFlashData.blinkUsagePointsDodge);
                            }

                        }

                    }
                    else
                    {


                        // Hyper armor skips clearing the charge, interrupting the scythe and
                        // turning around.
                        if (!debugHyperArmorMode)
                        {
                            InputHandler.ResetCurrentChargeTime(); // COMMENT: need to do, otherwise input's charging bug

                            if (PlayerHasScytheReady)
                            {
                                InterruptScytheReady(true);
                            }

                            // When the hit direction equals FacingDirection, the player flips so
                            // the two differ afterwards.
                            if (direction == FacingDirection)
                            {
                                Flip();
                            }
                        }


                        // For example, a 2-point hit normally takes 2 health. During borrowed time
                        // it instead removes petalsLostDurationPerHit * 2 seconds.
                        if (!PetalsBorrowedTimeIsActive)
                        {
                            PlayerHealth.ChangePlayerHealth(-amountInt);
                        }
                        else
                        {
                            PetalsBorrowedTimeRemainingDuration -= playerData.playerPetalsData.petalsLostDurationPerHit * amount;
                        }

                        if (GameMaster.IsFightingBoss && amountInt > 0)
                        {
                            DataSingleton.DamageTakenInCurrentRun += amountInt;
                        }

                        // Health still above 0 leads to the hurt or execution effects. Health at 0
                        // with PINK unlocked starts borrowed time instead.
                        if (PlayerHealth.PlayerCurrentHealth > 0)
                        {
                            rumbleHit = 1;
                            Vector2 workVector = new Vector2(transform.position.x + playerData.vFXplayerTookHitSplashSpawnPointOffset.x * FacingDirection, transform.position.y + playerData.vFXplayerTookHitSplashSpawnPointOffset.y);
                            // With a red mark on the player, a surviving hit starts the execution
                            // sequence instead of the usual hurt effects.
                            if (!GameMaster.RedMarkOnPlayerIsActive)
                            {
                                if (BossOrangeDevour)
                                {
                                    hurtGlow.transform.position = transform.position;

                                }
                                else
                                {
                                    hurtGlow.transform.position = workVector;
                                    if (debugHyperArmorMode)
                                    {
                                        ActivateObjectFromPool(playerData.playerSlamData.hyperArmorEffects, hurtGlow.transform.position, Quaternion.Euler(0f, 0f, 0f));
                                    }


                                }

                                hurtGlow.SetActive(true);

                                PlayerHurtPulsesScript.twoPlusDamage = amount > 1f;
                                if (debugHyperArmorMode)
                                {
                                    AudioSingletonScript.Instance.PlayOneShot(fmodEventsData.playerHyperArmorHurt, playerPositionVirtual.position);
                                }
                                else if (amount > 1f)
                                {
                                    AudioSingletonScript.Instance.PlayOneShot(fmodEventsData.playerHurtMore, playerPositionVirtual.position);
                                }
                                else
                                {
                                    AudioSingletonScript.Instance.PlayOneShot(fmodEventsData.playerHurt, playerPositionVirtual.position);
                                }


                                if (amount <= 1f)
                                {
                                    gameMaster.QueueShakeCamera(playerData.playerTook1DamageShakeIntensity, playerData.playerTook1DamageShakeDuration, 100);
                                    gameMaster.QueueGamepadRumbleLinear(playerData.playerTook1DamageRumbleIntensity.x, playerData.playerTook1DamageRumbleIntensity.y, 0, 0, playerData.playerTook1DamageRumbleDuration, 100);
                                }
                                else if (amount > 1f)
                                {
                                    gameMaster.QueueShakeCamera(playerData.playerTookMoreDamageShakeIntensity, playerData.playerTookMoreDamageShakeDuration, 100);
                                    gameMaster.QueueGamepadRumbleLinear(playerData.playerTookMoreDamageRumbleIntensity.x, playerData.playerTookMoreDamageRumbleIntensity.y, 0, 0, playerData.playerTookMoreDamageRumbleDuration, 100);
                                }



                                ActivateObjectFromPool(playerData.vFXplayerTookHitPulses, hurtGlow.transform.position, Quaternion.Euler(0f, 0f, 0f));

                                PlayerBlink();

                                // Hyper armor while in ImpactState freezes for 0.08 seconds. Every
                                // other hurt uses damageFreezeTime.
                                if (!debugHyperArmorMode || StateMachine.CurrentState != ImpactState)
                                {
                                    gameMaster.SlowGameTimeScaleForDuration(0f, playerData.damageFreezeTime);
                                }
                                else
                                {
                                    gameMaster.SlowGameTimeScaleForDuration(0f, 0.08f);
                                }

                                // Hyper armor grants a short invulnerability window, ended by the
                                // invoked ResetVulnerability.
                                if (debugHyperArmorMode)
                                {
                                    SetCanTakeHitTo(false);
                                    Invoke("ResetVulnerability", playerData.playerSlamData.hyperArmorInvulnerabilityTime);
                                }

                            }
                            else
                            {

                                // Pausing is disabled once the execution begins.
                                GameMaster.gameCanBePaused = false;

                                Vector2 executionMarkPosition = new Vector2(playerPositionVirtual.position.x + playerData.playerScytheData.scytheExecutionMarkOffsetsOnPlayer.x * FacingDirection, playerPositionVirtual.position.y + playerData.playerScytheData.scytheExecutionMarkOffsetsOnPlayer.y);

                                BossRedExecutionMarkScript.currentExecutionState = BossRedExecutionMarkScript.RedExecutionMarkState.playerIsBeingExecuted;
                                Instantiate(playerData.playerScytheData.scytheExecutionPrefabObj, executionMarkPosition, Quaternion.Euler(0f, 0f, 0f), playerPositionVirtual);
                                PlayerMaterialIsBlinking = false; // SHOULD BE AFTER THE "BLINK" CODE SO IT OVERWRITES IT AND NO SPRITE RENDER GLITCH
                                SetPlayerMaterialBlinkFadeTo(1f);


                            }

                            // Hurt is requested unless knockback is already running, except that
                            // shield state or a drop-down knockback still allow it. Hyper armor
                            // never requests it.
                            ShouldHurt = (!IsSufferingVariableKnockback || StateMachine.CurrentState == ShieldState || dropDownKnockback == true) && !debugHyperArmorMode;

                            playerSpriteRenderer.sprite = playerData.playerHurtSprite;


                            // A damaging hit outside borrowed time activates the jade gem when
                            // JADE is unlocked and records when that happened.
                            if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.JADE) && !PetalsBorrowedTimeIsActive)
                            {
                                PlayerJadeProjectileScript.jadeGemShouldBeActive = true;
                                PlayerJadeProjectileScript.lastJadeGemActivationTime = Time.time;
                                Instantiate(playerData.playerRetaliationData.jadeTookHitObj, hurtGlow.transform.position, Quaternion.Euler(0, 0, 0));
                            }
                        }
                        else if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.PINK))
                        {
                            // Borrowed time starts only once per activation. During a devour it
                            // starts with zero duration and without the pink gem break or health
                            // reset.
                            if (!PetalsBorrowedTimeIsActive)
                            {
                                PetalsBorrowedTimeIsActive = true;

                                if (!BossOrangeDevour)
                                {
                                    PetalsBorrowedTimeRemainingDuration = playerData.playerPetalsData.petalsBaseDuration;

                                    ShouldBeInPetalsState = true;

                                    PlayerHealth.hudManager.BreakPinkGem();
                                    PlayerHealth.SetPlayerHealth(1);
                                }
                                else
                                {
                                    PetalsBorrowedTimeRemainingDuration = 0;

                                }

                            }




                        }

                    }
                }

                // HasTakenHit is true for blocks, parries and damage, and false for dodges.
                // HasTakenDamage is true only when health stayed above 0 after damage.
                HasTakenHit = healthDamageHitIncrease == 0;
                HasTakenDamage = rumbleHit == 1;

                // The downward-hit flag is cleared after every processed hit, so it applies to a
                // single hit.
                GameMaster.EnemyDownwardsHitOnPlayer = false;

            }
            else
            {
                HasTakenHit = false;
                HasTakenDamage = false;
            }


        }
        else
        {
            HasTakenHit = false;
            HasTakenDamage = false;
        }

    }

    /// <summary>
    /// Stops both petals sounds at once, spawns the end particles and hides the overlay. The frog
    /// returns only if GREEN is unlocked and health is above 0.
    /// </summary>
    public void EndPetalsBorrowedTime()
    {
        petalsLoop.stop(FMOD.Studio.STOP_MODE.IMMEDIATE); petalsSnapshot.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);

        Instantiate(playerData.playerPetalsData.petalsParticlesEndObj, transform.position, Quaternion.Euler(0, 0, 0));

        PetalsBorrowedTimeIsActive = false;
        petalsHudOverlay.SetActive(false);
        if (PetalsParticlesRef != null)
        {
            PetalsParticlesRef.SetActive(false);
        }

        if (greenSkillScript != null)
        {
            if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.GREEN) && PlayerHealth.PlayerCurrentHealth > 0)
            {
                greenSkillScript.gameObject.SetActive(true);
            }

        }



    }

    public void InstantiateGameOverParticles()
    {
        Instantiate(playerData.vFXplayerGameOverParticles, playerPositionVirtual.position, Quaternion.Euler(0, 0, 0));
        AudioSingletonScript.Instance.PlayOneShot(fmodEventsData.playerDeathDissolve, transform.position);
    }

    /// <summary>
    /// Only records the start time and duration. Reading them against Time.time is left to the stun
    /// state.
    /// </summary>
    public void StartPlayerStun(float duration)
    {
        StunStartTime = Time.time;
        CurrentStunTime = duration;
    }

    public void EndPlayerStun()
    {
        CurrentStunTime = 0;
    }

    /// <summary>
    /// Creates the particle object on first use. It replays only when the skill colour changes or
    /// the effect is inactive. An active effect is disabled and turned back on 0.01 seconds later
    /// by Invoke, so it goes through a full disable and enable cycle. The colour index is the
    /// skill's enum value.
    /// </summary>
    public void PlaySkillNotAvailableEffect(DataSingleton.Kami skill)
    {
        if (skillNotAvailableEffect == null)
        {
            skillNotAvailableEffect = Instantiate(playerData.skillNotAvailableObj, playerPositionVirtual.position, Quaternion.Euler(Vector3.zero), playerPositionVirtual).GetComponent<ParticleSystem>();
        }

        if (skillNotAvailableEffect != null)
        {
            if (skill != skillNotAvailableLastColor || !skillNotAvailableEffect.gameObject.activeSelf)
            {
                skillNotAvailableLastColor = skill;
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerNotEnoughEnergy, playerPositionVirtual.transform.position);
                ParticleSystem.MainModule psMain = skillNotAvailableEffect.main;
                psMain.startColor = playerData.skillColorArray[(int)skill];
                if (skillNotAvailableEffect.gameObject.activeSelf)
                {
                    skillNotAvailableEffect.gameObject.SetActive(false);
                    Invoke("ActuallyPlaySkillNotAvailableEffect", 0.01f);
                }
                else
                {
                    ActuallyPlaySkillNotAvailableEffect();
                }


            }


        }

    }

    void ActuallyPlaySkillNotAvailableEffect()
    {
        skillNotAvailableEffect.gameObject.SetActive(true);
    }

    /// <summary>
    /// Does nothing unless RED is unlocked, and in that case needs the scythe effect instance to
    /// exist.
    /// </summary>
    public void InterruptScytheReady(bool instantFade)
    {
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.RED))
        {
            PlayerHasScytheReady = false;
            PlayerScytheVfxScript.instance.FadeScytheIndicator(instantFade);
        }
    }


    public Vector2 VariableKnockbackSpeed { get; private set; }
    public AnimationCurve VariableKnockbackCurve { get; private set; }
    /// <summary>
    /// Ignored when dead without borrowed time, or while in PetalsState. The angle is normalised
    /// and direction scales only X. For example, velocity 10, angle (1, 1) and direction -1 give
    /// about (-7.07, 7.07). The flag set here turns every velocity setter into a no-op.
    /// </summary>
    public void StartVariableKnockback(float velocity, Vector2 angle, int direction, float duration, AnimationCurve animationCurve = null)
    {
        if (PlayerHealth.PlayerCurrentHealth > 0 || PetalsBorrowedTimeIsActive)
        {
            if (StateMachine.CurrentState != PetalsState)
            {
                if (animationCurve == null)
                {
                    VariableKnockbackCurve = playerData.variableKnockbackDefaultCurve;
                }
                else
                {
                    VariableKnockbackCurve = animationCurve;
                }

                dropDownKnockback = false;
                VariableKnockbackStartTime = Time.time;
                VariableKnockBackDuration = duration;
                IsSufferingVariableKnockback = true;
                // The boost is cleared directly, without resetting the movement timers the way
                // SetBasicMovementBoostTo(false) does.
                BasicMovementBoost = false;
                GravityReset();

                angle.Normalize();
                workVector.Set(angle.x * velocity * direction, angle.y * velocity);

                rb.velocity = workVector;
                VariableKnockbackSpeed = workVector;
                anim.SetBool("backPush", (direction == FacingDirection));
                ShouldHurt = false;
            }

        }
    }

    /// <summary>
    /// Clears both knockback flags and resets the movement timers, so running resumes from a
    /// standstill ramp.
    /// </summary>
    public void EndPlayerVariableKnockback()
    {
        dropDownKnockback = false;
        IsSufferingVariableKnockback = false;
        SetBasicMovementBoostTo(false);
    }



    /// <summary>
    /// Hides both the sprite and the virtual position object. The overload below can leave the
    /// latter visible.
    /// </summary>
    public void HidePlayer()
    {
        playerSpriteRenderer.enabled = false;
        playerPositionVirtual.gameObject.SetActive(false);
    }

    public void HidePlayer(bool alsoHideLights)
    {
        playerSpriteRenderer.enabled = false;
        if (alsoHideLights)
        {
            playerPositionVirtual.gameObject.SetActive(false);
        }
    }

    public void ShowPlayer()
    {
        playerSpriteRenderer.enabled = true;
        playerPositionVirtual.gameObject.SetActive(true);
    }

    /// <summary>
    /// The wall jump velocity is applied 0.1 seconds later, using FacingDirection at that moment.
    /// It goes through SetVelocityXAndY, so a knockback starting in between cancels it.
    /// </summary>
    public void InvokeWallJumpSpeed()
    {
        Invoke("ApplyWallJumpSpeed", 0.1f);
    }

    void ApplyWallJumpSpeed()
    {
        SetVelocityXAndY(playerData.wallJumpVelocityX * FacingDirection, playerData.wallJumpVelocityY);
    }

    /// <summary>
    /// Acceleration time grows while input matches facing. Releasing or reversing after some
    /// acceleration switches to deceleration with a fixed step, and a zero deceleration value
    /// resets both timers. Speed always follows FacingDirection, not the input sign. For example,
    /// base 6, multipliers 1, acceleration 0.5 and deceleration 1 give 3 times the facing.
    /// </summary>
    public void BasicMovementPsychicsUpdate(float xInput, float basicMovementStateMultiplier)
    {
        bool wrongSideXInput = CheckIfInputWrongSide(xInput);
        if (accelerationTime > 0 && accelerationMultiplier > 0 && ((xInput == 0) || wrongSideXInput))
        {
            if (!isDecelerating)
            {
                step = 1 / accelerationMultiplier;
            }
            isDecelerating = true;
        }

        if (isDecelerating)
        {
            decelerationTime += Time.deltaTime * step;
        }

        // This check reads the value from the previous call, since the curves are evaluated below.
        // The reset therefore lands one update after the curve reaches 0.
        if (decelerationMultiplier == 0)
        {
            ResetBasicMovementVariables();
        }

        if (xInput != 0 && !wrongSideXInput && !isDecelerating)
        {
            accelerationTime += Time.deltaTime;
        }

        accelerationMultiplier = playerData.basicMovementAccelerationCurve.Evaluate(accelerationTime);
        decelerationMultiplier = playerData.basicMovementDecelerationCurve.Evaluate(decelerationTime);

        targetSpeed = (playerData.basicMovementSpeed * PlayerCurrentGlobalSpeedMultiplier * basicMovementStateMultiplier) * accelerationMultiplier * decelerationMultiplier * FacingDirection;
        if (Mathf.Abs(targetSpeed) <= 0.01f)
        {
            //If the reduced velocity value is really low, I still want it to actually be 0
            targetSpeed = 0;
        }
        // Goes through SetVelocityX, so the global push is added and knockback blocks the write.
        SetVelocityX(targetSpeed);

    }

    /// <summary>
    /// Gravity is set to the multiplier itself, not to the base gravity times the multiplier. The
    /// default gravity follows, so GravityReset keeps the new scale.
    /// </summary>
    public void ChangePlayerGlobalSpeedTo(float multiplier)
    {
        PlayerCurrentGlobalSpeedMultiplier = multiplier;
        anim.speed = multiplier;
        rb.gravityScale = multiplier;
        PlayerDefaultGravityScale = multiplier;
    }

    public void SetFoxCanMoveStateToTrue()
    {
        FoxState.canMove = true;
    }
    public void SetFoxCanMoveStateToFalse()
    {
        FoxState.canMove = false;
    }

    /// <summary>
    /// Shows the execution mark when RED is unlocked, a boss fight is running, the boss is not
    /// already being executed, borrowed time is inactive and boss HP is above 0 but within reach.
    /// For example, max 1000 with a 0.2 threshold at level 1 marks at 200 or less. The threshold
    /// array is indexed by level minus one.
    /// </summary>
    public void CheckForRedMarkOnEnemy()
    {
        if (DataSingleton.unlockedSkillList.Contains(DataSingleton.Kami.RED))
        {
            if (GameMaster.IsFightingBoss && BossRedExecutionMarkScript.currentExecutionState != BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted)
            {
                if (BossBarScript.BossMaxHealth * playerData.playerScytheData.scytheExecutionThresholdPerLv[DataSingleton.BossFightLevel - 1] >= BossBarScript.BossCurrentHP || BossBarScript.BossCurrentHP <= playerData.playerScytheData.scytheDamage)
                {
                    if (BossBarScript.BossCurrentHP > 0 && !PetalsBorrowedTimeIsActive)
                    {
                        if (!GameMaster.RedMarkOnEnemyIsActive)
                        {
                            GameMaster.RedMarkOnEnemyIsActive = true;
                            if (RedMarkOnEnemyHUD != null)
                            {
                                RedMarkOnEnemyHUD.SetActive(true);
                            }
                            if (RedMarkOnEnemy != null)
                            {
                                RedMarkOnEnemy.SetActive(true);
                                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.redMark, RedMarkOnEnemy.transform.position);
                            }
                        }

                        // Returning here keeps the mark shown. Every path that fails a condition
                        // falls through and clears the flag and the HUD mark only.
                        return;
                    }
                }
            }
        }
        GameMaster.RedMarkOnEnemyIsActive = false;
        if (RedMarkOnEnemyHUD != null)
        {
            RedMarkOnEnemyHUD.SetActive(false);
        }
    }

    public void ResetVulnerability()
    {
        SetCanTakeHitTo(true);
    }

    /// <summary>
    /// Resumes inputs, the clock and the HUD and allows pausing. The overload below also controls
    /// whether the boss bar is placed.
    /// </summary>
    public void ResumeClockAndInputs()
    {
        GameMaster.GameplayInputsAreActive = true;
        gameMaster.ResumeClockTimer();
        gameMaster.MoveAllHudElementsToPosition(true);
        GameMaster.gameCanBePaused = true;
    }

    /// <summary>
    /// Used specifically for the kami boss fights, where the boss bar positioning must be controlled separately.
    /// </summary>
    /// <param name="placeBossBarOnHud"></param>
    public void ResumeClockAndInputs(bool placeBossBarOnHud)
    {
        GameMaster.GameplayInputsAreActive = true;
        gameMaster.ResumeClockTimer();
        gameMaster.MoveAllHudElementsToPosition(true, placeBossBarOnHud);
        GameMaster.gameCanBePaused = true;
    }

    /// <summary>
    /// For example, with a medium threshold of 6 and an almost-broken threshold of 3, energy 7
    /// gives 0, 5 gives 1, 2 gives 2 and 0 gives 3. The thresholds are strict, so energy equal to a
    /// threshold falls to the next state.
    /// </summary>
    public void UpdateOrangeGemState()
    {
        if (CurrentShieldEnergy > playerData.playerShieldData.shieldMediumBrokenEnergy)
        {
            CurrentOrangeGemState = 0;
        }
        else if (CurrentShieldEnergy > playerData.playerShieldData.shieldAlmostBrokenEnergy)
        {
            CurrentOrangeGemState = 1;
        }
        else if (CurrentShieldEnergy > 0)
        {
            CurrentOrangeGemState = 2;
        }
        else
        {
            CurrentOrangeGemState = 3;
        }
    }

    public void ResetBasicMovementVariables()
    {
        decelerationTime = 0;
        accelerationTime = 0;
        isDecelerating = false;
    }

    /// <summary>
    /// Turning the boost off also restarts the acceleration ramp.
    /// </summary>
    public void SetBasicMovementBoostTo(bool boolean)
    {
        BasicMovementBoost = boolean;
        if (!boolean)
        {
            ResetBasicMovementVariables();
        }
    }

    /// <summary>
    /// Moving the acceleration timer straight to 1 makes the next movement update read the
    /// acceleration curve at 1, skipping the start of the ramp.
    /// </summary>
    public void ConsumeBasicMovementBoost()
    {
        BasicMovementBoost = false;
        decelerationTime = 0;
        accelerationTime = 1;

    }

    /// <summary>
    /// Only exact input values of 1 and -1 count. Zero or partial input is never the wrong side.
    /// </summary>
    public bool CheckIfInputWrongSide(float xInput)
    {
        if ((xInput == -1 && FacingDirection == 1) || (xInput == 1 && FacingDirection == -1))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void SetShieldHitToFalse()
    {
        anim.SetBool("shieldHit", false);
    }

    /// <summary>
    /// Sets the shield modifier to up and mirrors it to the animator as its integer value.
    /// </summary>
    public void SetShieldModifierTo1()
    {
        ShieldState.currentShieldModifier = PlayerShieldState.ShieldModifier.up;
        anim.SetInteger("shieldModifier", (int)ShieldState.currentShieldModifier);
    }

    public void ChangeMaterialToDefault(float timeDelay)
    {
        Invoke("ChangeMaterialToDefault", timeDelay);
    }

    #region POOL FUNCTIONS
    /// <summary>
    /// Replaces the list. Objects in the old list are no longer tracked by it.
    /// </summary>
    public void CreatePool()
    {
        gameObjectPoolPlayer = new List<GameObject>();
    }

    public bool CheckIfPoolContainsObj(GameObject obj)
    {
        // A GameObject's ToString is its name followed by " (UnityEngine.GameObject)". Stripping
        // that suffix leaves the prefab name, which then matches clones such as "Name(Clone)".
        return SearchPool(obj.ToString().Replace(" (UnityEngine.GameObject)", "")) != null;
    }

    public GameObject SearchPool(string name)
    {
        // Substring matching: any pooled object whose name contains the key matches. For example,
        // a key of Smoke also matches SmokeRun(Clone).
        GameObject currentObj = gameObjectPoolPlayer.Find(x => x.name.Contains(name));
        if (currentObj != null)
        {
            return currentObj;
        }
        return null;
    }

    /// <summary>
    /// A pooled match is taken out of the list while it is active. With no match, a new instance is
    /// made. Either way the object is activated and returned, and it re-enters the pool only
    /// through ReturnObjectToPool.
    /// </summary>
    public GameObject ActivateObjectFromPool(GameObject reference, Vector2 position, Quaternion rotation)
    {
        GameObject poolSwitch = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));
        if (poolSwitch != null)
        {
            gameObjectPoolPlayer.Remove(poolSwitch);
            poolSwitch.transform.SetPositionAndRotation(position, rotation);
        }
        else
        {
            poolSwitch = Instantiate(reference, position, rotation);
        }

        poolSwitch.SetActive(true);

        return poolSwitch;
    }

    public GameObject ActivateObjectFromPool(GameObject reference, Vector2 position, Quaternion rotation, Transform parent)
    {
        GameObject poolSwitch = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));
        if (poolSwitch != null)
        {
            gameObjectPoolPlayer.Remove(poolSwitch);
            poolSwitch.transform.SetPositionAndRotation(position, rotation);
            // A reused object is moved first and then reparented, so it keeps the world position
            // just set.
            poolSwitch.transform.SetParent(parent);
        }
        else
        {
            poolSwitch = Instantiate(reference, position, rotation, parent);
        }

        poolSwitch.SetActive(true);

        return poolSwitch;
    }

    /// <summary>
    /// Adds the object without a duplicate check, deactivates it and parks it at the origin.
    /// Returning the same object twice puts it in the list twice.
    /// </summary>
    public void ReturnObjectToPool(GameObject obj)
    {

        gameObjectPoolPlayer.Add(obj);
        obj.SetActive(false);
        obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
    }

    public void ReturnObjectToPool(GameObject obj, float time)
    {

        if (obj != null)
        {
            StartCoroutine(DelayAndReturnObjectToPool(obj, time));
        }
    }

    /// <summary>
    /// After the wait, an object that was destroyed compares equal to null under Unity's rules and
    /// is skipped.
    /// </summary>
    private IEnumerator DelayAndReturnObjectToPool(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        if (obj != null)
        {
            gameObjectPoolPlayer.Add(obj);
            obj.SetActive(false);
            obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
        }
    }

    #endregion

    public void CancelAllInvokesInPlayerScript()
    {
        // Cancels every pending Invoke on this component, including ResetVulnerability,
        // EndCinematic and the wall jump speed.
        CancelInvoke();
    }

    public void PlayDeathSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(fmodEventsData.playerDeath, transform.position);
    }

    public void CallStartFoxSteps()
    {
        FoxState.StartFoxStepsSoundInstance();
    }
    public void CallStopFoxSteps()
    {
        FoxState.StopFoxStepsSoundInstance();
    }
    public void PlayFloatingHeadRescueSound()
    {
        // The animator's tairaEnding bool chooses between the two rescue sounds.
        if (anim.GetBool("tairaEnding") == true)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.npc_FloatingHead_BeforeLoseEnding, transform.position);
        }
        else
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.npc_FloatingHead_RescuePlayer, transform.position);
        }
    }

    public void KillCurrentTweenIfNotNull()
    {
        // Kills the tween and clears the reference, so calling again does nothing.
        if (currentPlayerTween != null)
        {
            currentPlayerTween.Kill();
            currentPlayerTween = null;
        }
    }

    public void InstantlyRegenerateShield()
    {
        // Moves the break time back by the recharge delay, so a check comparing Time.time minus
        // ShieldBreakTime with that delay sees it as already elapsed.
        ShieldBreakTime = Time.time - playerData.playerShieldData.shieldBreakRechargeDelay;
    }

    public void IncreaseMostUsedSkillsTemporaryList(DataSingleton.Kami kamiSkill, int points)
    {
        if (skillUsageDictionary.ContainsKey(kamiSkill))
        {
            skillUsageDictionary[kamiSkill] += points;
        }
        else
        {
            skillUsageDictionary[kamiSkill] = points;
        }
    }


    public bool CheckIfUnlockedTargetSkill(DataSingleton.Kami skill)
    {
        return DataSingleton.unlockedSkillList.Contains(skill);
    }

    /// <summary>
    /// Refreshes the saved usage string, splits it on @ and indexes it by each kami's enum value.
    /// It picks the highest score among unlocked skills other than PINK, and a tie keeps the lower
    /// index. For example, scores 0, 5 and 2 pick the second. With no positive winner it returns a
    /// random eligible skill, or nullKami if there are none.
    /// </summary>
    public DataSingleton.Kami ReturnMostUsedPlayerSkillExceptPetals()
    {
        gameMaster.UpdateMostUsedSkills();

        if (gameMaster.GameData.currentGameDataDictionary.ContainsKey("mostUsedSkillsList"))
        {
            string[] mostUsedSkillsListSplitted = gameMaster.GameData.currentGameDataDictionary["mostUsedSkillsList"].Split(char.Parse("@"), System.StringSplitOptions.None);
            DataSingleton.Kami currentMostUsedSkill = DataSingleton.Kami.nullKami;

            for (int i = 0; i < (int)DataSingleton.Kami.ALL; i++)
            {
                if (CheckIfUnlockedTargetSkill((DataSingleton.Kami)i) && i != (int)DataSingleton.Kami.PINK)
                {
                    // A strict greater-than, so the first eligible skill stays the pick until
                    // another one scores higher.
                    if (currentMostUsedSkill == DataSingleton.Kami.nullKami || float.Parse(mostUsedSkillsListSplitted[i]) > float.Parse(mostUsedSkillsListSplitted[(int)currentMostUsedSkill]))
                    {
                        currentMostUsedSkill = (DataSingleton.Kami)i;
                    }
                }


            }

            if (currentMostUsedSkill != DataSingleton.Kami.nullKami && float.Parse(mostUsedSkillsListSplitted[(int)currentMostUsedSkill]) > 0f)
            {
                return currentMostUsedSkill;
            }
            else
            {
                List<DataSingleton.Kami> unlockedSkillListNoPetals = new List<DataSingleton.Kami>();
                for (int i = 0; i < (int)DataSingleton.Kami.ALL; i++)
                {
                    if (CheckIfUnlockedTargetSkill((DataSingleton.Kami)i) && i != (int)DataSingleton.Kami.PINK)
                    {
                        unlockedSkillListNoPetals.Add((DataSingleton.Kami)i);
                    }
                }

                if (unlockedSkillListNoPetals.Count > 0)
                {
                    return unlockedSkillListNoPetals[Random.Range(0, unlockedSkillListNoPetals.Count)];
                }
                else
                {
                    return DataSingleton.Kami.nullKami;
                }

            }
        }
        else
        {
            List<DataSingleton.Kami> unlockedSkillListNoPetals = new List<DataSingleton.Kami>();
            for (int i = 0; i < (int)DataSingleton.Kami.ALL; i++)
            {
                if (CheckIfUnlockedTargetSkill((DataSingleton.Kami)i) && i != (int)DataSingleton.Kami.PINK)
                {
                    unlockedSkillListNoPetals.Add((DataSingleton.Kami)i);
                }
            }

            if (unlockedSkillListNoPetals.Count > 0)
            {
                return unlockedSkillListNoPetals[Random.Range(0, unlockedSkillListNoPetals.Count)];
            }
            else
            {
                return DataSingleton.Kami.nullKami;
            }
        }

    }


    public void StartMusic()
    {
        // Uses the first MusicManagerScript found, which must be in the scene.
        FindObjectOfType<MusicManagerScript>().StartMusic();
    }


    /// <summary>
    /// The instance is created and placed once while invalid. alsoStart then plays it.
    /// </summary>
    public void StartClapChargingSoundInstance(bool alsoStart)
    {
        if (!clapChargeEventInstance.isValid())
        {
            clapChargeEventInstance = AudioSingletonScript.Instance.CreateEventInstance(fmodEventsData.playerClapCharging);
            clapChargeEventInstance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(transform));
        }

        if (alsoStart)
        {
            clapChargeEventInstance.start();
        }
    }
    /// <summary>
    /// Spawns the clap particles, shakes the camera, stops and releases the charge sound, then
    /// raises the summon event. After the release, the next StartClapChargingSoundInstance builds a
    /// fresh instance.
    /// </summary>
    public void SummonNpc()
    {
        Instantiate(playerData.clapParticlesObj, playerPositionVirtual.position, Quaternion.Euler(0, 0, 0)).GetComponent<PlayerClapParticlesScript>().CallActivateExplosionParticles();
        gameMaster.QueueShakeCamera(playerData.firstClapShakeIntensity, playerData.firstClapShakeDuration, 99);

        clapChargeEventInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        clapChargeEventInstance.release();
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.playerClapFinish, playerPositionVirtual.transform.position);

        NpcSummonSphere.instance.CallSummonNpcEvent();
    }

    public void DeactivateInputs()
    {
        GameMaster.GameplayInputsAreActive = false;
    }

    public void ActivateInputs()
    {
        GameMaster.GameplayInputsAreActive = true;
    }

    /// <summary>
    /// The decoy helpers act only while a decoy instance exists. Awake clears that static reference
    /// at scene start.
    /// </summary>
    public void KillPlayerDecoyIfPossible()
    {
        if (PlayerPurpleDecoyScript.instance != null)
        {
            PlayerPurpleDecoyScript.instance.DecoyDeath();
        }
    }

    public void CallChangeDecoyLayerToForeground()
    {
        if (PlayerPurpleDecoyScript.instance != null)
        {
            PlayerPurpleDecoyScript.instance.ChangeLayerToForeground();
        }
    }

    public void CallChangeDecoyLayerToPlayer()
    {
        if (PlayerPurpleDecoyScript.instance != null)
        {
            PlayerPurpleDecoyScript.instance.ChangeLayerToPlayer();
        }
    }

    public void ResetSpriteRendererFlip()
    {
        playerSpriteRenderer.flipX = false;
        PlayerAddedSpriteRenderer.flipX = false;
    }

    public void DoesNothing()
    {

    }

    #region ENUMS
    /// <summary>
    /// Awake starts the basic combo at neutral_1.
    /// </summary>
    public enum PlayerBasicAttackModifier
    {
        neutral_1,
        neutral_2,
        neutral_3,
        up,
        air_neutral_1,
        air_neutral_2,
        air_up,
        air_down
    }

    public enum PlayerChargedSkills
    {
        none,
        cyan,
        purple,
        charging
    }

    public enum PlayerScytheModifier
    {
        none,
        ground,
        air
    }

    /// <summary>
    /// A value of CurrentOrangeGemState (see UpdateOrangeGemState: 2 is the last state with shield
    /// energy left). An int constant, since callers compare it with that int.
    /// </summary>
    public static class OrangeGemState { public const int Cracked = 2; }
    #endregion
}
