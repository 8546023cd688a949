using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;
using FMODUnity;
using FMOD.Studio;

/// <summary>
/// Boss controller: it builds every state, drives the state machine from Update and FixedUpdate,
/// and owns health, posture, effects pooling and the screen bounds.
/// </summary>
public class BossBlue : MonoBehaviour, IDamageable
{
    public BossBlueSM BossBlueSM { get; private set; }
    public BossBlueDeathState BossBlueDeathState { get; private set; }
    public BossBluePostureBreakState BossBluePostureBreakState { get; private set; }
    public BossBlueIntroState BossBlueIntroState { get; private set; }
    public BossBlueHubState BossBlueHubState { get; private set; }
    public BossBlueSwordInState BossBlueSwordInState { get; private set; }
    public BossBlueSwordOutState BossBlueSwordOutState { get; private set; }
    public BossBlueStepbackState BossBlueStepbackState { get; private set; }
    public BossBlueAttack0 BossBlueAttack0 { get; private set; }
    public BossBlueAttack1 BossBlueAttack1 { get; private set; }
    public BossBlueAttack2 BossBlueAttack2 { get; private set; }
    public BossBlueAttack3 BossBlueAttack3 { get; private set; }
    public BossBlueAttack4 BossBlueAttack4 { get; private set; }
    public BossBlueAttack5 BossBlueAttack5 { get; private set; }
    public BossBlueAttack6 BossBlueAttack6 { get; private set; }

    [SerializeField] public Animator phantomCutsHudAnimator;
    [SerializeField] public GameObject swordInPhantomCutsParticles;
    [SerializeField] public BossBlueStatuesManager statuesManager;
    [SerializeField] public BlueFloorParticlesScript blueFloorParticlesScript;
    [SerializeField] public ParticleSystem[] tornadoSuccParticles;

    [SerializeField] private UnityEngine.UI.Image postureSliderLeft;
    [SerializeField] private UnityEngine.UI.Image postureSliderRight;

    [SerializeField] public BossBlueData bossBlueData;
    [SerializeField] public FmodEventsData fmodEventsData;
    [SerializeField] public HitEffectsScript hitEffectsScript;
    [SerializeField] public BossBarScript bossBar;
    [SerializeField] public BossPlayerColliderScript bossPlayerColliderScript;
    [SerializeField] public Collider2D BossCollider;

    [SerializeField] private Transform groundCheck;
    [SerializeField] public Transform aux;
    [SerializeField] public Transform blueVirtualPosition;

    public Rigidbody2D RB { get; private set; }

    public GameMaster gameMaster { get; set; }

    public Player Player { get; private set; }
    public Animator Anim { get; private set; }

    public SpriteRenderer SpriteRenderer { get; private set; }

    public bool HasTakenHit { get; set; }
    public DG.Tweening.Tween CurrentTween { get; set; }
    public float TornadoCooldownStartTime { get; set; }
    public float DiveCooldownStartTime { get; set; }
    public float DashCutCooldownStartTime { get; set; }
    public float WindDraftCooldownStartTime { get; set; }
    public float CurrentPosture { get; set; }
    public bool CanTeleport { get; set; }
    public int RemainingAttacksInCombo { get; set; }
    public bool BossIsBlinking { get; set; }
    public float BossBlinkCurveTime { get; set; }
    public FMOD.Studio.EventInstance blueSpearTornadoEventInstance;
    public FMOD.Studio.EventInstance blueRunEventInstance;
    public Vector2 CurrentVelocity { get; private set; }
    public int FacingDirection { get; private set; }
    public int AttackDirection { get; set; }
    public int BossCurrentDamage { get; set; }
    public HitEffectsScript.HitEffect BossCurrentEffect { get; set; }
    public bool NewAttackWithHitbox { get; set; }

    public bool ShouldApplyPhantomCutStack { get; set; }

    public bool CanTakeHit { get; set; }

    public float MaxPosture { get; set; }
    public float LastLoyalArmyTime { get; set; }
    public bool LoyalArmyCanAttack { get; private set; }
    private Vector2 workspace;

