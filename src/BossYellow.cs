/*
 * Runs the yellow boss fight: Awake builds the state machine and its states and starts it in the
 * before-fight state, and Update and FixedUpdate then forward every frame to the current state's
 * LogicUpdate and PhysicsUpdate. The states call back into this component for cooldown checks,
 * velocity and animator changes, tween-based hovering and levitation, a name-matched object pool,
 * the mandala frenzy sequence, health changes and death. StartYellowFight must run before hits
 * land, because it creates the pool list, sets maximum health and clones the flash material that
 * TakeHit and SetBossMaterialAddedColorFadeTo use. Much of the fight state is shared through
 * static members of GameMaster, DataSingleton, BossBarScript and the kami explosion scripts rather
 * than through fields here.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using FMODUnity;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.EventSystems;

/// <summary>
/// Takes damage through IDamageable.TakeHit and owns the state objects, which each receive this
/// instance, the shared state machine and the same BossYellowData.
/// </summary>
public class BossYellow : MonoBehaviour, IDamageable
{
    /// <summary>
    /// Single state machine shared by every state created in Awake; its CurrentState receives all
    /// logic, physics and animation-event calls.
    /// </summary>
    public BossYellowSM BossYellowSM { get; private set; }
    public BossYellowDeathState BossYellowDeathState { get; private set; }
    public BossYellowBeforeFightState BossYellowBeforeFightState { get; private set; }
    public BossYellowIntroState BossYellowIntroState { get; private set; }
    public BossYellowHubState BossYellowHubState { get; private set; }
    public BossYellowAttack0 YellowAtkBlink { get; private set; }
    public BossYellowAttack1 YellowAtkHomingShot { get; private set; }

    [SerializeField] GameObject fightParticles;
    [SerializeField] GameObject moonObj, sunObj, mandalaFrenzyAntecipationObj, mandalaFrenzyBossBackground;
    /// <summary>
    /// The fight manager, mirror, sword and jewels are public so states can reach them; Hover reads
    /// yellowJewels.accelerateIsActive directly.
    /// </summary>
    [SerializeField] public YellowFightManagerScript yellowFightManager;
    [SerializeField] public YellowMirrorScript yellowMirror;
    [SerializeField] public YellowSwordScript yellowSword;
    [SerializeField] public YellowJewelsScript yellowJewels;
    [SerializeField] public GameObject yellowChildObj;
    /// <summary>
    /// Supplies every tuning value here, including the per-level cooldown arrays indexed by
    /// DataSingleton.BossFightLevel - 1.
    /// </summary>
    [SerializeField] public BossYellowData bossYellowData;
    [SerializeField] public HitEffectsScript hitEffectsScript;

    [SerializeField] public BossBarScript bossBar;


    //RigidBody & Player
    public Rigidbody2D RB { get; private set; }
    public Player Player { get; private set; }

    /// <summary>
    /// BossCollider is the collider passed to the hit effects as the struck target in TakeHit.
    /// </summary>
    [SerializeField] public Collider2D playerBossCollider, BossCollider;
    /// <summary>
    /// Anchor point for the red execution prefab offset in TakeHit and for the death explosion
    /// position in BossDeath.
    /// </summary>
    [SerializeField] public Transform yellowVirtualPosition;
    [SerializeField] public Transform playerPosition;
    [SerializeField] public Transform aux;
    public YellowBasicHomingProjectileScript ProjectileToUseMirrorOn;
    [SerializeField] Material materialWhite;
    [SerializeField] Material materialDefault;

    //Anim
    [SerializeField] public Animator[] bodyAndHeadAnims;
    /// <summary>
    /// Entry 0's material is cloned in StartYellowFight and shared by all entries; entry 1 is the
    /// sprite mirrored by AlignHeadSpriteToFacing.
    /// </summary>
    [SerializeField] SpriteRenderer[] spriteRenderersToFlashWhenHit;

    //Other
    public GameMaster gameMaster { get; set; }
    public bool HasTakenHit { get; set; }
    public bool HitStop { get; set; }

    /// <summary>
    /// Scratch vector reused by the velocity setters, Hover, Levitate and the mandala methods, so
    /// its value only holds within one call.
    /// </summary>
    private Vector2 workspace;
    public FMOD.Studio.EventInstance yellowFlashEventInstance;
    
    //Cooldown timers
    public float BlinkCooldownStartTime { get; set; }
    public float HomingShotCooldownStartTime { get; set; }
    public float AccelerateCooldownStartTime { get; set; }
    public float RicochetCooldownStartTime { get; set; }
    public float LaserBeamCooldownStartTime { get; set; }
    public float RadiateCooldownStartTime { get; set; }
    public float ReflectCooldownStartTime { get; set; }
    public float SlashCooldownStartTime { get; set; }
    public float ThrustCooldownStartTime { get; set; }
    public float FlurryCooldownStartTime { get; set; }
    public float FightStartTime { get; set; }

    public float CurrentMandalaBombCastDelay { get; set; }
    public int RemainingMandalaBombsToCast { get; set; }
    public float LastMandalaBombCastTime { get; set; }

    public bool MirrorCanReturnToBoss { get; set; }

    public bool RelicsAreActive { get; set; } = false;

    public bool UnlockedJewelsOrbit { get; set; }
    public bool UnlockedJewelsAccelerate { get; set; }
    public bool UnlockedJewelsRicochet { get; set; }
    public bool UnlockedSwordSlash { get; set; }
    public bool UnlockedSwordThrust { get; set; }
    public bool UnlockedSwordFlurry { get; set; }
    public bool UnlockedMirrorReflect { get; set; }
    public bool UnlockedMirrorLaser { get; set; }
    public bool UnlockedMirrorRadiate { get; set; }

    /// <summary>
    /// Kept so a running tween can be killed before a new one starts; the OnComplete callbacks set
    /// them back to null.
    /// </summary>
    public Tween CurrentMovementTween { get; set; }
    public Tween CurrentLevitateTween { get; set; }
    public Vector2 CurrentVelocity { get; private set; }
    public int AttackDirection { get; set; }
    private Material bossMaterial;
    /// <summary>
    /// Kept between 0 and BossBarScript.BossMaxHealth by ChangeHealth, which is the only place it
    /// is written.
    /// </summary>
    public float BossHealth { get; private set; }
    public float BossCurrentDamage { get; set; }
    public HitEffectsScript.HitEffect BossCurrentEffect { get; set; }
    /// <summary>
    /// TakeHit sets BossIsBlinking to true and resets this curve time to 0 on every ordinary hit.
    /// </summary>
    public float BossBlinkCurveTime { get; set; }
    public bool BossIsBlinking { get; set; }

    public bool NewAttackWithHitbox { get; set; }
    public bool CanTakeHit { get; set; }

    public Vector2 CurrentMirrorPositionIn { get; set; }
    public float CurrentMirrorRotationIn { get; set; }
    public bool IsMoving { get; set; }
    public int FacingDirection { get; set; }

    /// <summary>
    /// Holds inactive objects waiting for reuse; it is null until StartYellowFight calls
    /// CreatePool, so pooling calls must come after that.
    /// </summary>
    public List<GameObject> gameObjectPoolBossYellow;

    private float lastDashTime;
    /// <summary>
    /// Starts at 0 together with lastMovementTime, so the first Hover call is not held back by a
    /// cooldown.
    /// </summary>
    private float currentMovementCooldown;
    private Vector2 targetPosition;
    private float lastMovementTime;
    private float levitateStartTime;
    /// <summary>
    /// alreadyLevitating marks that levitateStartTime has been stamped; isFlipping blocks
    /// FacePlayer until the head turn animation event arrives.
    /// </summary>
    private bool alreadyLevitating = false;
    private bool isFlipping = false;

    public bool AlreadyUsedMandalaFrenzy { get; set; }
    public bool IsUsingMandalaFrenzy { get; set; }
    /// <summary>
    /// Set by StartMandalaFrenzyBombs; the list below is filled elsewhere.
    /// </summary>
    public float MandalaFrenzyBombsStartTime { get; private set; }
    public List<GameObject> mandalaBombsList = new List<GameObject>();

    private void Awake()
    {
        // Marks yellow as the current kami before Start uses it for KamiFirstMeet and for indexing
        // the music array.
        DataSingleton.Instance.CurrentKami = DataSingleton.Kami.YELLOW;

        // The save point follows the side of the arena the player entered from.
        if (DataSingleton.YellowArenaRightSide)
        {
            DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Yellow_Right;
        }
        else
        {
            DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Yellow_Left;
        }

        BossYellowSM = new BossYellowSM();


        // Every state shares this machine and data; the before-fight and intro states both receive
        // "intro" as their last argument.
        BossYellowDeathState = new BossYellowDeathState(this, BossYellowSM, bossYellowData, "death");
        BossYellowBeforeFightState = new BossYellowBeforeFightState(this, BossYellowSM, bossYellowData, "intro");
        BossYellowIntroState = new BossYellowIntroState(this, BossYellowSM, bossYellowData, "intro");
        BossYellowHubState = new BossYellowHubState(this, BossYellowSM, bossYellowData, "hub");

        YellowAtkBlink = new BossYellowAttack0(this, BossYellowSM, bossYellowData, "attack0");
        YellowAtkHomingShot = new BossYellowAttack1(this, BossYellowSM, bossYellowData, "attack1");

        RelicsAreActive = false;

        FacingDirection = -1;

        this.RB = this.GetComponent<Rigidbody2D>();
        this.Player = UnityEngine.Object.FindObjectOfType<Player>();
        this.gameMaster = UnityEngine.Object.FindObjectOfType<GameMaster>();

        // Must happen in Awake, because Update dereferences CurrentState from the very first
        // frame.
        this.BossYellowSM.Initialize(this.BossYellowBeforeFightState);

        GameMaster.IsFightingBoss = true;
        GameMaster.gameCanBePaused = true;
        // Keeps a level chosen before the scene loaded and falls back to the data's level only
        // when none is set; the level must be at least 1 for the cooldown arrays indexed with
        // level - 1.
        if (DataSingleton.BossFightLevel <= 0)
            DataSingleton.BossFightLevel = bossYellowData.bossYellowCurrentLevel;
        DataSingleton.BossFightSceneIndex = GameMaster.ReturnLoadedScene();

        // Backdating by 99 seconds makes every Check*Cooldown true at the start as long as each
        // cooldown entry is at most 99, e.g. Time.time 5 gives start -94, and -94 + 3 = -91 <= 5.
        BlinkCooldownStartTime = Time.time - 99;
        HomingShotCooldownStartTime = Time.time - 99;
        AccelerateCooldownStartTime = Time.time - 99;
        RicochetCooldownStartTime = Time.time - 99;
        LaserBeamCooldownStartTime = Time.time - 99;
        RadiateCooldownStartTime = Time.time - 99;
        ReflectCooldownStartTime = Time.time - 99;
        SlashCooldownStartTime = Time.time - 99;
        ThrustCooldownStartTime = Time.time - 99;
        FlurryCooldownStartTime = Time.time - 99;

        MirrorCanReturnToBoss = true;
    }

    private void Start()
    {
        // Records the first meeting and then writes the save point, so a reload returns the player
        // to this arena.
        gameMaster.KamiFirstMeet(DataSingleton.Instance.CurrentKami);

        //Save Player sceneIndex do SavePoint Aqui
        gameMaster.GameData.currentGameDataDictionary["savePointIndex"] = ((int)DataSingleton.CurrentSavePointIndex).ToString();
        // The save dictionary stores strings; the integer Random.Range excludes its upper bound,
        // so this is 0 to 9.
        gameMaster.GameData.currentGameDataDictionary["rageQuit"] = UnityEngine.Random.Range(0, 10).ToString();

        // Persists the two entries written just above.
        gameMaster.SaveCurrentSlotData();

        // Creates the flash sound instance only once, placing it in 3D at the boss's position at
        // creation time.
        if (!yellowFlashEventInstance.isValid())
        {
            yellowFlashEventInstance = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowFlash);
            yellowFlashEventInstance.set3DAttributes(this.gameObject.transform.To3DAttributes());
        }

        // Music is picked by casting the current kami enum to an int index into kami_music_array.
        if (FindObjectOfType<MusicManagerScript>() != null)
            FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.kami_music_array[(int)DataSingleton.Instance.CurrentKami]);
    }

    public void StartYellowFight() //Function started sometime before intro finishes
    {
        // Dialogue text goes on the right when the player stands to the left of the boss.
        KamiDialogueManagerScript.kamiTextOnRightSide = GameMaster.playerStaticRef.transform.position.x < transform.position.x;

        BossYellowSM.ChangeState(BossYellowIntroState);

        // Inputs and pausing stay off while the intro plays; TakeHit's execution branch also turns
        // pausing off.
        GameMaster.GameplayInputsAreActive = false;
        GameMaster.gameCanBePaused = false;
        // Replaces any existing pool with an empty list.
        CreatePool();

        // Hard mode scales health by the number of kami already defeated, e.g. with base 1000,
        // increase 0.1, level 2 and multiplier 1.5 the result is (1000 + 1000 * 0.1 * 2) * 1.5 =
        // 1800.
        float currentBossHealthMultiplier = 1;
        if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode)
        {
            currentBossHealthMultiplier = Player.playerData.hardModeBossHealthMultipliers[DataSingleton.defeatedKamiList.Count];
        }

        BossBarScript.BossMaxHealth = (bossYellowData.bossBaseHP + (bossYellowData.bossBaseHP * bossYellowData.bossHPIncreaseByLevel * DataSingleton.BossFightLevel)) * currentBossHealthMultiplier;
        // Adding the maximum to the current health and then clamping fills the bar to exactly the
        // maximum.
        ChangeHealth(BossBarScript.BossMaxHealth);

        GameMaster.BossCanDie = true;
        CanTakeHit = true;

        // One cloned material is shared by all the flash renderers, so setting a property once
        // tints the whole body without changing the asset.
        bossMaterial = Instantiate(spriteRenderersToFlashWhenHit[0].material);
        for (int i = 0; i < spriteRenderersToFlashWhenHit.Length; i++)
        {
            spriteRenderersToFlashWhenHit[i].material = bossMaterial;
        }
        bossMaterial.SetColor("_AddedColor", bossYellowData.hitFlashColor);
        SetBossMaterialAddedColorFadeTo(1);

        //Activate screen particle
        fightParticles.SetActive(true);
    }

    private void Update()
    {
        // Cached once per frame, so SetVelocityX and SetVelocityY read the velocity from the start
        // of the frame, not one set earlier in the same frame.
        CurrentVelocity = RB.velocity;
        BossYellowSM.CurrentState.LogicUpdate();
    }

    private void FixedUpdate()
    {
        BossYellowSM.CurrentState.PhysicsUpdate();
    }

    public bool CheckBlinkCooldown()
    {
        // Level 1 reads element 0; every Check method below follows the same rule with its own
        // array and start time.
        return Time.time >= BlinkCooldownStartTime + bossYellowData.blinkCooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckAccelerateCooldown()
    {
        return Time.time >= AccelerateCooldownStartTime + bossYellowData.jewelsAccelerateCooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckRicochet3Cooldown()
    {
        return Time.time >= RicochetCooldownStartTime + bossYellowData.jewelsRicochetCooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckLaserBeamCooldown()
    {
        return Time.time >= LaserBeamCooldownStartTime + bossYellowData.mirrorLaserCooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckRadiateCooldown()
    {
        return Time.time >= RadiateCooldownStartTime + bossYellowData.mirrorRadiateCooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckReflectCooldown()
    {
        return Time.time >= ReflectCooldownStartTime + bossYellowData.mirrorReflectCooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckSlashCooldown()
    {
        return Time.time >= SlashCooldownStartTime + bossYellowData.swordSlashCooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckThrustCooldown()
    {
        return Time.time >= ThrustCooldownStartTime + bossYellowData.swordThrustCooldownArray[DataSingleton.BossFightLevel - 1];
    }

    public bool CheckFlurryCooldown()
    {
        return Time.time >= FlurryCooldownStartTime + bossYellowData.swordFlurryCooldownArray[DataSingleton.BossFightLevel - 1];
    }

    /// <summary>
    /// bossMaterial is assigned in StartYellowFight, so this cannot be used before that.
    /// </summary>
    public void SetBossMaterialAddedColorFadeTo(float fadeAmount)
    {
        bossMaterial.SetFloat("_AddedColorFade", fadeAmount);
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        // Hits are ignored entirely while CanTakeHit is false, which is the case before
        // StartYellowFight and after BossDeath.
        if (CanTakeHit)
        {
            // The execution branch runs only when the boss may die, a red mark is active and the
            // player is in the scythe state; clearing both flags makes it run once.
            if (GameMaster.BossCanDie && GameMaster.RedMarkOnEnemyIsActive && Player.StateMachine.CurrentState == Player.ScytheState)
            {
                // Moving the sprites to the UI sorting layer draws the boss above the scene during
                // the execution.
                for (int i = 0; i < spriteRenderersToFlashWhenHit.Length; i++)
                {
                    spriteRenderersToFlashWhenHit[i].sortingLayerName = "UI";
                }

                GameMaster.gameCanBePaused = false;

                GameMaster.BossCanDie = false;
                GameMaster.RedMarkOnEnemyIsActive = false;
                // The killing blow deals no damage itself, so ChangeHealth below leaves health
                // unchanged and only refreshes the bar.
                amount = 0;

                // Static execution state and target are set before the execution prefab is created
                // as a child, at the virtual position plus the data's offsets.
                BossRedExecutionMarkScript.currentExecutionState = BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted;
                BossRedExecutionMarkScript.currentExecutionDamageable = this.GetComponent<IDamageable>();

                Vector2 redOffsetPosition = new Vector2(yellowVirtualPosition.position.x + bossYellowData.redExecutionOffsets.x,
                                                        yellowVirtualPosition.position.y + bossYellowData.redExecutionOffsets.y);

                //Instantiate Player scytheExecutionBossPrefab
                Instantiate(Player.playerData.playerScytheData.scytheExecutionPrefabObj, redOffsetPosition, Quaternion.Euler(0, 0, 0), this.transform);
            }
            else
            {
                // Ordinary hits restart the blink and spawn hit effects with BossCollider as the
                // target.
                BossIsBlinking = true;
                BossBlinkCurveTime = 0;

                hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, BossCollider, attackerCollider, HitEffectsScript.TargetType.BossOrEnemy);
            }

            // Both branches end here: health changes, HasTakenHit is raised for the states to
            // read, and the player checks for a red mark.
            ChangeHealth(-amount);
            HasTakenHit = true;

            Player.CheckForRedMarkOnEnemy();
        }
    }

    public void AnimationActionTrigger()
    {
        // Animation events are passed on only while the current state is not exiting, so a leaving
        // animation cannot act on a state change in progress.
        if (!BossYellowSM.CurrentState.ReturnIfExitingState())
        {
            BossYellowSM.CurrentState.AnimationActionTrigger();
        }
    }

    public void AnimationFinishTrigger()
    {
        if (!BossYellowSM.CurrentState.ReturnIfExitingState())
        {
            BossYellowSM.CurrentState.AnimationFinishTrigger();
        }
    }

    void SetMaterialToDefault()
    {
        // Puts the plain default material back on every flash renderer in place of the clone made
        // in StartYellowFight.
        for (int i = 0; i < spriteRenderersToFlashWhenHit.Length; i++)
        {
            spriteRenderersToFlashWhenHit[i].material = materialDefault;
        }
    }

    //Physics
    public void SetVelocityX(float velocity)
    {
        // Keeps the cached y; calling SetVelocityX and then SetVelocityY in one frame leaves x at
        // the cached value, so SetVelocityXAndY sets both axes together.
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
        // Also clears the cache so later single-axis setters in the same frame start from zero.
        RB.velocity = Vector2.zero;
        CurrentVelocity = Vector2.zero;
    }

    //Anim
    public void SetAnimsBooleansTo(string name, bool value)
    {
        // Applied to every animator so the body and head stay in the same state.
        for (int i = 0; i < bodyAndHeadAnims.Length; i++)
        {
            bodyAndHeadAnims[i].SetBool(name, value);
        }
    }

    public void SetAnimsTriggers(string name)
    {
        for (int i = 0; i < bodyAndHeadAnims.Length; i++)
        {
            bodyAndHeadAnims[i].SetTrigger(name);
        }
    }

    //Gravity
    public void ResetGravity()
    {
        RB.gravityScale = bossYellowData.baseGravityScale;
    }

    //Health
    public void ChangeHealth(float changeValue)
    {
        // Clamped after adding, e.g. health 50 with change -80 gives -30, stored as 0; the static
        // current HP is updated even when no bar is assigned.
        BossHealth = BossHealth + changeValue;

        if (BossHealth > BossBarScript.BossMaxHealth)
        {
            BossHealth = BossBarScript.BossMaxHealth;
        }
        else if (BossHealth < 0)
        {
            BossHealth = 0;
        }
        if (bossBar != null)
        {
            bossBar.UpdateBossHealthBar(BossHealth);
        }

        BossBarScript.BossCurrentHP = (float)BossHealth;
    }

    //Projectile Pool
    public void CreatePool()
    {
        gameObjectPoolBossYellow = new List<GameObject>();
    }

    public GameObject SearchPool(string name)
    {
        // Returns the first pooled object whose name contains the given text; Unity clones are
        // named "<prefab>(Clone)", so a prefab name matches its own clones, but also any object
        // whose name contains it.
        GameObject obj = gameObjectPoolBossYellow.Find(x => x.name.Contains(name));

        if (obj != null)
        {
            return obj;
        }
        else
        {
            return null;
        }

    }

    public GameObject ActivateObjectFromPool(GameObject reference, Vector2 position, Quaternion rotation)
    {
        // A GameObject's ToString is "<name> (UnityEngine.GameObject)", so removing the suffix
        // leaves the prefab name to search for.
        GameObject instance = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));


        if (instance != null)
        {
            // Taking the object out of the list keeps it from being handed out twice while it is
            // active.
            gameObjectPoolBossYellow.Remove(instance);

            instance.transform.SetPositionAndRotation(position, rotation);

        }
        else
        {
            // No idle match, so a new instance is made; it enters the pool only when
            // ReturnObjectToPool is called on it.
            instance = Instantiate(reference, position, rotation);
        }

        instance.SetActive(true);
        return instance;
    }

    //Same as above but with an extra parameter to parent the instantiation
    public GameObject ActivateObjectFromPool(GameObject reference, Vector2 position, Quaternion rotation, Transform parent)
    {
        GameObject instance = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));


        if (instance != null)
        {
            gameObjectPoolBossYellow.Remove(instance);

            instance.transform.SetPositionAndRotation(position, rotation);
            // SetParent keeps world position by default, so the position set just above is kept.
            instance.transform.SetParent(parent);
        }
        else
        {
            instance = Instantiate(reference, position, rotation, parent) as GameObject;
        }

        instance.SetActive(true);
        return instance;
    }

    public void ReturnObjectToPool(GameObject obj)
    {
        // The list does not check for duplicates, so returning the same object twice makes it
        // appear twice.
        gameObjectPoolBossYellow.Add(obj);
        obj.SetActive(false);
        obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
    }

    public void ReturnObjectToPool(GameObject obj, float time)
    {
        if (obj != null)
        {
            // The delayed return runs as a coroutine on this component, so it stops if the boss is
            // disabled or destroyed.
            StartCoroutine(DelayAndReturnObjectToPool(obj, time));
        }
    }

    IEnumerator DelayAndReturnObjectToPool(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);

        // Checked again after the wait because the object may have been destroyed in the meantime,
        // and destroyed Unity objects compare equal to null.
        if (obj != null)
        {
            gameObjectPoolBossYellow.Add(obj);
            obj.SetActive(false);
            obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        }
    }

    /// <summary>
    /// Takes the angle in degrees and returns a unit vector, dropping the input's length, e.g. (3,
    /// 0) rotated by 90 gives (0, 1).
    /// </summary>
    public Vector2 rotate(Vector2 vec, float angle)
    {
        float _x = vec.x;
        float _y = vec.y;

        float t = Mathf.Atan2(_y, _x) + angle * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(t), Mathf.Sin(t));
    }

    public void Hover()
    {
        // Starts a new move only when no move tween is running and the randomized cooldown since
        // the last move has passed.
        if (!IsMoving && Time.time >= lastMovementTime + currentMovementCooldown)
        {
            KillCurrentMovementTweenIfNotNull();

            float angle = 0;
            // The goal point is the first enemy target, raised by the data's Y offset.
            workspace.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x, GameMaster.CurrentTargetForEnemiesList[0].position.y + bossYellowData.playerAddedDistanceToFollowOnY);

            int movementTryAttempts = 0;
            bool foundValidMovementPosition = false;
            // Up to 37 candidate directions: the first is chosen below, and each retry adds 10
            // degrees, so 36 retries sweep a full 360 degrees.
            while (!foundValidMovementPosition && movementTryAttempts < 37)
            {
                if (movementTryAttempts > 0) //adjust angle only from second loop onwards
                {
                    // angle holds radians from the previous pass, so it goes back to degrees, gets
                    // 10 added, and is turned back to radians below.
                    angle = angle * Mathf.Rad2Deg + 10;
                }
                else if (yellowJewels.accelerateIsActive || Mathf.Abs(transform.position.x - workspace.x) > bossYellowData.maxHoverDistanceX || Mathf.Abs(transform.position.y - workspace.y) > bossYellowData.maxHoverDistanceY)
                {
                    // When accelerate is active or the boss is beyond the maximum hover distance
                    // on either axis, it heads toward the goal with a random spread.
                    angle = Mathf.Atan2(workspace.y - transform.position.y, workspace.x - transform.position.x) * Mathf.Rad2Deg +
                            UnityEngine.Random.Range(-bossYellowData.randomAngleToAddOrSubtractWhenPersecuting, bossYellowData.randomAngleToAddOrSubtractWhenPersecuting);
                }
                else //Helps the boss from getting into horrible distance
                {
                    // When already close, the first direction is fully random.
                    angle = UnityEngine.Random.Range(0f, 360f);
                }

                movementTryAttempts++;
                angle = angle * Mathf.Deg2Rad; //in itself, angle represents the direction. It has been this way the whole time, I only converted it to degrees to add 10 degrees on the while loop;

                // Each candidate lies baseMovementDistance away from the current position in the
                // chosen direction; it is valid only inside the inclusive movement bounds.
                Vector2 receivedTargetPosition = new Vector2(transform.position.x + Mathf.Cos(angle) * bossYellowData.baseMovementDistance,
                                                             transform.position.y + Mathf.Sin(angle) * bossYellowData.baseMovementDistance);

                //If outside bounds, restart while loop with another angle.
                foundValidMovementPosition = (receivedTargetPosition.x >= bossYellowData.movementBoundsX.x && receivedTargetPosition.x <= bossYellowData.movementBoundsX.y &&
                                                                receivedTargetPosition.y >= bossYellowData.movementBoundsY.x && receivedTargetPosition.y <= bossYellowData.movementBoundsY.y);
            }

            //If the while loop gets to a point when this is false (if it ends and the target is still outside bounds)
            if (foundValidMovementPosition == false)
            {
                // With no valid direction the boss stays put and waits the previous cooldown again
                // before retrying.
                IsMoving = false;
                lastMovementTime = Time.time;

                return;
            }

            IsMoving = true;
            // Same point as the last valid candidate, since angle is still in radians from that
            // pass.
            targetPosition = new Vector2(transform.position.x + Mathf.Cos(angle) * bossYellowData.baseMovementDistance,
                                         transform.position.y + Mathf.Sin(angle) * bossYellowData.baseMovementDistance);

            CurrentMovementTween = transform.DOMove(targetPosition, bossYellowData.timeForMovement, false).SetEase(Ease.InOutSine).OnComplete(() =>
                                                                                                {
                                                                                                    CurrentMovementTween = null;
                                                                                                    lastMovementTime = Time.time;
                                                                                                    // The next cooldown varies around the base by its
                                                                                                    // multiplier, e.g. base 2 with multiplier 0.25 gives
                                                                                                    // 1.5 to 2.5 seconds.
                                                                                                    currentMovementCooldown = bossYellowData.baseCooldownBetweenMovements +
                                                                                                                              UnityEngine.Random.Range(
                                                                                                                                  -bossYellowData.baseCooldownBetweenMovements * bossYellowData.cooldownBetweenMovementsRandomMultiplier,
                                                                                                                                  bossYellowData.baseCooldownBetweenMovements * bossYellowData.cooldownBetweenMovementsRandomMultiplier
                                                                                                                                                 );
                                                                                                    IsMoving = false;
                                                                                                }
                                                                                                );
        }
    }

    public void Levitate()
    {
        // The phase starts on the first call after a reset, and since -sin(0) is 0 the child does
        // not jump.
        if (!alreadyLevitating)
        {
            alreadyLevitating = true;
            levitateStartTime = Time.time;
        }

        // Bobs the child object rather than the root, which Hover tweens, e.g. speed 2 and height
        // 0.5 give -0.5 at pi/4 seconds after the start; local x is forced to 0.
        workspace.Set(0, -Mathf.Sin((Time.time - levitateStartTime) * bossYellowData.levitateSpeed) * bossYellowData.levitateHeight);
        yellowChildObj.transform.localPosition = workspace;
    }

    public void ReturnYellowChildObjToZeroHeight()
    {
        // Clearing the flag makes the next Levitate restart its phase from zero height.
        alreadyLevitating = false;
        // Like the movement version this also sets IsMoving to false.
        KillCurrentLevitateTweenIfNotNull();

        CurrentLevitateTween = yellowChildObj.transform.DOLocalMoveY(0f, bossYellowData.levitateReturnToZeroDuration, false)
                                                      .SetEase(Ease.InOutSine).OnComplete(() =>
                                                      {
                                                          CurrentLevitateTween = null;
                                                      }
                                                      );
    }

    public void MoveBossToStartPosition()
    {
        IsMoving = true;
        KillCurrentMovementTweenIfNotNull();

        // Starts the player's arena entry cinematic alongside the boss's drop to its intro height.
        Player.StartPlayerEnterArenaCinematic(0, 1.5f, true);

        // Tweens only the Y position, easing out toward bossIntroFinalPositionY.
        CurrentMovementTween = transform.DOMoveY(bossYellowData.bossIntroFinalPositionY, bossYellowData.bossIntroMoveDuration, false).SetEase(Ease.OutSine).OnComplete(() =>
                                                                                                {
                                                                                                    CurrentMovementTween = null;
                                                                                                    IsMoving = false;
                                                                                                }
                                                                                                );
    }

    public void ActivateMandalaFrenzyAntecipation()
    {
        mandalaFrenzyAntecipationObj.SetActive(true);
        // The moon explosion follows after a configured delay; CancelInvoke in BossDeath drops it
        // if still pending.
        Invoke(nameof(ActivateMandalaFrenzyMoonExplosion), bossYellowData.mandalaFrenzyDelayForMoonExplosion);
    }

    public void ActivateMandalaFrenzyMoonExplosion()
    {
        moonObj.SetActive(false);
        mandalaFrenzyBossBackground.SetActive(true);
        // Shake intensity and duration come from the x and y of the data vector.
        gameMaster.QueueShakeCamera(bossYellowData.mandalaFrenzyMoonExplosionShakeIntAndDur.x, bossYellowData.mandalaFrenzyMoonExplosionShakeIntAndDur.y, 2);
    }

    public void StartMandalaFrenzyBombs()
    {
        MandalaFrenzyBombsStartTime = Time.time;
        // The cast delay starts at the x of the max-and-min pair.
        CurrentMandalaBombCastDelay = bossYellowData.mandalaFrenzyMaxAndMinCastDelay.x;
        RemainingMandalaBombsToCast = 999;
    }

    public void SpawnBigMandalaBomb()
    {
        // Static flag set before the bomb is activated from the pool.
        BossYellowMandalaBomb.bigMandala = true;

        // While the moon is still shown the bomb appears at the boss with the start sound; after
        // the moon is hidden it appears at the return position with the finish sound.
        if (moonObj.activeSelf)
        {
            workspace = transform.position;
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowMandalaFrenzy_Start, workspace);
        }
        else
        {
            workspace = bossYellowData.mandalaFrenzyReturnPosition;
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowMandalaFrenzy_Finish, workspace);
        }

        ActivateObjectFromPool(bossYellowData.mandalaBombObj, workspace, Quaternion.Euler(0, 0, 0));
        // Either way the boss comes back through ReturnBossAfterMandalaFrenzy after the configured
        // delay.
        Invoke(nameof(ReturnBossAfterMandalaFrenzy), bossYellowData.mandalaBigDelayForBossReturn);
    }

    public void ReturnBossAfterMandalaFrenzy()
    {
        // First pass, moon still shown: start the anticipation, whose delayed explosion hides the
        // moon, and park the boss at (0, -7); once the moon is hidden, the next big bomb's return
        // takes the else branch.
        if (moonObj.activeSelf)
        {
            ActivateMandalaFrenzyAntecipation();
            workspace.Set(0, -7);
            transform.position = workspace;
        }
        else
        {
            // Final pass: hide the frenzy visuals, put the boss at the return position and end the
            // frenzy.
            mandalaFrenzyAntecipationObj.SetActive(false);
            mandalaFrenzyBossBackground.SetActive(false);
            sunObj.SetActive(false);
            transform.position = bossYellowData.mandalaFrenzyReturnPosition;
            IsUsingMandalaFrenzy = false;
        }
    }

    public void FacePlayer()
    {
        // Ignored mid-turn so one head turn finishes before another starts.
        if (!isFlipping)
        {
            // targetMinDistanceToFace is a dead zone, e.g. boss at x 0, margin 1, facing -1: a
            // target at 1.5 causes a flip, one at 0.8 does not.
            if ((transform.position.x + bossYellowData.targetMinDistanceToFace < GameMaster.CurrentTargetForEnemiesList[0].position.x) && FacingDirection == -1)
            {
                Flip();
            }
            else if ((transform.position.x - bossYellowData.targetMinDistanceToFace >= GameMaster.CurrentTargetForEnemiesList[0].position.x) && FacingDirection == 1)
            {
                Flip();
            }
        }
    }

    public void Flip()
    {
        // FacingDirection changes at once, but isFlipping stays set until AlignHeadSpriteToFacing
        // runs from the head animation.
        FacingDirection *= -1;
        isFlipping = true;

        bodyAndHeadAnims[1].SetTrigger("headTurn"); //THE BODY SPRITE REACTS TO FLIP FROM THE BODY'S SCALE X AND INVERSE Z SCALE. THE HEAD'S SPRITE ARE FLIPPED INSIDE THE HEAD ANIM
    }

    public void AlignHeadSpriteToFacing() //called as an animation event
    {
        // Clearing the trigger and the flag here lets FacePlayer flip again.
        bodyAndHeadAnims[1].ResetTrigger("headTurn");
        isFlipping = false;
        // The head sprite is mirrored when facing right (1) and unmirrored when facing left.
        spriteRenderersToFlashWhenHit[1].flipX = FacingDirection == 1;
    }

    public void KillCurrentMovementTweenIfNotNull()
    {
        // Killing the tween skips its OnComplete, so IsMoving and the reference are cleared here.
        if (CurrentMovementTween != null)
        {
            IsMoving = false;
            CurrentMovementTween.Kill();
            CurrentMovementTween = null;
        }
    }

    public void KillCurrentLevitateTweenIfNotNull()
    {
        if (CurrentLevitateTween != null)
        {
            IsMoving = false;
            CurrentLevitateTween.Kill();
            CurrentLevitateTween = null;
        }
    }

    public void BossDeath()
    {
        // Drops any pending mandala frenzy Invoke calls so they cannot run after death.
        CancelInvoke();

        // Disabling the animators freezes the current pose and stops further animation events.
        for (int i = 0; i < bodyAndHeadAnims.Length; i++)
        {
            bodyAndHeadAnims[i].enabled = false;
        }

        // Stops new hitboxes and hits and blocks a second execution.
        NewAttackWithHitbox = false;
        CanTakeHit = false;
        GameMaster.BossCanDie = false;

        //Gets values from bossData
        KamiExplosionScript.deathExplosionScaleMultiplier = 1.3f;
        KamiExplosionScript.deathExplosionActionLinesGradient = bossYellowData.deathExplosionActionLinesColor;
        KamiExplosionScript.deathExplosionBallColoredColor = bossYellowData.deathExplosionBallColoredColor;
        KamiExplosionScript.deathExplosionColoredParticlesGradient = bossYellowData.deathExplosionColoredParticlesGradient;
        KamiExplosionScript.deathExplosionFlamesGradient = bossYellowData.deathExplosionFlamesGradient;
        KamiExplosionScript.deathExplosionRetractingBallColor = bossYellowData.deathExplosionRetractingBallColor;
        KamiExplosionScript.deathExplosionRingColoredColor = bossYellowData.deathExplosionRingColoredColor;

        KamiEnergyBallScript.energyBallFlamesGradient = bossYellowData.energyBallFlamesGradient;
        KamiEnergyBallScript.energyBallOutGlareColor = bossYellowData.energyBallOutGlareColor;
        KamiEnergyBallScript.energyBallPulseColor = bossYellowData.energyBallPulseColor;

        gameMaster.TriggerBossDeath(yellowVirtualPosition.position);
    }
}
