/*
 * Drives one boss fight. Awake builds a state machine with intro, hub, laugh, death and eleven
 * attack states, sets the global fight flags, and starts the machine in the intro state. Update
 * and FixedUpdate then pass control to the current state's LogicUpdate and PhysicsUpdate. The
 * states call back in for movement, cooldown checks, wall and ground raycasts, pillar spawning
 * from a name-matched object pool, and fury bookkeeping. Damage enters through TakeHit and updates
 * the health stored statically on BossBarScript. Start depends on Awake having found Player,
 * SpriteRenderer and gameMaster, and it backdates every cooldown so each attack is ready at once.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using FMODUnity;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Random = UnityEngine.Random;

public class BossBrown : MonoBehaviour, IDamageable
{
    [SerializeField] public GameObject superSlamTrackIndicator;
    [SerializeField] public GameObject seismicImpactAntecipationObj;
    [SerializeField] public GameObject seismicImpactHitObj;
    
    /// <summary>
    /// Tuning asset read throughout. Each of its per-level arrays is indexed with BossFightLevel -
    /// 1, so level 1 reads index 0, and every array needs an entry for the highest level used.
    /// </summary>
    [SerializeField] public BossBrownData bossBrownData;
    [SerializeField] public FmodEventsData fmodEventsData;
    
    [SerializeField] public HitEffectsScript hitEffectsScript;
    [SerializeField] public BossBarScript bossBar;
    [SerializeField] public BossPlayerColliderScript bossPlayerColliderScript;
    [SerializeField] public Collider2D BossCollider;
    /// <summary>
    /// Anchor point used for the execution prefab in TakeHit and for the death sequence in
    /// BossDeath.
    /// </summary>
    [SerializeField] public Transform orangeVirtualPosition;
    
    /// <summary>
    /// Origin of the downward ground raycast and of the editor gizmo that draws it.
    /// </summary>
    [SerializeField] private Transform groundCheck;
    [SerializeField] public Transform aux;

    [SerializeField] private Material materialWhite;
    [SerializeField] private Material materialDefault;

    /// <summary>
    /// Awake assigns the state machine and all its states. Attacks 2, 5 and 9 share the "bigBuild"
    /// animation name, and attacks 3 and 8 share "build".
    /// </summary>
    public BossBrownSM BossBrownSM { get; private set; }
    public BossBrownDeathState BossBrownDeathState { get; private set; }
    public BossBrownIntroState BossBrownIntroState { get; private set; }
    public BossBrownLaughState BossBrownLaughState { get; private set; }
    public BossBrownHubState BossBrownHubState { get; private set; }
    public BossBrownAttack0 BossBrownAttack0 { get; private set; }
    public BossBrownAttack1 BossBrownAttack1 { get; private set; }
    public BossBrownAttack2 BossBrownAttack2 { get; private set; }
    public BossBrownAttack3 BossBrownAttack3 { get; private set; }
    public BossBrownAttack4 BossBrownAttack4 { get; private set; }
    public BossBrownAttack5 BossBrownAttack5 { get; private set; }
    public BossBrownAttack6 BossBrownAttack6 { get; private set; }
    public BossBrownAttack7 BossBrownAttack7 { get; private set; }
    public BossBrownAttack8 BossBrownAttack8 { get; private set; }
    public BossBrownAttack9 BossBrownAttack9 { get; private set; }
    public BossBrownAttack10 BossBrownAttack10 { get; private set; }
    
    public Rigidbody2D RB { get; private set; }
    public Player Player { get; private set; }
    public Animator Anim { get; private set; }
    public SpriteRenderer SpriteRenderer{ get; private set; }

    public GameMaster gameMaster { get; set; }
    
    /// <summary>
    /// Set true on every accepted hit in TakeHit; nothing in this class clears it again.
    /// </summary>
    public bool HasTakenHit { get; set; }
    public bool HitStop { get; set; }
    /// <summary>
    /// Times in Time.time seconds when each attack last started. The matching Check...Cooldown
    /// method compares the current time against these.
    /// </summary>
    public float CrushingClawStartTime { get; set; }
    public float SeismicImpactStartTime { get; set; }
    public float PushingStoneStartTime { get; set; }
    public float QuickKickStartTime { get; set; }
    public float MonolithStartTime { get; set; }
    public float DustCloudStartTime { get; set; }
    public float DiveCooldownStartTime { get; set; }
    public float PillarWaveStartTime { get; set; }
    public float SuperSlamStartTime { get; set; }

    /// <summary>
    /// A tween started by a state. KillCurrentTweenIfNotNull kills it and clears the reference.
    /// </summary>
    public Tween CurrentTween { get; set; }
    /// <summary>
    /// Copy of RB.velocity taken at the start of each Update. The single-axis velocity setters keep
    /// the other axis from this copy, not from the live body.
    /// </summary>
    public Vector2 CurrentVelocity { get; private set; }
    /// <summary>
    /// -1 means facing left and +1 means facing right. Start sets -1, and after that only Flip
    /// changes it, always together with a 180° turn about Y.
    /// </summary>
    public int FacingDirection { get; private set; }
    public int AttackDirection { get; set; }
    
    public int BossCurrentDamage { get; set; }
    public HitEffectsScript.HitEffect BossCurrentEffect { get; set; }
    public float TimeBetweenCollapseCurrentLv { get; set; } 
    public bool NewAttackWithHitbox { get; set; }
    

    /// <summary>
    /// Gate for TakeHit. Start sets it true and BossDeath sets it false.
    /// </summary>
    public bool CanTakeHit { get; set; }
    
    public float CurrentPushSpeed { get; set; }
    
    public float CurrentPushDuration { get; set; }
    
    public bool IsCheckingForWallPush { get; set; }
    public bool ShouldLaugh { get; private set; }
    /// <summary>
    /// Kept between 0 and furyMaxStacks. Damage taken and missed attacks raise it, and ResetFury
    /// sets it back to 0.
    /// </summary>
    public float CurrentFuryStacks { get; private set; }
    
    /// <summary>
    /// Scratch vector shared by the velocity setters and the pillar spawners. Each use sets both
    /// components before reading it. TakeHit declares a local of the same name, which hides this
    /// field there.
    /// </summary>
    private Vector2 workspace;
    /// <summary>
    /// Per-instance copy of the sprite material made in Start, so the added-color properties set on
    /// it change only this boss.
    /// </summary>
    private Material bossMaterial;
    /// <summary>
    /// Passed to the player-collider overlap in CheckIfPlayerCollidingWithWall; Awake assigns
    /// whatIsGround to its layerMask.
    /// </summary>
    ContactFilter2D contactFilter2D;
    public List<BossBrownPushingStoneScript> ActivePushingStones = new List<BossBrownPushingStoneScript>();
    public List<BossBrownMonolithScript> ActiveMonoliths = new List<BossBrownMonolithScript>();
    
    /// <summary>
    /// Reused result list for that overlap query.
    /// </summary>
    List<Collider2D> contacts = new List<Collider2D>();
    
    private void Awake()
    {
        // Marks the static game state as being in Brown's fight and at Brown's save point before
        // any state is created.
        KamiDialogueManagerScript.kamiTextOnRightSide = true;
        DataSingleton.Instance.CurrentKami = DataSingleton.Kami.BROWN;
        DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Brown;
          
        // Each state receives this boss, the machine, the data asset and the name of its
        // animation.
        BossBrownSM = new BossBrownSM();
        
        BossBrownDeathState = new BossBrownDeathState(this, BossBrownSM, bossBrownData, "death");
        BossBrownIntroState = new BossBrownIntroState(this, BossBrownSM, bossBrownData, "intro");
        BossBrownHubState = new BossBrownHubState(this, BossBrownSM, bossBrownData, "hub");
        BossBrownLaughState = new BossBrownLaughState(this, BossBrownSM, bossBrownData, "laugh");
        
        BossBrownAttack0 = new BossBrownAttack0(this, BossBrownSM, bossBrownData, "slam");
        BossBrownAttack1 = new BossBrownAttack1(this, BossBrownSM, bossBrownData, "crushingClaw");
        BossBrownAttack2 = new BossBrownAttack2(this, BossBrownSM, bossBrownData, "bigBuild");
        BossBrownAttack3 = new BossBrownAttack3(this, BossBrownSM, bossBrownData, "build");
        BossBrownAttack4 = new BossBrownAttack4(this, BossBrownSM, bossBrownData, "quickKick");
        BossBrownAttack5 = new BossBrownAttack5(this, BossBrownSM, bossBrownData, "bigBuild");
        BossBrownAttack6 = new BossBrownAttack6(this, BossBrownSM, bossBrownData, "superSlam");
        BossBrownAttack7 = new BossBrownAttack7(this, BossBrownSM, bossBrownData, "dive");
        BossBrownAttack8 = new BossBrownAttack8(this, BossBrownSM, bossBrownData, "build");
        BossBrownAttack9 = new BossBrownAttack9(this, BossBrownSM, bossBrownData, "bigBuild");
        BossBrownAttack10 = new BossBrownAttack10(this, BossBrownSM, bossBrownData, "rageAttack");
        
        Anim = GetComponent<Animator>();
        RB = GetComponent<Rigidbody2D>();
        Player = FindObjectOfType<Player>();
        
        BossBrownSM.Initialize(BossBrownIntroState);
        gameMaster = FindObjectOfType<GameMaster>();
        SpriteRenderer = GetComponent<SpriteRenderer>();
        
        contactFilter2D.layerMask = bossBrownData.whatIsGround;
        
        // Only an unset level (zero or below) takes the data asset's default. A level already
        // stored is kept, and it selects the index of every per-level array.
        if (DataSingleton.BossFightLevel <= 0)
        {
            DataSingleton.BossFightLevel = bossBrownData.bossBrownCurrentLevel;
        }
        
        DataSingleton.BossFightSceneIndex = GameMaster.ReturnLoadedScene();
        GameMaster.IsFightingBoss = true;
        GameMaster.gameCanBePaused = false;
        
        // These static fields outlive the scene, so they are reset here; otherwise values from an
        // earlier fight would carry into this one.
        BossBrownHubState.remainingFullStackAttacksToFuryBlast
            = bossBrownData.furyFullStackAttacksBeforeBlast[DataSingleton.BossFightLevel - 1];
        BossBrownHubState.skipIdleTime = false;
        BossBrownAttack6.playerAlreadyTookDamageToSuperSlam = false;
        BossBrownSlamRockScript.slamAlreadyHit = false;
        BossBrownPushingStoneScript.pushingPlayerInstance = null;
    }

    public float BossBlinkCurveTime { get; set; }
    public bool BossIsBlinking { get; set; }

    private void Start()
    {
        // Records the first meeting, writes the save point index and a random "rageQuit" value
        // from 0 to 9 into the slot data, and saves the slot.
        gameMaster.KamiFirstMeet(DataSingleton.Instance.CurrentKami);
        gameMaster.GameData.currentGameDataDictionary["savePointIndex"] =
            ((int)DataSingleton.CurrentSavePointIndex).ToString();
        gameMaster.GameData.currentGameDataDictionary["rageQuit"] = Random.Range(0, 10).ToString();
        gameMaster.SaveCurrentSlotData();
        
        // Swaps in a private material copy before any added-color property is set on it.
        bossMaterial = Instantiate(SpriteRenderer.material);
        SpriteRenderer.material = bossMaterial;
        
        bossMaterial.SetColor("_AddedColor", bossBrownData.hitFlashColor);
        SetBossMaterialAddedColorFadeTo(1f);
        
        // Must run before any ActivateObjectFromPool call, because SearchPool reads this list.
        CreatePool();
        
        FacingDirection = -1;
        
        // Example: bossBaseHP 1000, bossHPIncreaseByLevel 0.5, level 2 and multiplier 1 give (1000
        // + 1000 × 0.5 × 2) × 1 = 2000. In hard mode the multiplier is chosen by how many Kami are
        // already defeated.
        float healthMultiplier = 1f;
        
        if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode)
        {
            healthMultiplier = Player.playerData.hardModeBossHealthMultipliers[DataSingleton.defeatedKamiList.Count];
        }
        
        BossBarScript.BossMaxHealth = (bossBrownData.bossBaseHP + bossBrownData.bossBaseHP * bossBrownData.bossHPIncreaseByLevel * (DataSingleton.BossFightLevel)) * healthMultiplier;
        // Adding the full maximum and clamping fills the bar from any non-negative leftover value,
        // including one left from an earlier fight.
        ChangeHealth(BossBarScript.BossMaxHealth);
        
        GameMaster.BossCanDie = true;
        CanTakeHit = true;
        
        FacePlayer();

        if (FindObjectOfType<MusicManagerScript>() != null)
        {
            FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData
                .fmodBossData.kami_music_array[(int)DataSingleton.Instance.CurrentKami]);
        }
        
        // Backdating by 99 seconds makes every cooldown shorter than 99 seconds read as ready on
        // the first frame.
        SeismicImpactStartTime = Time.time - 99f;
        CrushingClawStartTime = Time.time - 99f;
        PushingStoneStartTime = Time.time - 99f;
        QuickKickStartTime = Time.time - 99f;
        MonolithStartTime = Time.time - 99f;
        SuperSlamStartTime = Time.time - 99f;
        DustCloudStartTime = Time.time - 99f;
        DiveCooldownStartTime = Time.time - 99f;
        PillarWaveStartTime = Time.time - 99f;
    }
    
    private void Update()
    {
        // The velocity is copied before the state logic runs, so states and setters see this
        // frame's body velocity.
        CurrentVelocity = RB.velocity;
        BossBrownSM.CurrentState.LogicUpdate();
    }

    private void FixedUpdate()
    {
        BossBrownSM.CurrentState.PhysicsUpdate();
    }

    /// <summary>
    /// An attack is ready once the current time reaches its start time plus the cooldown for the
    /// current level. Example: start 10 with cooldown 4 becomes ready at 14.
    /// </summary>
    public bool CheckCrushingClawCooldown()
    {
        return Time.time >= CrushingClawStartTime + bossBrownData.bossBrownAtk1CooldownArray[DataSingleton.BossFightLevel - 1];
    }
    
    public bool CheckSeismicImpactCooldown()
    {
        return Time.time >= SeismicImpactStartTime + bossBrownData.bossBrownAtk2CooldownArray[DataSingleton.BossFightLevel - 1];
    }
    
    public bool CheckPushingStoneCooldown()
    {
        return Time.time >= PushingStoneStartTime + bossBrownData.bossBrownAtk3CooldownArray[DataSingleton.BossFightLevel - 1];
    }
    
    public bool CheckQuickKickCooldown()
    {
        return Time.time >= QuickKickStartTime + bossBrownData.bossBrownAtk4CooldownArray[DataSingleton.BossFightLevel - 1];
    }
    
    public bool CheckMonolithCooldown()
    {
        return Time.time >= MonolithStartTime + bossBrownData.bossBrownAtk5CooldownArray[DataSingleton.BossFightLevel - 1];
    }
    
    public bool CheckDustCloudCooldown()
    {
        return Time.time >= DustCloudStartTime + bossBrownData.dustCloudCooldownArray[DataSingleton.BossFightLevel - 1];
    }
    
    public bool CheckPillarWaveCooldown()
    {
        return Time.time >= PillarWaveStartTime + bossBrownData.pillarWaveCooldownArray[DataSingleton.BossFightLevel - 1];
    }
    
    public bool CheckDiveCooldown()
    {
        return Time.time >= DiveCooldownStartTime + bossBrownData.diveCooldownArray[DataSingleton.BossFightLevel - 1];
    }
    
    public bool CheckSuperSlamCooldown()
    {
        // Super slam uses one fixed cooldown instead of a per-level array.
        return Time.time >= SuperSlamStartTime + bossBrownData.superSlamCooldown;
    }

    /// <summary>
    /// Pushes the five cast attacks so none is ready sooner than castAttacksSharedDelay from now.
    /// Later start times are left alone. Example: now 50, cooldown 8, delay 2 give a floor of 44. A
    /// start of 30 becomes 44, ready at 52. A start of 47 stays, ready at 55. Crushing claw, quick
    /// kick, dive and super slam are not changed.
    /// </summary>
    public void AddDelayToCastAttacks()
    {
        DustCloudStartTime = Mathf.Clamp(DustCloudStartTime, 
            Time.time - bossBrownData.dustCloudCooldownArray[DataSingleton.BossFightLevel - 1] 
            + bossBrownData.castAttacksSharedDelay, float.MaxValue);
        
        SeismicImpactStartTime = Mathf.Clamp(SeismicImpactStartTime, 
            Time.time - bossBrownData.bossBrownAtk2CooldownArray[DataSingleton.BossFightLevel - 1] 
            + bossBrownData.castAttacksSharedDelay, float.MaxValue);
        
        MonolithStartTime = Mathf.Clamp(MonolithStartTime, 
            Time.time - bossBrownData.bossBrownAtk5CooldownArray[DataSingleton.BossFightLevel - 1]
            + bossBrownData.castAttacksSharedDelay, float.MaxValue);
        
        PushingStoneStartTime = Mathf.Clamp(PushingStoneStartTime, 
            Time.time - bossBrownData.bossBrownAtk3CooldownArray[DataSingleton.BossFightLevel - 1] 
            + bossBrownData.castAttacksSharedDelay, float.MaxValue);
        
        PillarWaveStartTime = Mathf.Clamp(PillarWaveStartTime, 
            Time.time - bossBrownData.pillarWaveCooldownArray[DataSingleton.BossFightLevel - 1]
            + bossBrownData.castAttacksSharedDelay, float.MaxValue);
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (CanTakeHit)
        {
            // Execution path: the boss can die, the red mark is active and the player is in the
            // scythe state. It clears both flags, moves the sprite to the UI sorting layer, and
            // sets amount to 0, so this hit deals no damage and adds no fury.
            if (GameMaster.BossCanDie && GameMaster.RedMarkOnEnemyIsActive && Player.StateMachine.CurrentState == Player.ScytheState)
            {
                SpriteRenderer.sortingLayerName = "UI";
                GameMaster.gameCanBePaused = false;

                GameMaster.BossCanDie = false;
                GameMaster.RedMarkOnEnemyIsActive = false;
                amount = 0;
                
                BossRedExecutionMarkScript.currentExecutionState = BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted;
                // Registers this boss as the target of the running execution.
                BossRedExecutionMarkScript.currentExecutionDamageable = GetComponent<IDamageable>();

                // The horizontal offset is multiplied by FacingDirection, so it mirrors with the
                // boss's facing. The prefab is created as a child of the boss.
                Vector2 workspace = new Vector2(orangeVirtualPosition.position.x + bossBrownData.redExecutionOffsets.x * FacingDirection, orangeVirtualPosition.position.y + bossBrownData.redExecutionOffsets.y);
                Instantiate(Player.playerData.playerScytheData.scytheExecutionPrefabObj, workspace, Quaternion.Euler(0, 0, 0), transform);
            }
            else
            {
                // Any other accepted hit restarts the blink from the start of its curve.
                BossIsBlinking = true;
                BossBlinkCurveTime = 0;
            }
            
            hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, BossCollider, attackerCollider, 
                HitEffectsScript.TargetType.BossOrEnemy);
            
            // Health and fury both use amount after the execution path may have zeroed it.
            ChangeHealth(-amount);
            HasTakenHit = true;

            Player.CheckForRedMarkOnEnemy();
            // Example: amount 10 with multiplier 0.5 adds 5 stacks, capped at furyMaxStacks.
            CurrentFuryStacks = Mathf.Clamp(CurrentFuryStacks + amount * bossBrownData.furyDamageTakenToFuryMultiplier, 0, bossBrownData.furyMaxStacks);
        }
    }

    public void CreatePillarWavePillar(Vector2 pos)
    {
        ActivateObjectFromPool(bossBrownData.superSlamPillarObj, pos, Quaternion.Euler(0, 0, bossBrownData.superSlamPillarFirstAngle));
    }

    /// <summary>
    /// Spawns a mirrored pair around the boss's current position. The left pillar is also turned
    /// 180° about Y so it faces the other way. CreateSuperSlamPillarsSecond does the same with the
    /// second offsets and angle.
    /// </summary>
    public void CreateSuperSlamPillarsFirst()
    {
        workspace.Set(transform.position.x + bossBrownData.superSlamPillarFirstOffsets.x,
            transform.position.y + bossBrownData.superSlamPillarFirstOffsets.y);
        ActivateObjectFromPool(bossBrownData.superSlamPillarObj, workspace, Quaternion.Euler(0, 0, bossBrownData.superSlamPillarFirstAngle));
        
        workspace.Set(transform.position.x - bossBrownData.superSlamPillarFirstOffsets.x,
            transform.position.y + bossBrownData.superSlamPillarFirstOffsets.y);
        ActivateObjectFromPool(bossBrownData.superSlamPillarObj, workspace, Quaternion.Euler(0, 180, bossBrownData.superSlamPillarFirstAngle));
    }
    
    public void CreateSuperSlamPillarsSecond()
    {
        workspace.Set(transform.position.x + bossBrownData.superSlamPillarSecondOffsets.x,
            transform.position.y + bossBrownData.superSlamPillarSecondOffsets.y);
        ActivateObjectFromPool(bossBrownData.superSlamPillarObj, workspace, Quaternion.Euler(0, 0, bossBrownData.superSlamPillarSecondAngle));
        
        workspace.Set(transform.position.x - bossBrownData.superSlamPillarSecondOffsets.x,
            transform.position.y + bossBrownData.superSlamPillarSecondOffsets.y);
        ActivateObjectFromPool(bossBrownData.superSlamPillarObj, workspace, Quaternion.Euler(0, 180, bossBrownData.superSlamPillarSecondAngle));
    }

    private bool IsInside(Collider2D c, Vector3 point)
    {
        // ClosestPoint returns the point itself when it lies inside the collider, so equality
        // means inside. The cast sets z to 0, so a point with a non-zero z never matches.
        return (Vector3)c.ClosestPoint(point) == point;
    }

    private void SetMaterialToDefault()
    {
        SpriteRenderer.material = materialDefault;
    }
    
    /// <summary>
    /// Calling SetVelocityX and then SetVelocityY in the same frame loses the first value, because
    /// each setter copies the other axis from the Update copy. Use SetVelocityXAndY to set both.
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

    public void SetVelocityZero()
    {
        RB.velocity = Vector2.zero;
        // The copy is cleared as well, so later single-axis setters this frame keep 0 on the other
        // axis.
        CurrentVelocity = Vector2.zero;
    }
    
    public void ResetGravity()
    {
        RB.gravityScale = bossBrownData.baseGravityScale;
    }

    public void ChangeHealth(float changeValue)
    {
        // Negative values damage and positive values heal, always kept within 0 and the maximum.
        // The bar is redrawn only when one is assigned.
        BossBarScript.BossCurrentHP = Mathf.Clamp(BossBarScript.BossCurrentHP + changeValue, 0, BossBarScript.BossMaxHealth);

        if (bossBar != null)
        {
            bossBar.UpdateBossHealthBar(BossBarScript.BossCurrentHP);
        }
    }

    public bool CheckIfGrounded()
    {
        // RaycastHit2D converts to true only when the ray hit a collider on the ground mask.
        return Physics2D.Raycast(groundCheck.position, Vector2.down, bossBrownData.groundCheckRaycastLength, 
            bossBrownData.whatIsGround);
    }
    
    public bool CheckIfPlayerCollidingWithWall()
    {
        Player.playerCollider.OverlapCollider(contactFilter2D, contacts);
        
        for (int i = 0; i < contacts.Count; i++)
        {
            // True as soon as any overlapping collider carries the "WallTag" tag.
            if (contacts[i].CompareTag("WallTag"))
            {
                return true;
            }
        }

        return false;
    }
    
    public float CheckDistanceToWallRight()
    {
        // When nothing is hit within 99 units, the result is a default hit with distance 0, so 0
        // means either touching a wall or no wall in range. Front and Back use transform.right,
        // which turns with Flip, so they follow the facing.
        return Physics2D.Raycast(transform.position, Vector2.right, 99, bossBrownData.whatIsGround).distance;
    }
    
    public float CheckDistanceToWallLeft()
    {
        return Physics2D.Raycast(transform.position, Vector2.left, 99, bossBrownData.whatIsGround).distance;
    }
    
    public float CheckDistanceToWallFront()
    {
        return Physics2D.Raycast(transform.position, transform.right, 99, bossBrownData.whatIsGround).distance;
    }
    
    public float CheckDistanceToWallBack()
    {
        return Physics2D.Raycast(transform.position, transform.right * -1, 99, bossBrownData.whatIsGround).distance;
    }

    public void AnimationActionTrigger()
    {
        // Animation events reach the current state only while it is not exiting. An event that
        // fires during a transition is dropped.
        if(!BossBrownSM.CurrentState.ReturnIfExitingState())
        {
            BossBrownSM.CurrentState.AnimationActionTrigger();
        }
    }

    public void AnimationFinishTrigger()
    {
        if(!BossBrownSM.CurrentState.ReturnIfExitingState())
        {
            BossBrownSM.CurrentState.AnimationFinishTrigger();
        }
    }

    public void FacePlayer()
    {
        // Compares against the first entry of the enemy target list. An equal x counts as "left of
        // target", so the boss faces left. Example: boss at 3, target at 5, facing -1 leads to a
        // Flip.
        if (Player.BossOrangeShouldFlipToPlayerDirection)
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
    }

    public void Flip()
    {
        FacingDirection *= -1;
        transform.Rotate(0.0f, 180.0f, 0.0f);
    }

    public void IncreaseFuryStacksMissedAttack()
    {
        // Adds the fixed per-miss amount, capped at furyMaxStacks.
        CurrentFuryStacks = Mathf.Clamp(CurrentFuryStacks + bossBrownData.furyStacksPerMissedAttack, 0f, bossBrownData.furyMaxStacks);
    }

    public void ResetFury(bool decrease)
    {
        // Restores the count of full-stack attacks before a blast for the current level, sets
        // ShouldLaugh to the argument, and zeroes the stacks.
        BossBrownHubState.remainingFullStackAttacksToFuryBlast
            = bossBrownData.furyFullStackAttacksBeforeBlast[DataSingleton.BossFightLevel - 1];

        ShouldLaugh = decrease;
        CurrentFuryStacks = 0;
    }

    public void SetShouldLaughtTo(bool state)
    {
        ShouldLaugh = state;
    }

    public void InstantiateEnergyBall()
    {
        Instantiate(bossBrownData.energyBallPrefab, transform.position,Quaternion.Euler(0,0,0));
    }

    public void PlayStepSoundAndShake()
    {
        gameMaster.QueueShakeCamera(bossBrownData.stepShakeIntensity, bossBrownData.stepShakeDuration);
        
        AudioSingletonScript.Instance.PlayOneShot(fmodEventsData.fmodBossData.brown_Run, transform.position);
    }

    public void SetBossMaterialAddedColorFadeTo(float fadeAmount)
    {
        // Writes to the instance copy made in Start, so this fails if called before Start.
        bossMaterial.SetFloat("_AddedColorFade", fadeAmount);
    }

    public bool BossPlayerColliderShouldBeTrigger { get; set; }
    
    public void SetBossPlayerColliderShouldBeTriggerTo(bool boolean)
    {
        // Passing true forces the collider to be a trigger. Passing false does not turn isTrigger
        // off here; it only clears the property and IgnoreCollision.
        if (boolean)
        {
            bossPlayerColliderScript.bossPlayerCollider.isTrigger = true;
        }
        
        BossPlayerColliderShouldBeTrigger = boolean;
        bossPlayerColliderScript.IgnoreCollision = boolean;
    }

    /// <summary>
    /// OBJECT POOLING
    /// </summary>
    public List<GameObject> gameObjectPoolBossBrown;

    public void CreatePool()
    {
        gameObjectPoolBossBrown = new List<GameObject>();
    }

    public GameObject SearchPool(string name)
    {
        // Returns the first pooled object whose name contains the text, or null. Clones are named
        // with a "(Clone)" suffix, so they match their prefab's name. Because this is a substring
        // match, a prefab named "Pillar" would also match a pooled "PillarBig(Clone)".
        GameObject obj = gameObjectPoolBossBrown.Find(x => x.name.Contains(name));

        if (obj != null)
        {
            return obj;
        }

        return null;
    }

    public GameObject ActivateObjectFromPool(GameObject reference, Vector2 position, Quaternion rotation)
    {
        // GameObject.ToString gives the name followed by " (UnityEngine.GameObject)"; removing
        // that leaves the prefab name to search for. A reused object is taken out of the list
        // while active, so the list holds only returned, inactive objects.
        GameObject obj = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));

        if (obj != null)
        {
            gameObjectPoolBossBrown.Remove(obj);
            obj.transform.SetPositionAndRotation(position, rotation);
        }
        else
        {
            obj = Instantiate(reference, position, rotation);
        }

        obj.SetActive(true);
        return obj;
    }

    public GameObject ActivateObjectFromPool(GameObject reference, Vector2 position, Quaternion rotation, Transform parent)
    {
        GameObject obj = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));

        if (obj != null)
        {
            gameObjectPoolBossBrown.Remove(obj);
            obj.transform.SetPositionAndRotation(position, rotation);
            // The reused object is re-parented. A new one is instantiated directly under the
            // parent.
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
        // Deactivates the object and moves it to the origin but keeps its parent. Returning the
        // same object twice adds it to the list twice.
        gameObjectPoolBossBrown.Add(obj);

        obj.SetActive(false);
        obj.transform.SetPositionAndRotation(Vector2.zero, Quaternion.Euler(0, 0, 0));
    }

    public void ReturnObjectToPool(GameObject obj, float time)
    {
        // The null check is done both before and after the wait, since the object may be destroyed
        // while waiting. The coroutine runs on this boss, so it stops if the boss is disabled or
        // destroyed.
        if (obj != null)
        {
            StartCoroutine(DelayAndReturnObjectToPool(obj, time));
        }
    }

    private IEnumerator DelayAndReturnObjectToPool(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        
        if (obj != null)
        {
            gameObjectPoolBossBrown.Add(obj);
            
            obj.SetActive(false);
            obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        }
    }

    public void KillCurrentTweenIfNotNull()
    {
        if (CurrentTween != null)
        {
            CurrentTween.Kill();
            CurrentTween = null;
        }
    }
    
    /// <summary>
    /// ON BOSS DEATH
    /// </summary>
    public void BossDeath()
    {
        // Turns off death eligibility, animation, hitbox flag, the running tween and hit
        // acceptance, so later hits are ignored. The colors are copied into the static explosion
        // and energy-ball fields before TriggerBossDeath starts the sequence at the anchor point.
        GameMaster.BossCanDie = false;
        
        Anim.enabled = false;
        NewAttackWithHitbox = false;

        KillCurrentTweenIfNotNull();
        
        CanTakeHit = false;
        
        KamiExplosionScript.deathExplosionActionLinesGradient = bossBrownData.deathExplosionActionLinesColor;
        KamiExplosionScript.deathExplosionBallColoredColor = bossBrownData.deathExplosionBallColoredColor;
        KamiExplosionScript.deathExplosionColoredParticlesGradient =
            bossBrownData.deathExplosionColoredParticlesGradient;
        KamiExplosionScript.deathExplosionFlamesGradient = bossBrownData.deathExplosionFlamesGradient;
        KamiExplosionScript.deathExplosionRetractingBallColor = 
            bossBrownData.deathExplosionRetractingBallColor;
        KamiExplosionScript.deathExplosionRingColoredColor =
            bossBrownData.deathExplosionRingColoredColor;
        KamiEnergyBallScript.energyBallFlamesGradient =
            bossBrownData.energyBallFlamesGradient;
        KamiEnergyBallScript.energyBallOutGlareColor =
            bossBrownData.energyBallOutGlareColor;
        KamiEnergyBallScript.energyBallPulseColor =
            bossBrownData.energyBallPulseColor;
        
        gameMaster.TriggerBossDeath(orangeVirtualPosition.position);
    }
    
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        // Editor-only line showing the same ray length that CheckIfGrounded uses.
        Gizmos.DrawLine(groundCheck.position, new Vector3(groundCheck.position.x, groundCheck.position.y - bossBrownData.groundCheckRaycastLength,
            groundCheck.position.z));
    }
}