    private Material bossMaterial;
    //If you want to use object pooling in Kami's events, activate the prefabs in here
    public List<GameObject> gameObjectPoolBossBlue;
    private void Awake()
    {
        // These static settings are written before any state exists, because the states and the
        // dialogue read them.
        KamiDialogueManagerScript.kamiTextOnRightSide = true;

        DataSingleton.Instance.CurrentKami = DataSingleton.Kami.BLUE;
        DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Blue;

        BossBlueSM = new BossBlueSM();
        BossBlueDeathState = new BossBlueDeathState(this, BossBlueSM, bossBlueData, "death");
        BossBluePostureBreakState = new BossBluePostureBreakState(this, BossBlueSM, bossBlueData, "postureBreak");
        BossBlueIntroState = new BossBlueIntroState(this, BossBlueSM, bossBlueData, "intro");
        BossBlueHubState = new BossBlueHubState(this, BossBlueSM, bossBlueData, "hub");
        BossBlueSwordInState = new BossBlueSwordInState(this, BossBlueSM, bossBlueData, "swordDraw");
        BossBlueSwordOutState = new BossBlueSwordOutState(this, BossBlueSM, bossBlueData, "swordOut");
        BossBlueStepbackState = new BossBlueStepbackState(this, BossBlueSM, bossBlueData, "stepBack");
        BossBlueAttack0 = new BossBlueAttack0(this, BossBlueSM, bossBlueData, "attack0");
        BossBlueAttack1 = new BossBlueAttack1(this, BossBlueSM, bossBlueData, "attack1");
        BossBlueAttack2 = new BossBlueAttack2(this, BossBlueSM, bossBlueData, "attack2");
        BossBlueAttack3 = new BossBlueAttack3(this, BossBlueSM, bossBlueData, "attack3");
        BossBlueAttack4 = new BossBlueAttack4(this, BossBlueSM, bossBlueData, "attack4");
        BossBlueAttack5 = new BossBlueAttack5(this, BossBlueSM, bossBlueData, "attack5");
        BossBlueAttack6 = new BossBlueAttack6(this, BossBlueSM, bossBlueData, "attack6");
        Anim = GetComponent<Animator>();
        RB = GetComponent<Rigidbody2D>();
        Player = FindObjectOfType<Player>();
        // The state machine is initialized before FindObjectOfType<GameMaster> runs, so the
        // intro's Enter must not depend on gameMaster.
        BossBlueSM.Initialize(BossBlueIntroState);

        gameMaster = FindObjectOfType<GameMaster>();
        SpriteRenderer = GetComponent<SpriteRenderer>();
        
        CanTeleport = false;

        // A level of 0 or less means no level is set. The level is used below as a 1-based index
        // (BossFightLevel - 1), so it must stay at least 1.
        if (DataSingleton.BossFightLevel <= 0) // IF IT IS, set it to the level according to the bossBlueData.
            DataSingleton.BossFightLevel = bossBlueData.bossBlueCurrentLevel; // Just changed it so it's the first level by default, and if we want to change for tests and debugging, just change it on the ScriptableObject


        DataSingleton.BossFightSceneIndex = GameMaster.ReturnLoadedScene();
        GameMaster.IsFightingBoss = true;
        GameMaster.gameCanBePaused = false;

        BossCurrentEffect = HitEffectsScript.HitEffect.None;

        // These statics outlive the scene, so they are reset on every spawn; otherwise a respawned
        // boss would inherit state from the previous attempt.
        BossBlueHubState.firstIdle = true; // This is here so boss can re-establish its firstFrameDecision timer every time it respawns
        BossBlueAnimatedStatue.instance = null; // This is here in case the last boss fight scene for this boss is reentered and a leftover statueInstance is left (instance is static)
        BossBlueHitboxScript.spinKnockbackHit = false;

        // Time.time + 99 delays the first statue army by 99 seconds, as opposed to the attack
        // cooldowns below.
        LastLoyalArmyTime = Time.time + 99;
        RemainingAttacksInCombo = 0;

        // Minus 99 makes each attack's cooldown count as already elapsed, as long as the
        // configured cooldown is 99 seconds or less.
        TornadoCooldownStartTime = Time.time - 99;
        DiveCooldownStartTime = Time.time - 99;
        DashCutCooldownStartTime = Time.time - 99;
        WindDraftCooldownStartTime = Time.time - 99;

    }
    public void SetBossMaterialAddedColorFadeTo(float fadeAmount)
    {
        bossMaterial.SetFloat("_AddedColorFade", fadeAmount);
    }

