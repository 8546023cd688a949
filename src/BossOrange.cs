/*
 * Runs the orange kami boss fight. Awake builds a state machine with one object per behaviour and
 * resets shared static fight flags. Start sets health from the fight level, the material copy and
 * the music. Update and FixedUpdate then hand each frame to the current state. States call back
 * here for movement, shield and particle toggles, sounds, cooldown checks and rock spawning, and
 * animation events arrive through the two Animation trigger methods. Damage enters through
 * TakeHit, which lowers health, starts a red-mark execution or parries. Collapse rocks are reused
 * through a list-based pool keyed by object name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Cinemachine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using static InputHandler;
using FMODUnity;
using FMOD.Studio;

public class BossOrange : MonoBehaviour, IDamageable
{
    public static bool allowWallJumpOnBoss;

    [SerializeField] public BossOrangeSaltHud[] saltHudArray;
    public List<DataSingleton.Kami> SaltedSkillsList = new List<DataSingleton.Kami>(); 

    [SerializeField] public BossOrangeData bossOrangeData;
    [SerializeField] public FmodEventsData fmodEventsData;

    #region managers and colliders
    [SerializeField] public HitEffectsScript hitEffectsScript;
    [SerializeField] public BossBarScript bossBar;
    [SerializeField] public BossPlayerColliderScript bossPlayerColliderScript;
    [SerializeField] public Collider2D BossCollider;
    #endregion

    #region Transforms
    [SerializeField] public Transform orangeVirtualPosition;
    [SerializeField] private Transform groundCheck;
    [SerializeField] public Transform aux;

    #endregion
    #region Materials
    [SerializeField] private Material materialWhite;
    [SerializeField] private Material materialDefault;
    #endregion

    #region aux attack objs
    [SerializeField] public BossOrangeShieldScript shieldScript;
    #endregion

    #region state dependend particle FX
    [SerializeField] public GameObject roofDustParticles;
    [SerializeField] public GameObject roofRockParticles;
    [SerializeField] public GameObject skillRockParticlesLeft;
    [SerializeField] public GameObject skillRockParticlesRight;
    #endregion

    private Vector2 workspace;
    private Material bossMaterial;

    /// <summary>
    /// Holds inactive pooled objects waiting for reuse. An object is removed from the list while it
    /// is in play and added back by ReturnObjectToPool. The list is created by CreatePool in Start,
    /// so pool calls made before Start would find it null.
    /// </summary>
    public List<GameObject> gameObjectPoolBossOrange;

    /// <summary>
    /// The state machine and every state object are built in Awake and never replaced. The states
    /// only change through BossOrangeSM, which starts in the intro state once Start runs.
    /// </summary>
    public BossOrangeSM BossOrangeSM { get; private set; }
    public BossOrangeDeathState BossOrangeDeathState { get; private set; }
    public BossOrangeIntroState BossOrangeIntroState { get; private set; }

    public BossOrangeShieldBreakState BossOrangeShieldBreakState { get; private set; }
    public BossOrangeHubState BossOrangeHubState { get; private set; }
    public BossOrangeAttackExtra BossOrangeAttackExtra { get; private set; }
    public BossOrangeAttack0 BossOrangeAttack0 { get; private set; }
    public BossOrangeAttack1 BossOrangeAttack1 { get; private set; }
    public BossOrangeAttack2 BossOrangeAttack2 { get; private set; }
    public BossOrangeAttack3 BossOrangeAttack3 { get; private set; }
    public BossOrangeAttack4 BossOrangeAttack4 { get; private set; }
    public BossOrangeAttack5 BossOrangeAttack5 { get; private set; }
    public BossOrangeAttack6 BossOrangeAttack6 { get; private set; }
    public BossOrangeAttack7 BossOrangeAttack7 { get; private set; }
    public BossOrangeSaltThrow BossOrangeSaltThrow { get; private set; }
    public BossOrangeDevour BossOrangeDevour { get; private set; }
    public BossOrangeParry BossOrangeParry { get; private set; }

    public BossOrangeShieldIn BossOrangeShieldIn { get; private set; }
    public BossOrangeShieldOut BossOrangeShieldOut { get; private set; }
    public BossOrangeLickState BossOrangeLickState { get; private set; }

    //Auxiliar properties
    public bool BossPlayerColliderShouldBeTrigger { get; set; }
    /// <summary>
    /// Chew sound instance created lazily by PlayDevourChewSound and reused on later calls, so only
    /// one chew loop exists per boss.
    /// </summary>
    private EventInstance devourChewSoundInstance;

    public Rigidbody2D RB { get; private set; }
    public Player Player { get; private set; }
    public Animator Anim { get; private set; }
    public SpriteRenderer SpriteRenderer { get; private set; }
    public GameMaster gameMaster { get; set; }

    //Auxiliar states
    public bool HasTakenHit { get; set; }

    //Cooldowns
    public float ShockwaveCooldownStartTime { get; set; }
    public float ShieldPressCooldownStartTime { get; set; }
    public float WhiskersCooldownStartTime { get; set; }
    public float CollapseCooldownStartTime { get; set; }
    public float MeteorCooldownStartTime { get; set; }
    public float RushCooldownStartTime { get; set; }
    public float ParryCooldownStartTime { get; set; }
    public float SaltThrowCooldownStartTime { get; set; }
    public float DevourCooldownStartTime { get; set; }
    public int PlayerDevourStacks { get; set; }

    //Aux states
    public bool BossCanParry { get; set; }

    //Tween control
    public Tween CurrentTween { get; set; }

    //Movement data
    public Vector2 CurrentVelocity { get; private set; }
    /// <summary>
    /// Holds -1 or 1 and is only changed by Flip. It is multiplied into wall raycasts and execution
    /// offsets, so the sign must always agree with the transform's rotation. Start sets it to -1.
    /// </summary>
    public int FacingDirection { get; private set; }
    public int BossCurrentDamage { get; set; }

    //Collapse data
    public float TimeBetweenCollapseCurrentLv { get; set; }

    //Attack hitbox data
    public bool NewAttackWithHitbox { get; set; }

    //Shield addional data
    public bool ShieldIsActive { get; set; }
    public bool HittingWithShield { get; set; }
    public bool ShouldPushPlayer { get; set; }

    //Damage taking blocker
    public bool CanTakeHit { get; set; }

    //Collapse aux
    public float CollapseStartTime { get; set; }
    /// <summary>
    /// Collapse rock x positions. LastXpos is updated after every spawn so the next random x can be
    /// kept apart from it. CurrentXpos may also be preset near the player for the following spawn.
    /// </summary>
    public float CurrentXpos { get; set; }
    public float LastXpos { get; set; }
    public bool FoundNewXpos { get; set; }
    public bool IsSpawningCollapseProjectiles { get; set; }
    public float LastBasicRainTime { get; set; }
    //Auxiliar number to calculated the amount of projectiles that are dropped away from the player's last known position
    public int CollapseProjectilesDistantCounter { get; set; } 
    public bool ShieldIsFacingUp { get; set; }
    public bool CanUseUpBash { get; set; }
    //Shield push properties
    public float CurrentPushSpeed { get; set; }
    public float CurrentPushDuration { get; set; }
    /// <summary>
    /// is the current boss fight a consecutive fight
    /// </summary>
    public bool FirstConsecutiveFight { get; set; }

    /// <summary>
    /// Awake runs before any other component's Start, so the global kami, save point and fight
    /// flags set here are already in place when other scripts start.
    /// </summary>
    private void Awake()
    {
        KamiDialogueManagerScript.kamiTextOnRightSide = false;
        DataSingleton.Instance.CurrentKami = DataSingleton.Kami.ORANGE;
        DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Orange;
        // Se inicializa la máquina de estados y los estados

        BossOrangeSM = new BossOrangeSM();
        // Each state receives this component, the shared machine, the tuning data and a name
        // string. Attack7 is given "rush" and not "attack7".
        BossOrangeDeathState = new BossOrangeDeathState(this, BossOrangeSM, bossOrangeData, "death");
        BossOrangeIntroState = new BossOrangeIntroState(this, BossOrangeSM, bossOrangeData, "intro");
        BossOrangeShieldBreakState = new BossOrangeShieldBreakState(this, BossOrangeSM, bossOrangeData, "shieldBreak");
        BossOrangeHubState = new BossOrangeHubState(this, BossOrangeSM, bossOrangeData, "hub");

        BossOrangeAttackExtra = new BossOrangeAttackExtra(this, BossOrangeSM, bossOrangeData, "attackExtra");
        BossOrangeAttack0 = new BossOrangeAttack0(this, BossOrangeSM, bossOrangeData, "attack0");
        BossOrangeAttack1 = new BossOrangeAttack1(this, BossOrangeSM, bossOrangeData, "attack1");
        BossOrangeAttack2 = new BossOrangeAttack2(this, BossOrangeSM, bossOrangeData, "attack2");
        BossOrangeAttack3 = new BossOrangeAttack3(this, BossOrangeSM, bossOrangeData, "attack3");
        BossOrangeAttack4 = new BossOrangeAttack4(this, BossOrangeSM, bossOrangeData, "attack4");
        BossOrangeAttack5 = new BossOrangeAttack5(this, BossOrangeSM, bossOrangeData, "attack5");
        BossOrangeAttack6 = new BossOrangeAttack6(this, BossOrangeSM, bossOrangeData, "attack6");
        BossOrangeAttack7 = new BossOrangeAttack7(this, BossOrangeSM, bossOrangeData, "rush");
        BossOrangeParry = new BossOrangeParry(this, BossOrangeSM, bossOrangeData, "parry");
        BossOrangeSaltThrow = new BossOrangeSaltThrow(this, BossOrangeSM, bossOrangeData, "saltThrow");
        BossOrangeDevour = new BossOrangeDevour(this, BossOrangeSM, bossOrangeData, "devour");
        BossOrangeLickState  = new BossOrangeLickState(this, BossOrangeSM, bossOrangeData, "lick");

        BossOrangeShieldIn = new BossOrangeShieldIn(this, BossOrangeSM, bossOrangeData, "shieldIn");
        BossOrangeShieldOut = new BossOrangeShieldOut(this, BossOrangeSM, bossOrangeData, "shieldOut");

        Anim = GetComponent<Animator>();
        RB = GetComponent<Rigidbody2D>();
        // Player and GameMaster are found by type once and cached. Every later method assumes both
        // exist in the scene.
        Player = FindObjectOfType<Player>();
        gameMaster = FindObjectOfType<GameMaster>();
        SpriteRenderer = GetComponent<SpriteRenderer>();

        // Si el boss no se ha llamado desde un portal, el nivel del combate toma el nivel actual del boss
        if (DataSingleton.BossFightLevel <= 0)
        {
            // A fight level above zero means the fight was entered from a portal with a level
            // already chosen, so it is kept. Otherwise the boss's stored level is used. Every
            // array read with BossFightLevel - 1 needs this value to be at least 1.
            DataSingleton.BossFightLevel = bossOrangeData.bossOrangeCurrentLevel;
        }

        DataSingleton.BossFightSceneIndex = GameMaster.ReturnLoadedScene();

        // Desactivamos el botón de pausa
        GameMaster.IsFightingBoss = true;
        GameMaster.gameCanBePaused = false;

        // Ajustamos inicianizaciones varias
        global::BossOrangeLickState.alreadyLicked = false;
        // Static fields live on past a scene reload, so counters and flags left over from an
        // earlier attempt are cleared here before any state reads them.
        global::BossOrangeHubState.heavyAttackCounter = 0;
        BossOrangeAttack6.ShouldFrenzy = false;
        BossCanParry = false;
        BossOrangeSaltProjectile.saltTotalNumber = 0;
        ShieldIsActive = true;
        HittingWithShield = false;

        //Cooldowns
        ShockwaveCooldownStartTime = Time.time - 99f;
        ShieldPressCooldownStartTime = Time.time - 99f;
        WhiskersCooldownStartTime = Time.time - 99f;
        CollapseCooldownStartTime = Time.time - 99f;
        MeteorCooldownStartTime = Time.time - 99f;
        RushCooldownStartTime = Time.time - 99f;
        ParryCooldownStartTime = Time.time - 99f;
        SaltThrowCooldownStartTime = Time.time - 99f;
        DevourCooldownStartTime = Time.time - 99f;
    }

    public float BossBlinkCurveTime { get; set; }
    public bool BossIsBlinking { get; set; }

    private void Start()
    {
        // Start runs after every Awake, so gameMaster is already cached and DataSingleton already
        // names this kami.
        gameMaster.KamiFirstMeet(DataSingleton.Instance.CurrentKami);

        // True when the current kami differs from LastKamiFightAttempt. It is false when the last
        // attempted fight was against this same kami.
        FirstConsecutiveFight = !(DataSingleton.Instance.CurrentKami == DataSingleton.Instance.LastKamiFightAttempt);

        BossOrangeSM.Initialize(BossOrangeIntroState);
        // The save point and a random rage-quit value from 0 to 9 are written into the game data
        // and saved straight away. Random.Range with ints excludes 10.
        gameMaster.GameData.currentGameDataDictionary["savePointIndex"] = ((int)DataSingleton.CurrentSavePointIndex).ToString();

        // Establecemos random valor for rage quit

        gameMaster.GameData.currentGameDataDictionary["rageQuit"] = UnityEngine.Random.Range(0, 10).ToString();

        gameMaster.SaveCurrentSlotData();

        //Material del boss
        bossMaterial = Instantiate(SpriteRenderer.material);
        SpriteRenderer.material = bossMaterial;
        bossMaterial.SetColor("_AddedColor", bossOrangeData.hitFlashColor);
        SetBossMaterialAddedColorFadeTo(1);
        CreatePool();

        //Flip 
        FacingDirection = -1;

        //Costes atributos en función del nivel 
        TimeBetweenCollapseCurrentLv = bossOrangeData.collapseProjectileSpawnDelayArray[DataSingleton.BossFightLevel - 1];
        var difficultyFactor = 1f;

        if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode)
        {
            // Hard mode scales health by the number of kamis already defeated. With two defeated
            // it reads index 2, so the array must cover every possible count.
            difficultyFactor = Player.playerData.hardModeBossHealthMultipliers[DataSingleton.defeatedKamiList.Count];
        }

        // Health is base plus base times the per-level increase times the level, then scaled. For
        // example, base 100, increase 0.1 and level 3 give 100 + 100 * 0.1 * 3 = 130, which
        // becomes 195 with a factor of 1.5.
        BossBarScript.BossMaxHealth =
            (bossOrangeData.bossBaseHP +
            (bossOrangeData.bossBaseHP * bossOrangeData.bossHPIncreaseByLevel * DataSingleton.BossFightLevel)) * difficultyFactor;

        // Adding the full maximum and clamping fills the bar whatever value BossCurrentHP held
        // from before.
        ChangeHealth(BossBarScript.BossMaxHealth);

        GameMaster.BossCanDie = true;
        CanTakeHit = true;

        //Chequeamos rotación inicial
        FacePlayer();

        //Introducción a la música
        if (FindObjectOfType<MusicManagerScript>() != null)
        {
            // The music event is chosen by the kami enum's integer value, so kami_music_array must
            // follow the enum order.
            FindObjectOfType<MusicManagerScript>().LoadMusic(fmodEventsData.fmodBossData.kami_music_array[(int)DataSingleton.Instance.CurrentKami]);
        }
    }

    private void Update()
    {
        // Velocity is cached once per frame. The SetVelocityX and SetVelocityY setters keep the
        // other axis from this cached value and not from a fresh read of the rigidbody.
        CurrentVelocity = RB.velocity;
        // All behaviour lives in the states: logic runs every frame and physics in FixedUpdate, on
        // whichever state BossOrangeSM currently holds.
        BossOrangeSM.CurrentState.LogicUpdate();
    }

    private void FixedUpdate()
    {
        BossOrangeSM.CurrentState.PhysicsUpdate();
    }


    //COOLDOWN CHECKS
    public bool CheckSaltThrowCooldown()
    {
        // A cooldown has passed once the current time reaches its recorded start plus the
        // configured length. For example, a start of 20 with an 8 s cooldown is ready from 28 on.
        return (Time.time >= SaltThrowCooldownStartTime + bossOrangeData.saltThrowCooldown);
    }

    public bool CheckDevourCooldown()
    {
        return (Time.time >= DevourCooldownStartTime + bossOrangeData.devourCooldown);
    }

    public bool CheckShockwaveCooldown()
    {
        // The level-based cooldowns read index BossFightLevel - 1. Shockwave uses the Atk1 array,
        // shield press Atk2, whiskers Atk3, collapse Atk4 and meteor Atk5.
        return (Time.time >= ShockwaveCooldownStartTime + bossOrangeData.bossOrangeAtk1CooldownArray[DataSingleton.BossFightLevel - 1]);
    }

    public bool CheckShieldPressCooldown()
    {
        return (Time.time >= ShieldPressCooldownStartTime + bossOrangeData.bossOrangeAtk2CooldownArray[DataSingleton.BossFightLevel - 1]);
    }

    public bool CheckWhiskersCooldown()
    {
        return (Time.time >= WhiskersCooldownStartTime + bossOrangeData.bossOrangeAtk3CooldownArray[DataSingleton.BossFightLevel - 1]);
    }

    public bool CheckCollapseCooldown()
    {
        return (Time.time >= CollapseCooldownStartTime + bossOrangeData.bossOrangeAtk4CooldownArray[DataSingleton.BossFightLevel - 1]);
    }

    public bool CheckMeteorCooldown()
    {
        return (Time.time >= MeteorCooldownStartTime + bossOrangeData.bossOrangeAtk5CooldownArray[DataSingleton.BossFightLevel - 1]);
    }

    public bool CheckParryCooldown()
    {
        return (Time.time >= ParryCooldownStartTime + bossOrangeData.parryCooldownArray[DataSingleton.BossFightLevel - 1]);
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        // Nothing happens when hits are blocked, or when the shield reports that this attacker
        // collider was blocked. Neither HasTakenHit nor the red-mark check runs then.
        if (CanTakeHit && shieldScript.CheckIfAttackWasBlocked(attackerCollider) == false)
        {
            //Si el boss no tiene puesto el parry o el hit tiene el effecto retaliamante

            if (BossCanParry == false ||
                hitEffect == HitEffectsScript.HitEffect.Retaliate_1 ||
                hitEffect == HitEffectsScript.HitEffect.Retaliate_2 ||
                hitEffect == HitEffectsScript.HitEffect.Retaliate_3)
            {
                // The execution path runs only while the boss can still die, a red mark is active
                // and the player is in the scythe state. It zeroes the damage, moves the boss and
                // shield sprites to the UI layer, clears the death and mark flags so this happens
                // once, and spawns the execution prefab in front of the boss using
                // FacingDirection.
                if (GameMaster.BossCanDie && GameMaster.RedMarkOnEnemyIsActive && Player.StateMachine.CurrentState == Player.ScytheState)
                {
                    SpriteRenderer.sortingLayerName = "UI";
                    shieldScript.SetShieldSpriteLayerToUI();
                    GameMaster.gameCanBePaused = false;
                    GameMaster.BossCanDie = false;
                    GameMaster.RedMarkOnEnemyIsActive = false;
                    amount = 0f;
                    BossRedExecutionMarkScript.currentExecutionState = BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted;
                    BossRedExecutionMarkScript.currentExecutionDamageable = GetComponent<IDamageable>();

                    Vector2 redExecutionOffsets = new Vector2(orangeVirtualPosition.position.x + bossOrangeData.redExecutionOffsets.x * FacingDirection, orangeVirtualPosition.position.y + bossOrangeData.redExecutionOffsets.y);
                    Instantiate(Player.playerData.playerScytheData.scytheExecutionPrefabObj, redExecutionOffsets, Quaternion.Euler(0, 0, 0), this.transform);
                }
                else
                {
                    // Ordinary hits restart the blink from the start of its curve.
                    BossIsBlinking = true;
                    BossBlinkCurveTime = 0;
                }

                if (attackerCollider != null && attackerCollider.gameObject.layer == 21) //damage source is dome's hit area
                {
                    hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, BossCollider, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);
                }
                else
                {
                    hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, BossCollider, attackerCollider, HitEffectsScript.TargetType.BossOrEnemy);
                }

                //Aplicamos el multiplicador de daño mientras el boss está vulnerable (tras el guard break)
                if (BossOrangeShieldBreakState.OrangeIsVulnerable == true)
                {
                    // The int cast truncates after the guard-break multiplier. For example, 10
                    // damage at 1.5 gives 15, but 7 damage gives 10.5, which becomes 10. On the
                    // execution path the damage is already 0 and stays 0.
                    amount = (int)(amount * bossOrangeData.orangeGuardBreakDamageOnBossMultiplier);
                }

                // The damage is sent as a negative change, and ChangeHealth clamps the result at
                // 0.
                ChangeHealth(-amount);
            }

            else
            {
                // A parry uses up the parry window and also blocks further hits. Some other code
                // must set CanTakeHit back to true, because this class only sets it true in Start.
                BossCanParry = false;
                CanTakeHit = false;

                //Push back player
                if (attackerCollider != null && attackerCollider.transform.parent != null)
                {
                    if (attackerCollider.transform.parent.CompareTag("PlayerTag"))
                    {
                        // The knockback goes opposite to the incoming direction. The stun and the
                        // push share the same duration, so the player cannot act during the push.
                        Player.StartPlayerStun(bossOrangeData.parryPushDuration);
                        Player.StartVariableKnockback(
                            bossOrangeData.parryPushSpeed,
                            Vector2.right,
                            direction * -1,
                            bossOrangeData.parryPushDuration
                            );
                    }
                    else if (attackerCollider.transform.parent.CompareTag("PlayerDecoyTag"))
                    {
                        // A decoy is not pushed but takes one point of damage with direction 2 and
                        // no hit effect.
                        attackerCollider.transform.parent.GetComponent<IDamageable>().TakeHit(1, 2, HitEffectsScript.HitEffect.None, null);
                    }
                }

                gameMaster.SlowGameTimeScaleForDuration(bossOrangeData.parryTimeSlowIntensity, bossOrangeData.parryTimeSlowDuration);
                Anim.SetTrigger("trigger");
            }

            // This is set in both the damage and the parry branches, so states polling HasTakenHit
            // react to parried hits as well.
            HasTakenHit = true;
            Player.CheckForRedMarkOnEnemy();
        }
    }

    //MATERIAL CONTROL
    private void SetMaterialToDefault()
    {
        SpriteRenderer.material = materialDefault;
    }

    //MOVEMENT METHODS
    public void SetVelocityX(float velocity)
    {
        // Keeps the cached vertical speed, so a call made in FixedUpdate uses the y sampled in the
        // last Update.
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

    public void SetVelocityZero()
    {
        RB.velocity = Vector2.zero;
        // The cache is cleared as well, so later single-axis setters in the same frame don't bring
        // back the old speed.
        CurrentVelocity = Vector2.zero;
    }

    public void ResetGravity()
    {
        RB.gravityScale = bossOrangeData.baseGravityScale;
    }

    public void ChangeHealth(float changeValue)
    {
        // Health stays between 0 and the maximum. For example, 40 HP with -55 gives 0, and 190 HP
        // with +20 and a 195 maximum gives 195. BossCurrentHP and BossMaxHealth are static, so
        // they are shared by every BossBarScript user.
        BossBarScript.BossCurrentHP = Mathf.Clamp(BossBarScript.BossCurrentHP + changeValue, 0, BossBarScript.BossMaxHealth);

        if (bossBar != null)
        {
            bossBar.UpdateBossHealthBar(BossBarScript.BossCurrentHP);
        }
    }

    public bool CheckIfGrounded()
    {
        // The ground check succeeds when the downward ray from groundCheck hits a whatIsGround
        // layer within the configured length.
        return Physics2D.Raycast(groundCheck.position, Vector2.down, bossOrangeData.groundCheckRaycastLength, bossOrangeData.whatIsGround);
    }

    public void PlayRandomStepSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(fmodEventsData.fmodBossData.orangeStep, transform.position);
        gameMaster.QueueShakeCamera(bossOrangeData.stepShakeIntensity, bossOrangeData.stepShakeDuration);
    }

    //ANIMATION INPUTS
    public void AnimationActionTrigger()
    {
        // Animation events are dropped while the state is exiting, so an event from the previous
        // clip cannot act on a state that is already leaving.
        if (!BossOrangeSM.CurrentState.ReturnIfExitingState())
        {
            BossOrangeSM.CurrentState.AnimationActionTrigger();
        }
    }

    public void AnimationFinishTrigger()
    {
        if (!BossOrangeSM.CurrentState.ReturnIfExitingState())
        {
            BossOrangeSM.CurrentState.AnimationFinishTrigger();
        }
    }


    //GENERIC ACTIONS
    public void FacePlayer()
    {
        // The boss only turns when the Player's flag allows it. The target is the first entry of
        // GameMaster.CurrentTargetForEnemiesList, which must not be empty.
        if (Player.BossOrangeShouldFlipToPlayerDirection)
        {
            //Flip if the current target is behind the boss
            if (transform.position.x < GameMaster.CurrentTargetForEnemiesList[0].position.x && FacingDirection == -1)
            {
                // For example, with the boss at x 2, the target at x 5 and the boss facing -1, the
                // boss flips to face right. At equal x the boss ends up facing left.
                Flip();
            }
            else if (transform.position.x >= GameMaster.CurrentTargetForEnemiesList[0].position.x && FacingDirection == 1)
            {
                Flip();
            }
        }
    }

    public void Flip()
    {
        //We first set the collider as a trigger, so the player doesn't collide with it while it rotates
        SetBossPlayerColliderShouldBeTriggerTo(true);

        transform.Rotate(0.0f, 180.0f, 0.0f);
        FacingDirection *= -1;

        //We use invoke, to set the collider back to normal shortly after the rotation
        Invoke("SetBossPlayerColliderShouldBeTriggerToFalse", 0.01f);
    }

    private void SetBossPlayerColliderShouldBeTriggerToFalse()
    {
        SetBossPlayerColliderShouldBeTriggerTo(false);
    }

    ///<summary>Check the distance to wall in boss last locked position</summary>
    public float CheckDistanceToWall()
    {
        // The ray is cast from the transform along the facing direction against ground layers. A
        // RaycastHit2D that misses has a distance of 0, so a miss returns 0.
        RaycastHit2D hitInfo = Physics2D.Raycast(transform.position, Vector2.right * FacingDirection, bossOrangeData.wallDistanceCheckRaycastLength, bossOrangeData.whatIsGround);
        return Mathf.Abs(hitInfo.distance);
    }

    //SKILL ACTIONS LOGIC
    public void InstantiateEnergyBall()
    {
        // Spawns without using the pool, with no parent and no rotation.
        Instantiate(bossOrangeData.energyBallPrefab, transform.position, Quaternion.Euler(0, 0, 0));
    }

    public void PlayShieldFadeSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(fmodEventsData.fmodBossData.orangeShieldFade, transform.position);
    }

    public void PlayShieldSurgeSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(fmodEventsData.fmodBossData.orangeShieldSurge, transform.position);
    }

    public void PlayDevourFinishSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(fmodEventsData.fmodBossData.orange_Devour_Finish, orangeVirtualPosition.position);
    }

    public void PlayDevourChewSound()
    {
        // The instance is created only when none is valid. After that, each call attaches it to
        // the boss again and starts it.
        if (!devourChewSoundInstance.isValid())
        {
            devourChewSoundInstance = AudioSingletonScript.Instance.CreateEventInstance(fmodEventsData.fmodBossData.orange_Devour_Chew);
        }
        RuntimeManager.AttachInstanceToGameObject(devourChewSoundInstance, this.gameObject, false);
        devourChewSoundInstance.start();
    }

    public void StopDevourChewSound()
    {
        if(devourChewSoundInstance.isValid())
        {
            // Stops at once without releasing the instance, so the next PlayDevourChewSound can
            // restart the same one.
            devourChewSoundInstance.stop(STOP_MODE.IMMEDIATE);
        }
    }


    //Shield logic
    public void ShowShield()
    {
        // Showing and activating are refused during the death state, while hiding and deactivating
        // are always allowed. This way death can remove the shield but nothing can bring it back.
        if (BossOrangeSM.CurrentState != BossOrangeDeathState)
        {
            shieldScript.ActivateSpriteRenderer();
        }
    }

    public void HideShield()
    {
        shieldScript.DeactivateSpriteRenderer();
    }

    public void ActivateShield()
    {
        if (BossOrangeSM.CurrentState != BossOrangeDeathState)
        {
            shieldScript.ActivateShield();
        }
    }

    public void DeactivateShield()
    {
        shieldScript.DeactivateShield();
    }

    public void SetBossMaterialAddedColorFadeTo(float fadeAmount)
    {
        // Writes the float named _AddedColorFade on the boss's own material copy. Start writes 1
        // right after setting the added colour.
        bossMaterial.SetFloat("_AddedColorFade", fadeAmount);
    }

    public void SetCanUseUpBashTrue()
    {
        CanUseUpBash = true;
    }

    public void SetCanUseUpBashFalse()
    {
        CanUseUpBash = false;
    }

    public void SetShieldUpTrue()
    {
        ShieldIsFacingUp = true;
    }

    public void SetShieldUpFalse()
    {
        ShieldIsFacingUp = false;
    }

    /// <summary>
    /// The chosen particle object is moved to the position, turned on and turned off 2 s later. A
    /// second call within those 2 s does not extend the time, because the earlier pending call
    /// still turns it off.
    /// </summary>
    public void PositionAndActivateRockParticlesLeftOrRight(bool rightParticles, Vector3 newPosition)
    {
        if (rightParticles == true)
        {
            if (skillRockParticlesRight != null)
            {
                skillRockParticlesRight.transform.position = newPosition;
                skillRockParticlesRight.SetActive(true);
                Invoke("DeactivateRockParticlesRight", 2f);
            }
        }
        else
        {
            if (skillRockParticlesLeft != null)
            {
                skillRockParticlesLeft.transform.position = newPosition;
                skillRockParticlesLeft.SetActive(true);
                Invoke("DeactivateRockParticlesLeft", 2f);
            }
        }
    }


    public void DeactivateRockParticlesLeft()
    {
        if (skillRockParticlesLeft != null)
        {
            skillRockParticlesLeft.SetActive(false);
        }
    }

    public void DeactivateRockParticlesRight()
    {
        if (skillRockParticlesRight != null)
        {
            skillRockParticlesRight.SetActive(false);
        }
    }

    public void ActivateRoofDustParticles()
    {
        if(roofDustParticles != null)
        {
            roofDustParticles.SetActive(true);
            Invoke("DeactivateRoofDustParticles", 2f);
        }
    }

    private void DeactivateRoofDustParticles()
    {
        if (roofDustParticles != null)
        {
            roofDustParticles.SetActive(false);
        }
    }

    public void ActivateRoofRockParticles()
    {
        if (roofRockParticles != null)
        {
            roofRockParticles.SetActive(true);
            // Roof rocks stay on 0.8 s longer than the roof dust, which is turned off after 2 s.
            Invoke("DeactivateRoofRockParticles", 2.8f);
        }
    }

    private void DeactivateRoofRockParticles()
    {
        if (roofRockParticles != null)
        {
            roofRockParticles.SetActive(false);
        }
    }

    public void SetBossPlayerColliderShouldBeTriggerTo(bool boolean)
    {
        // Only true is written to isTrigger here. Passing false changes the flags that
        // bossPlayerColliderScript reads, and that script is left to restore the collider.
        if (boolean == true)
        {
            bossPlayerColliderScript.bossPlayerCollider.isTrigger = true;
        }

        //We use this to interrupt the flip logic, if it is turned on again before the invoke
        if (IsInvoking("SetBossPlayerColliderShouldBeTriggerToFalse"))
        {
            // Cancelling the pending false reset keeps an explicit call from being undone 0.01 s
            // later by a flip's scheduled reset.
            CancelInvoke("SetBossPlayerColliderShouldBeTriggerToFalse");
        }

        BossPlayerColliderShouldBeTrigger = boolean;
        bossPlayerColliderScript.IgnoreCollision = boolean;
    }

    //We need this method, because the attack state specific transition methods can't handle parameters
    public void SetBossPlayerColliderToTrigger()
    {
        // This takes no parameters, so it can be used where the set-to method with a bool argument
        // cannot be called.
        SetBossPlayerColliderShouldBeTriggerTo(true);
    }

    ///<summary>
    ///Auxiliar method to create a pool of generic game objects
    ///</summary>
    public void CreatePool()
    {
        gameObjectPoolBossOrange = new List<GameObject>();
    }

    ///<summary>
    ///Method to search for a specific game object (by name) within a generic game pool
    ///</summary>
    public GameObject SearchPool(string name)
    {
        // Matches by substring and returns the first hit. Instantiated copies get a "(Clone)"
        // suffix but still contain the prefab name, so they are found. Any pooled object whose
        // name contains the searched text can match.
        GameObject searchPool = gameObjectPoolBossOrange.Find(x => x.name.Contains(name));
        if (searchPool != null)
        {
            return searchPool;
        }
        else
        {
            return null;
        }
    }

    ///<summary>
    ///Method to spawn a generic game object from a pool by activating a game object previusly added to the pool
    ///</summary>
    public GameObject ActivateObjectFromPool(GameObject reference, Vector2 position, Quaternion rotation)
    {
        //We search the pool for the given object
        GameObject obj = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));

        //if true, we have found the object
        if (obj != null)
        {
            //object is in the pool, so we remove it from pool
            gameObjectPoolBossOrange.Remove(obj);

            //and move it to it's spawn position
            obj.transform.SetPositionAndRotation(position, rotation);
        }
        //if false, it is not in the pool and we will generated a new one instead
        else
        {
            // With no pooled match, a new copy is made. It joins the pool only when it is
            // returned.
            obj = Instantiate(reference, position, rotation);
        }

        //we activate it, it's components, but most importantly, it's animation
        obj.SetActive(true);

        //and return it for later use, if needed
        return obj;
    }

    ///<summary>
    ///Method to return a previously activated object from a pool
    ///</summary>
    public void ReturnObjectToPool(GameObject obj)
    {
        //We add it back to the pool
        gameObjectPoolBossOrange.Add(obj);

        //We deactivate it, and it's components
        obj.SetActive(false);

        //To clean our edited transform
        obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
    }

    ///<summary>
    ///Method to return a previously activated object from a pool, delayed for a given time
    ///</summary>
    public void ReturnObjectToPool(GameObject obj, float time)
    {
        if (obj != null)
        {
            // The delay is a coroutine on this component, so it ends if the boss object is
            // deactivated, and the object then stays out of the pool.
            StartCoroutine(DelayAndReturnObjectToPool(obj, time));
        }
    }
    IEnumerator DelayAndReturnObjectToPool(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        // The second null check covers objects destroyed during the wait.
        if (obj != null)
        {
            gameObjectPoolBossOrange.Add(obj);
            obj.SetActive(false);
            obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        }
    }

    public void InvokeShieldPressFallTween()
    {
        // Calls aa by name after 0.2 s, and aa starts the second tween of the shield-press attack.
        // Renaming aa breaks this without any compile error.
        Invoke("aa", 0.2f);
    }

    public void aa()
    {
        BossOrangeAttack2.StartSecondTween();
    }

    public void KillCurrentTweenIfNotNull()
    {
        if (CurrentTween != null)
        {
            // The reference is cleared after Kill, so calling this again, or in any later state,
            // does nothing.
            CurrentTween.Kill();
            CurrentTween = null;
        }
    }

    public void BossDeath()
    {
        //First we unlock the skills of the defeated kamis that are not unlocked yet
        if (gameMaster.GameData.currentGameDataDictionary.ContainsKey("cocoonWasEnergized") == false)
        {
            for (int i = 0; i < DataSingleton.defeatedKamiList.Count; i++)
            {
                if (DataSingleton.unlockedSkillList.Contains(DataSingleton.defeatedKamiList[i]) == false)
                {
                    gameMaster.SetTargetSkillUnlockedTo(DataSingleton.defeatedKamiList[i], true);
                }
            }

        }

        // The animator is stopped and the hitbox, tween and damage flags are cleared, so no attack
        // or hit can continue once death has begun.
        Anim.enabled = false;
        NewAttackWithHitbox = false;
        KillCurrentTweenIfNotNull();
        GameMaster.BossCanDie = false;
        CanTakeHit = false;

        // The death explosion and energy ball colours are shared static fields, so they are filled
        // with this kami's colours before TriggerBossDeath runs.
        KamiExplosionScript.deathExplosionActionLinesGradient = bossOrangeData.deathExplosionActionLinesColor;
        KamiExplosionScript.deathExplosionBallColoredColor = bossOrangeData.deathExplosionBallColoredColor;
        KamiExplosionScript.deathExplosionColoredParticlesGradient = bossOrangeData.deathExplosionColoredParticlesGradient;
        KamiExplosionScript.deathExplosionFlamesGradient = bossOrangeData.deathExplosionFlamesGradient;
        KamiExplosionScript.deathExplosionRetractingBallColor = bossOrangeData.deathExplosionRetractingBallColor;
        KamiExplosionScript.deathExplosionRingColoredColor = bossOrangeData.deathExplosionRingColoredColor;

        KamiEnergyBallScript.energyBallFlamesGradient = bossOrangeData.energyBallFlamesGradient;
        KamiEnergyBallScript.energyBallOutGlareColor = bossOrangeData.energyBallOutGlareColor;
        KamiEnergyBallScript.energyBallPulseColor = bossOrangeData.energyBallPulseColor;

        //Third, we collect boss hp and sent it to the player
        gameMaster.TriggerBossDeath(orangeVirtualPosition.position);
    }

    //COLLAPSE SPAWN PROJECTILES METHODS
    public void SpawnCollapseRock()
    {
        ActivateRoofDustParticles();
        ActivateRoofRockParticles();
        FoundNewXpos = false;

        // A miss is a rock landing farther from the player than the targeted distance. For
        // example, with a limit of 3, the third miss moves CurrentXpos next to the player. The
        // fourth call then takes the else branch, clears the counter and drops that rock near the
        // player.
        if (CollapseProjectilesDistantCounter < bossOrangeData.collapseProjectileMaxNumberOfMisses)
        {
            //We try and find a random distance that has not been randomized before
            while (FoundNewXpos == false)
            {
                // This loop repeats until a random x lies more than the minimum distance from the
                // last rock. The spawn area must be wide enough for such a value to exist for any
                // LastXpos, or the loop never ends.
                CurrentXpos = Random.Range(bossOrangeData.collapseSpawnAreaXmin, bossOrangeData.collapseSpawnAreaXmax);

                //x positive, detects if the difference between both is greater than minimum distance allowed
                if (Mathf.Abs(LastXpos - CurrentXpos) > bossOrangeData.collapseProjectileMinDistanceFromLast)
                {
                    FoundNewXpos = true;
                }
            }

            // The miss is counted before spawning. The spawn itself uses the random x whatever its
            // distance from the player.
            if (Mathf.Abs(CurrentXpos - Player.transform.position.x) > bossOrangeData.collapseProjectileTargetedDistanceFromPlayer)
            {
                CollapseProjectilesDistantCounter++;
            }

            SpawnCollapseProjectile();

            if (CollapseProjectilesDistantCounter >= bossOrangeData.collapseProjectileMaxNumberOfMisses)
            {
                int playerDistanceFromBoss;
                if (transform.position.x > Player.transform.position.x)
                {
                    //-1 means facing left
                    playerDistanceFromBoss = -1;
                }
                else
                {
                    //1 means facing right
                    playerDistanceFromBoss = 1;
                }

                //We move last attack to near target
                CurrentXpos = Mathf.Clamp(Player.transform.position.x + (0.2f * playerDistanceFromBoss), bossOrangeData.collapseSpawnAreaXmin, bossOrangeData.collapseSpawnAreaXmax);

                // A target within 1.8 of the boss is pushed to 1.8 from the boss on the player's
                // side, and that value is not clamped to the spawn area. For example, with the
                // boss at 0 and the player at -1, the target is -1.2, which is then replaced by
                // -1.8.
                if (Mathf.Abs(CurrentXpos - transform.position.x) < 1.8f)
                {
                    CurrentXpos = transform.position.x + (1.8f * playerDistanceFromBoss);
                }
            }
        }
        else
        {
            CollapseProjectilesDistantCounter = 0;
            // This reuses CurrentXpos from the previous call, the spot next to where the player
            // stood then, and not a new random one.
            SpawnCollapseProjectile();
        }
    }

    private void SpawnCollapseProjectile()
    {
        // Rocks always appear at height 7 with a random whole-degree z rotation from 0 to 359,
        // because the int overload of Random.Range excludes 360.
        Vector3 spawnPosition = new Vector3(CurrentXpos, 7f, 0);

        // Rocks come from the pool, so each rock's own script is expected to hand it back through
        // ReturnObjectToPool.
        ActivateObjectFromPool(bossOrangeData.orangeCollapseProjectile, spawnPosition, Quaternion.Euler(0, 0, Random.Range(0, 360)));

        LastXpos = CurrentXpos;
        LastBasicRainTime = Time.time;
    }

    public void SpawnAddedAttackRocks(int minRocks, int maxRocks)
    {
        // The +1 makes the maximum inclusive, because the int overload of Random.Range excludes
        // its upper bound. For example, min 2 and max 4 give 2, 3 or 4 rocks.
        var randomInt = Random.Range(minRocks, maxRocks + 1);
        for (int i = 0; i < randomInt; i++)
        {
            // Rock i is scheduled at i times the delay, so the first rock spawns at once and the
            // rest follow at even intervals.
            Invoke("SpawnCollapseRock", i * bossOrangeData.shockwaveCollapseDelayBetweenRocks);
        }
    }

    public void PlayLickSound()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.orange_Lick, transform.position);
    }

    public void IntroSurgeShield()
    {
        // This fires the same animator trigger that the parry branch of TakeHit uses.
        Anim.SetTrigger("trigger");
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        // Draws the ground-check ray in the editor with the same length that CheckIfGrounded uses.
        Gizmos.DrawLine(groundCheck.position, new Vector3(groundCheck.position.x, groundCheck.position.y - bossOrangeData.groundCheckRaycastLength, groundCheck.position.z));
    }

    private void OnDisable()
    {
        // Pending rocks scheduled by SpawnAddedAttackRocks are dropped when the boss is disabled.
        // Other pending Invoke calls are not cancelled here.
        CancelInvoke("SpawnCollapseRock");
    }
}