    private void Start()
    {
        gameMaster.KamiFirstMeet(DataSingleton.Instance.CurrentKami);
        gameMaster.GameData.currentGameDataDictionary["savePointIndex"] = ((int)DataSingleton.CurrentSavePointIndex).ToString();
        // A random value from 0 to 9 (the upper bound is exclusive for ints) is stored under this
        // key and saved with the slot.
        gameMaster.GameData.currentGameDataDictionary["rageQuit"] = Random.Range(0, 10).ToString();
        gameMaster.SaveCurrentSlotData();

        // The shared material is copied so the hit flash changes only this boss. The fade starts
        // at 1, meaning no added color.
        bossMaterial = Instantiate(SpriteRenderer.material); // So each boss has their own individual material instance, and we can just change the hitFlash variable on THAT material
        SpriteRenderer.material = bossMaterial;

        bossMaterial.SetColor("_AddedColor", bossBlueData.hitFlashColor);
        SetBossMaterialAddedColorFadeTo(1f);

        // This if is for when the boss respawns and we need to reload the boss music
        if (GameObject.FindObjectOfType<MusicManagerScript>() != null)
            GameObject.FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.kami_music_array[(int)DataSingleton.Instance.CurrentKami]);


        FacingDirection = 1;
        // The pool must exist before the Phantom Cuts mark is added to it at the end of Start.
        CreatePool();

        // Below ---> This is the code that will increase the boss HP and Posture depending on the current boss damage level and the players built in damage level (i.e.: only increase posture if player is in higher level)

        float hardModeBossHealthMultiplierValue = 1f; // This multiplier is for increasing the boss's hp every time the player's beaten it in Hard Mode
        float hardModeBossPostureMultiplierValue = 1f; // This multiplier is for increasing the boss's posture every time the player's beaten it in Hard Mode

        if (DataSingleton.CurrentGameMode == DataSingleton.GameMode.HardMode)
        {
            // Both multipliers are indexed by the number of defeated kami, so the player data
            // arrays need more entries than the largest possible count.
            hardModeBossHealthMultiplierValue = Player.playerData.hardModeBossHealthMultipliers[DataSingleton.defeatedKamiList.Count];
            // The extra factor goes from hardmodeMaxPostureAddedMultiplier at 0 defeated kami down
            // to 1 at 9. For example, with 3.5 and 3 defeated the extra factor is 3.5 + (1 −
            // 3.5)·(3/9) ≈ 2.67.
            hardModeBossPostureMultiplierValue = Player.playerData.hardModeBossHealthMultipliers[DataSingleton.defeatedKamiList.Count] * Mathf.Lerp(bossBlueData.hardmodeMaxPostureAddedMultiplier, 1f, Mathf.InverseLerp(0, 9, DataSingleton.defeatedKamiList.Count)); // This one does that same shit as the line above, but with an added value since hardmode boss posture increase is much more exponential
        }

        // Example: base 1000, 0.2 increase per level, level 2, multiplier 1 gives (1000 +
        // 1000·0.2·2)·1 = 1400.
        BossBarScript.BossMaxHealth = (bossBlueData.bossBaseHP + bossBlueData.bossBaseHP * bossBlueData.bossHPIncreaseByLevel * DataSingleton.BossFightLevel) * hardModeBossHealthMultiplierValue; // Max HP of the boss is defined by its base HP, its HP increase per level and the current level of the boss, AND on top of that increase on an exponential way (hardmode multiplier
        MaxPosture = bossBlueData.bossMaxPosturePerLevel[DataSingleton.BossFightLevel - 1] * hardModeBossPostureMultiplierValue;
        // Health and posture are filled by adding their maximums; the clamps in ChangeHealth and
        // ChangePosture cap them at the maximum.
        ChangeHealth(BossBarScript.BossMaxHealth);
        ChangePosture(MaxPosture);
        // BossCanDie is set only after health and posture are full, so the first LogicUpdate
        // cannot read 0 and kill or break the boss.
        GameMaster.BossCanDie = true;
        CanTakeHit = true;

        FacePlayer();

        // The FMOD instances are only created if they do not exist yet, so the same sound instance
        // is not created twice.
        if (!blueRunEventInstance.isValid())
        {
            blueRunEventInstance = AudioSingletonScript.Instance.CreateEventInstance(fmodEventsData.fmodBossData.blueRun);
            blueRunEventInstance.set3DAttributes(transform.To3DAttributes());
        }
        if (!blueSpearTornadoEventInstance.isValid())
        {
            blueSpearTornadoEventInstance = AudioSingletonScript.Instance.CreateEventInstance(fmodEventsData.fmodBossData.blueSpearTornado);
            blueSpearTornadoEventInstance.set3DAttributes(transform.To3DAttributes());
        }

        // The mark goes into the pool right away, so the first search by its name reuses it rather
        // than creating a new one.
        BossBlueMarkScript.instance = Instantiate(bossBlueData.phantomCutsMarkObj, Vector3.zero, Quaternion.Euler(Vector3.zero)).GetComponent<BossBlueMarkScript>();
        this.gameObjectPoolBossBlue.Add(BossBlueMarkScript.instance.gameObject);
    }
    private void Update()
    {
        CurrentVelocity = RB.velocity;
        BossBlueSM.CurrentState.LogicUpdate();
    }
    private void FixedUpdate()
    {
        BossBlueSM.CurrentState.PhysicsUpdate();
    }

    public bool CheckDiveCooldown()
    {
        // The cooldown arrays are indexed by BossFightLevel - 1, so each needs one entry per boss
        // level.
        return (Time.time >= DiveCooldownStartTime + bossBlueData.bossBlueAtk4CooldownArray[DataSingleton.BossFightLevel - 1]);
    }

    public bool CheckTornadoCooldown()
    {
        return (Time.time >= TornadoCooldownStartTime + bossBlueData.bossBlueAtk3CooldownArray[DataSingleton.BossFightLevel - 1]);
    }
    public bool CheckDashCutCooldown()
    {
        return (Time.time >= DashCutCooldownStartTime + bossBlueData.bossBlueAtk5CooldownArray[DataSingleton.BossFightLevel - 1]);
    }
    public bool CheckWindDraftCooldown()
    {
        return (Time.time >= WindDraftCooldownStartTime + bossBlueData.bossBlueAtk6CooldownArray[DataSingleton.BossFightLevel - 1]);
    }

    #region INTERFACES METHODS
    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (CanTakeHit == true)
        {
            // A red execution needs the mark to be active and the player to be in the scythe
            // state. BossCanDie and the mark flag are cleared so this branch cannot fire twice.
            if (GameMaster.BossCanDie == true && GameMaster.RedMarkOnEnemyIsActive == true && Player.StateMachine.CurrentState == Player.ScytheState) // IF RED EXECUTION!
            {
                SpriteRenderer.sortingLayerName = "UI";
                GameMaster.gameCanBePaused = false;
                GameMaster.BossCanDie = false;
                GameMaster.RedMarkOnEnemyIsActive = false;
                // Damage is zeroed, but the posture and health updates below still run, with an
                // amount of 0.
                amount = 0; // Makes it so it's impossible to die via scythe
                BossRedExecutionMarkScript.currentExecutionState = BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted;
                BossRedExecutionMarkScript.currentExecutionDamageable = GetComponent<IDamageable>();

                // The offset in X is multiplied by FacingDirection so the prefab lands on the side
                // the boss is facing.
                Vector2 aux = new Vector2((blueVirtualPosition.position.x + bossBlueData.redExecutionOffsets.x * FacingDirection), (blueVirtualPosition.position.y + bossBlueData.redExecutionOffsets.y)); // Changing this next one aux to reffer to the same direction as boss facing direction because Blue's Virtual position WILL be outside her own body

                Instantiate(Player.playerData.playerScytheData.scytheExecutionPrefabObj, aux, Quaternion.Euler(0, 0, 0), transform); // Since this prefab is first instantiated here, it will always be the first one the BossRedExecutionMarkScript will get
            }
            else // IF NON-RED EXECUTION!
            {
                BossIsBlinking = true;
                BossBlinkCurveTime = 0;                
                hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, BossCollider, attackerCollider, HitEffectsScript.TargetType.BossOrEnemy);
            }
            // Any hit, even one that deals no damage, sets HasTakenHit and refreshes the posture
            // regeneration delay.
            ChangeHealth(-amount);
            ChangePosture(-amount);
            HasTakenHit = true;

            Player.CheckForRedMarkOnEnemy(); // This one will check if the player is close enough to the enemy to see the red mark, and if so, turn it on
        }
    }

    #endregion

    #region SET METHODS
    public void SetVelocityX(float velocity)
    {
        // The Y velocity is kept from the value cached in Update, not read fresh from the
        // Rigidbody.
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
        // The cached velocity is also zeroed so a SetVelocityX or SetVelocityY later this frame
        // does not bring back the old value.
        CurrentVelocity = Vector2.zero;
    }
    #endregion

    #region OTHER METHODS

    public void ResetGravity()
    {
        RB.gravityScale = bossBlueData.baseGravityScale;
    }

    public void ChangeHealth(float changeValue)
    {
        // HP is clamped to the range 0 to BossMaxHealth. Overkill damage leaves exactly 0, which
        // is what LogicUpdate's death check reads.
        BossBarScript.BossCurrentHP = Mathf.Clamp(BossBarScript.BossCurrentHP + changeValue, 0, BossBarScript.BossMaxHealth);
        if(bossBar != null)
            bossBar.UpdateBossHealthBar((float) BossBarScript.BossCurrentHP);
    }

    public void ChangePosture(float changeValue)
    {
        CurrentPosture = Mathf.Clamp(CurrentPosture + changeValue, 0, MaxPosture);
        // Any loss of posture pushes the next regeneration tick past postureRegenerationDelay.
        if (changeValue < 0) // If posture is being removed instead of added...
            BossBlueState.lastPostureTickTime = Time.time + bossBlueData.postureRegenerationDelay;

        if (postureSliderLeft != null)
            postureSliderLeft.fillAmount = Mathf.InverseLerp(MaxPosture, 0f, CurrentPosture);

        if (postureSliderRight != null)
            postureSliderRight.fillAmount = Mathf.InverseLerp(MaxPosture, 0f, CurrentPosture);
    }

    public void SetLoyalArmyCanAttackTrue()
    {
        LoyalArmyCanAttack = true;
    }

    public void SetLoyalArmyCanAttackFalse()
    {
        LoyalArmyCanAttack = false;
    }

    public bool CheckIfGrounded()
    {
        return Physics2D.Raycast(groundCheck.position, Vector2.down, bossBlueData.groundCheckRaycastLength, bossBlueData.whatIsGround);
    }
    #endregion

    #region ANIM - EVENTS
    public void AnimationActionTrigger()
    {
        // Animation events that arrive while a state is exiting are dropped, so a leftover event
        // cannot act on a state that is already leaving.
        if (!BossBlueSM.CurrentState.ReturnIfExitingState())
            BossBlueSM.CurrentState.AnimationActionTrigger();
    }

    public void AnimationFinishTrigger()
    {
        if (!BossBlueSM.CurrentState.ReturnIfExitingState())
            BossBlueSM.CurrentState.AnimationFinishTrigger();
    }
    #endregion ANIM - EVENTS

    #region ELSE

    public bool BossPlayerColliderShouldBeTrigger
    {
        get;
        set;
    }
    public void SetBossPlayerColliderShouldBeTriggerTo(bool boolean)
    {
        if(boolean == true)
            bossPlayerColliderScript.bossPlayerCollider.isTrigger = true; // If we're setting the boss collider to trigger state, set the playerBossCollider to trigger state too
        BossPlayerColliderShouldBeTrigger = boolean;
        bossPlayerColliderScript.IgnoreCollision = boolean;
    }

    public void FacePlayer()
    {
        // The target is the first entry of CurrentTargetForEnemiesList, so that list must not be
        // empty. When both share the same X, the boss faces left.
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
        // Rotating by 180 degrees on Y mirrors the children and hitboxes along with the sprite.
        transform.Rotate(0.0f, 180.0f, 0.0f);
    }

    //Here for Optimization purpose
    public void CreatePool()
    {
        this.gameObjectPoolBossBlue = new List<GameObject>();
    }

    public GameObject SearchPool(string name)
    {
        // Matching is by substring, so the first pooled object whose name contains the search name
        // is returned, even if it is a different prefab with a longer name.
        GameObject obj = this.gameObjectPoolBossBlue.Find(x => x.name.Contains(name));
        if (obj != null)
        {
            return obj;
        }
        return null;
    }

    public GameObject ActivateObjectFromPool(GameObject reference, Vector3 position, Quaternion rotation)
    {
        // Removing the type suffix from ToString() leaves just the prefab name. A pooled
        // instance's name still contains it even with the "(Clone)" suffix Unity adds.
        GameObject obj = this.SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));
        if (obj != null)
        {
            // The object is taken out of the list while it is active, so the same instance cannot
            // be handed out twice.
            this.gameObjectPoolBossBlue.Remove(obj);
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
        GameObject obj = this.SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));
        if (obj != null)
        {
            this.gameObjectPoolBossBlue.Remove(obj);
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
        // Nothing checks for duplicates, so returning the same object twice puts two entries for
        // it in the pool.
        this.gameObjectPoolBossBlue.Add(obj);
        obj.SetActive(false);
        obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
    }

    public void ReturnObjectToPool(GameObject obj, float time)
    {
        if(obj != null)
            StartCoroutine(DelayAndReturnObjectToPool(obj, time));
    }

    IEnumerator DelayAndReturnObjectToPool(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);

        // The object may have been destroyed during the wait, so it is checked again before reuse.
        if (obj != null)
        {
            this.gameObjectPoolBossBlue.Add(obj);
            obj.SetActive(false);
            obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        }
    }

    public void BossDeath()
    {
        swordInPhantomCutsParticles.SetActive(false);
        // Cleared first so LogicUpdate's death branch cannot call this method a second time.
        GameMaster.BossCanDie = false; // For safety (since we don't want to enter this function twice)
        Anim.enabled = false;
        NewAttackWithHitbox = false;
        KillCurrentTweenIfNotNull();
        CanTakeHit = false;
        // The colors are put into static fields before TriggerBossDeath, so the shared explosion
        // and energy ball effects read this boss's colors.
        KamiExplosionScript.deathExplosionActionLinesGradient = bossBlueData.deathExplosionActionLinesColor;
        KamiExplosionScript.deathExplosionBallColoredColor = bossBlueData.deathExplosionBallColoredColor;
        KamiExplosionScript.deathExplosionColoredParticlesGradient = bossBlueData.deathExplosionColoredParticlesGradient;
        KamiExplosionScript.deathExplosionFlamesGradient = bossBlueData.deathExplosionFlamesGradient;
        KamiExplosionScript.deathExplosionRetractingBallColor = bossBlueData.deathExplosionRetractingBallColor;
        KamiExplosionScript.deathExplosionRingColoredColor = bossBlueData.deathExplosionRingColoredColor;
        KamiEnergyBallScript.energyBallFlamesGradient = bossBlueData.energyBallFlamesGradient;
        KamiEnergyBallScript.energyBallOutGlareColor = bossBlueData.energyBallOutGlareColor;
        KamiEnergyBallScript.energyBallPulseColor = bossBlueData.energyBallPulseColor;
        gameMaster.TriggerBossDeath((Vector2)transform.position);
    }

    public bool TeleportIfOutOfScreen() // Teleports the boss back into view if it's out of screen during one of the attack states. Returns true if the boss has been teleported, and false if it didn't have to teleport
    {
        if (Mathf.Abs(transform.position.x - Camera.main.transform.position.x) > bossBlueData.minCameraDistanceToTeleport) // If distance in X of the boss to camera is higher than the allowed distance...
        {
            if (BossBlueSM.CurrentState == BossBlueAttack5) // If boss is in state Attack5...
            {
                BossBlueAttack5.StopDashWorldParticles(); // Stop it's particles so it doesn't look weird
            }

            // The tween is killed before moving the boss, so it cannot move the boss back off
            // screen.
            KillCurrentTweenIfNotNull();
            int aux = 1;
            if (transform.position.x > Camera.main.transform.position.x) // Just so the boss teleports to the right distance in both sides of screen
                aux = -1;
            // The boss reappears teleportDistanceFromCamera away on the side it left from, keeping
            // its Y and Z.
            Vector3 teleportingPos = new Vector3(Camera.main.transform.position.x + bossBlueData.teleportDistanceFromCamera * aux, transform.position.y, transform.position.z);
            transform.position = teleportingPos;

            FacePlayer();
            return true;
        }
        return false;
    }

    public void KillCurrentTweenIfNotNull()
    {
        if (CurrentTween != null)
        {
            DG.Tweening.TweenExtensions.Kill(CurrentTween, false);
            CurrentTween = null;
        }
    }
    #endregion OTHER METHODS

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(groundCheck.position, new Vector3(groundCheck.position.x, groundCheck.position.y - bossBlueData.groundCheckRaycastLength, groundCheck.position.z));
    }
}
