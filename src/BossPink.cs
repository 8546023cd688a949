/*
 * Runs one boss fight: Awake builds a state machine with an intro, a death and eight attack
 * states, and Update and FixedUpdate forward each frame to the current state's LogicUpdate and
 * PhysicsUpdate. The states call back into this class for movement, facing, cooldown checks,
 * health changes, teleport positions and a shared object pool. TakeHit either starts a scythe
 * execution or flashes the boss, then lowers health in BossBarScript's static HP. BossDeath runs
 * in two stages at higher fight levels. The first hides the boss, and StartSecondDeathRage later
 * refills health and restarts with Attack3; the next death hands off to
 * GameMaster.TriggerBossDeath.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using static HitEffectsScript;
using static MusicManagerScript;

public class BossPink : MonoBehaviour, IDamageable
{
    [SerializeField] public GameObject pinkBarFireObj;
    [SerializeField] public GameObject emanatingPetalsObj;
    [SerializeField] public GameObject hudBarCatEyesLightObj;
    /// <summary>
    /// Not referenced in the code here.
    /// </summary>
    [SerializeField] public BossPinkAxisScript[] bossPinkAxisArray;
    [SerializeField] public BossPinkData bossPinkData;
    [SerializeField] public FmodEventsData fmodEventsData;
    [SerializeField] public HitEffectsScript hitEffectsScript;
    [SerializeField] public BossBarScript bossBar;
    [SerializeField] public BossPlayerColliderScript bossPlayerColliderScript;
    [SerializeField] public Collider2D BossCollider;

    [SerializeField] private Transform groundCheck;
    /// <summary>
    /// Spawn point for the teleport-in particles.
    /// </summary>
    [SerializeField] public Transform aux;
    /// <summary>
    /// Reference point for the execution mark, the teleport-out particles and the death explosion,
    /// used instead of the transform's own position.
    /// </summary>
    [SerializeField] public Transform pinkVirtualPosition;

    /// <summary>
    /// Scratch vector the SetVelocity methods fill before assigning it to the rigidbody.
    /// </summary>
    private Vector2 workspace;
    /// <summary>
    /// Per-boss copy of the sprite material, created in Start; SetBossMaterialAddedColorFadeTo
    /// writes to it, so it can't be called before Start has run.
    /// </summary>
    private Material bossMaterial;
    #region attacksBoss
    public BossPinkSM BossPinkSM { get; private set; }
    public BossPinkDeathState BossPinkDeathState { get; private set; }
    public BossPinkIntroState BossPinkIntroState { get; private set; }
    public BossPinkAttack0 BossPinkAttack0 { get; private set; }
    public BossPinkAttack1 BossPinkAttack1 { get; private set; }
    public BossPinkAttack2 BossPinkAttack2 { get; private set; }
    public BossPinkAttack3 BossPinkAttack3 { get; private set; }
    public BossPinkAttack4 BossPinkAttack4 { get; private set; }
    public BossPinkAttack5 BossPinkAttack5 { get; private set; }
    public BossPinkAttack6 BossPinkAttack6 { get; private set; }
    public BossPinkAttackTiger BossPinkAttackTiger { get; private set; }
    #endregion
    public Rigidbody2D RB { get; private set; }
    public Player Player { get; private set; }
    public Animator Anim { get; private set; }
    public SpriteRenderer SpriteRenderer { get; private set; }
    public GameMaster gameMaster { get; set; }

    public bool HasTakenHit { get; set; }
    public float Attack1CooldownStartTime { get; set; }
    public float Attack2CooldownStartTime { get; set; }
    public float Attack3CooldownStartTime { get; set; }
    public float Attack4CooldownStartTime { get; set; }
    public float Attack5CooldownStartTime { get; set; }
    public float Attack6CooldownStartTime { get; set; }
    public float TigerCooldownStartTime { get; set; }
    /// <summary>
    /// Set to secondDeathMaxStomps when the first death starts the rage phase.
    /// </summary>
    public int RageStompsToUse { get; set; }
    public BossPinkBasicBulletScript CatReference { get; set; }
    public Tween CurrentTween { get; set; }
    public int CurrentAxisIndex { get; set; }
    /// <summary>
    /// Written only by TryGetValidTeleportX on success; with LastTeleportWasGrounded it decides
    /// which positions the next teleport must avoid.
    /// </summary>
    public float LastTeleportPosX { get; set; }
    public bool LastTeleportWasGrounded { get; set; }
    public bool PinkDiedOnceAlready { get; set; }
    public bool SecondDeathRage { get; set; }
    public bool BossIsBlinking { get; set; }
    public float BossBlinkCurveTime { get; set; }
    public bool BossPlayerColliderShouldBeTrigger { get; set; }
    /// <summary>
    /// Velocity cached at the start of each Update, not read live from the rigidbody.
    /// </summary>
    public Vector2 CurrentVelocity { get; private set; }
    /// <summary>
    /// Either 1 or -1; Flip negates it and turns the transform, so the two stay matched.
    /// </summary>
    public int FacingDirection { get; private set; }
    public int AttackDirection { get; set; }
    /// <summary>
    /// Holds only inactive objects waiting for reuse; an object leaves the list when activated and
    /// rejoins it when returned.
    /// </summary>
    public List<GameObject> gameObjectPoolBossPink;
    public int BossCurrentDamage { get; set; }
    public float BossCurrentEffect { get; set; }
    public bool NewAttackWithHitbox { get; set; }
    public bool CanTakeHit { get; set; }
    
    private Vector2 pinkDeathPosition;

    #region Method
    private void Awake()
    {
        // These static values outlive a scene load, so they are set again each time the fight
        // scene starts.
        KamiDialogueManagerScript.kamiTextOnRightSide = true;
        DataSingleton.Instance.CurrentKami = DataSingleton.Kami.PINK;
        DataSingleton.CurrentSavePointIndex = DataSingleton.SavePointLocation.Pink;
        BossPinkSM = new BossPinkSM();

        BossPinkDeathState = new BossPinkDeathState(this, BossPinkSM, bossPinkData, "death");
        BossPinkIntroState = new BossPinkIntroState(this, BossPinkSM, bossPinkData, "intro");

        BossPinkAttack0 = new BossPinkAttack0(this, BossPinkSM, bossPinkData, "bulletHell");
        BossPinkAttack1 = new BossPinkAttack1(this, BossPinkSM, bossPinkData, "bulletHell");
        BossPinkAttack2 = new BossPinkAttack2(this, BossPinkSM, bossPinkData, "attack2");
        BossPinkAttack3 = new BossPinkAttack3(this, BossPinkSM, bossPinkData, "attack3");
        BossPinkAttack4 = new BossPinkAttack4(this, BossPinkSM, bossPinkData, "attack4");
        BossPinkAttack5 = new BossPinkAttack5(this, BossPinkSM, bossPinkData, "attack5");
        BossPinkAttack6 = new BossPinkAttack6(this, BossPinkSM, bossPinkData, "bulletHell");
        BossPinkAttackTiger = new BossPinkAttackTiger(this, BossPinkSM, bossPinkData, "tiger");

        Anim = GetComponent<Animator>();
        RB = GetComponent<Rigidbody2D>();
        Player = FindObjectOfType<Player>();
        // The intro state becomes current here, before the first Update can call LogicUpdate on
        // it.
        BossPinkSM.Initialize(BossPinkIntroState);
        gameMaster = FindObjectOfType<GameMaster>();
        SpriteRenderer = GetComponent<SpriteRenderer>();
        PinkDiedOnceAlready = false;
        LastTeleportPosX = 0;
        LastTeleportWasGrounded = true;
        // Static bullet counters and flags are reset so a retried fight doesn't inherit values
        // from the last attempt.
        BossPinkBasicBulletScript.tigerHasHitPlayer = false;
        BossPinkAttack1.lastBulletsRotationDirection = 1;
        BossPinkBasicBulletScript.shurikenActiveCount = 0;

        // Zero or below means no level was chosen beforehand. The cooldown checks index arrays
        // with BossFightLevel - 1, so the level must be at least 1 by then.
        if (DataSingleton.BossFightLevel <= 0)
        {
            DataSingleton.BossFightLevel = bossPinkData.bossPinkCurrentLevel;
        }
        // Stores the loaded scene and marks a boss fight as running; pausing stays off until other
        // code turns it back on.
        DataSingleton.BossFightSceneIndex = GameMaster.ReturnLoadedScene();
        GameMaster.IsFightingBoss = true;
        GameMaster.gameCanBePaused = false;

    }
    public void SetBossMaterialAddedColorFadeTo(float fadeAmount) { bossMaterial.SetFloat("_AddedColorFade", fadeAmount); }
    private void Start()
    {
        gameMaster.KamiFirstMeet(DataSingleton.Instance.CurrentKami);
        // Saves this boss's save point index and a random rageQuit value from 0 to 9 (the integer
        // overload of Random.Range excludes its maximum), then writes the slot to disk.
        gameMaster.GameData.currentGameDataDictionary["savePointIndex"] = ((int)DataSingleton.CurrentSavePointIndex).ToString();
        gameMaster.GameData.currentGameDataDictionary["rageQuit"] = UnityEngine.Random.Range(0, 10).ToString();
        gameMaster.SaveCurrentSlotData();

        // Instantiating the material keeps hit flashes from changing every other renderer that
        // shares the original.
        bossMaterial = Instantiate(SpriteRenderer.material);
        SpriteRenderer.material = bossMaterial;
        bossMaterial.SetColor("_AddedColor", bossPinkData.hitFlashColor);
        // Sets the added-color fade to 1 at the start of the fight.
        SetBossMaterialAddedColorFadeTo(1);

        ResetGravity();
        FacingDirection = 1;
        CreatePool();
        BossBarScript.BossMaxHealth = bossPinkData.bossFirstDeathHP;
        // Adding the maximum to current HP and clamping to the maximum always gives full health,
        // whatever HP was before.
        ChangeHealth(BossBarScript.BossMaxHealth);
        GameMaster.BossCanDie = true;
        CanTakeHit = true;
        // Backdating every start time by 99 seconds makes each cooldown shorter than that read as
        // ready on the first check.
        Attack1CooldownStartTime = Time.time - 99;
        Attack2CooldownStartTime = Time.time - 99;
        Attack3CooldownStartTime = Time.time - 99;
        Attack4CooldownStartTime = Time.time - 99;
        Attack5CooldownStartTime = Time.time - 99;
        Attack6CooldownStartTime = Time.time - 99;
        TigerCooldownStartTime = Time.time - 99;

        // Each buff is turned on by comparing the fight level with its minimum level in the data.
        Anim.SetBool("rasenganBuff", DataSingleton.BossFightLevel >= bossPinkData.buffRasenganMinLv);
        Anim.SetBool("tailWhipBuff", DataSingleton.BossFightLevel >= bossPinkData.buffTailWhipMinLv);
        Anim.SetBool("stompBuff", DataSingleton.BossFightLevel >= bossPinkData.buffStompMinLv);
    }
    private void Update()
    {
        // Cached before the state's logic runs, so SetVelocityX and SetVelocityY keep the other
        // axis from this value.
        CurrentVelocity = RB.velocity;
        BossPinkSM.CurrentState.LogicUpdate();
    }

    private void FixedUpdate()
    {
        BossPinkSM.CurrentState.PhysicsUpdate();
    }

    /// <summary>
    /// Ready once the level's cooldown has passed since the start time. For example, at level 3 the
    /// fourth entry is skipped and index 2 is used; with a cooldown of 4 and a start time of 10,
    /// this returns true from time 14.
    /// </summary>
    public bool CheckWalkingCatCooldown() { return Time.time >= Attack1CooldownStartTime + bossPinkData.bossPinkAtk1CooldownArray[DataSingleton.BossFightLevel - 1]; }
    public bool CheckTailWhipCooldown() { return Time.time >= Attack2CooldownStartTime + bossPinkData.bossPinkAtk2CooldownArray[DataSingleton.BossFightLevel - 1]; }
    public bool CheckStompCooldown() { return Time.time >= Attack3CooldownStartTime + bossPinkData.bossPinkAtk3CooldownArray[DataSingleton.BossFightLevel - 1]; }
    public bool CheckDoubleShurikenCooldown() { return Time.time >= Attack4CooldownStartTime + bossPinkData.bossPinkAtk4CooldownArray[DataSingleton.BossFightLevel - 1]; }
    public bool CheckRasenganCooldown() { return Time.time >= Attack5CooldownStartTime + bossPinkData.bossPinkAtk5CooldownArray[DataSingleton.BossFightLevel - 1]; }
    public bool CheckGiantBulletCooldown() { return Time.time >= Attack6CooldownStartTime + bossPinkData.bossPinkAtk6CooldownArray[DataSingleton.BossFightLevel - 1]; }
    /// <summary>
    /// The tiger uses one cooldown for all levels, unlike the level-indexed arrays above.
    /// </summary>
    public bool CheckTigerCooldown() { return Time.time >= TigerCooldownStartTime + bossPinkData.tigerCooldown; }

    #region Setters
    /// <summary>
    /// Entry point from IDamageable; nothing happens while CanTakeHit is false.
    /// </summary>
    public void TakeHit(float amount, int direction, HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (CanTakeHit)
        {
            // A scythe hit while the red mark is active and the boss can die starts an execution
            // instead of normal damage; the flags are cleared first so a second hit can't start it
            // again.
            if (GameMaster.BossCanDie && GameMaster.RedMarkOnEnemyIsActive && hitEffect == HitEffect.Scythe)
            {
                SpriteRenderer.sortingLayerName = "UI"; // Change sorting layer so it's affected by shockwave
                GameMaster.gameCanBePaused = false;
                GameMaster.BossCanDie = false;
                GameMaster.RedMarkOnEnemyIsActive = false;
                amount = 0; // Damage is calculated by the execution itself
                BossRedExecutionMarkScript.currentExecutionState = BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted;
                // Registers this boss as the target of the execution now in progress.
                BossRedExecutionMarkScript.currentExecutionDamageable = GetComponent<IDamageable>();

                // The x offset is mirrored by facing. With a virtual x of 2, an offset x of 1.5
                // and FacingDirection -1, the mark spawns at x 0.5.
                Vector2 executionPosition = new Vector2(pinkVirtualPosition.position.x + bossPinkData.redExecutionOffsets.x * FacingDirection, pinkVirtualPosition.position.y + bossPinkData.redExecutionOffsets.y);

                // Parented to the boss, so the execution prefab moves with it.
                Instantiate(Player.playerData.playerScytheData.scytheExecutionPrefabObj, executionPosition, Quaternion.Euler(0, 0, 0), this.transform);
            }
            else
            {
                BossIsBlinking = true;
                // Restarting the blink curve at zero makes every hit replay the full flash.
                BossBlinkCurveTime = 0;
                hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, BossCollider, attackerCollider, TargetType.BossOrEnemy);
            }
            // Runs in both branches, so an execution (amount 0) still refreshes the bar;
            // PinkDiedOnceAlready is passed as the ignoreSecondaryFill flag.
            ChangeHealth(-amount, PinkDiedOnceAlready);
            HasTakenHit = true;
            Player.CheckForRedMarkOnEnemy();
        }
    }
    /// <summary>
    /// Keeps y from the velocity cached at the last Update, not from any change made earlier in the
    /// same frame.
    /// </summary>
    public void SetVelocityX(float velocity) { workspace.Set(velocity, CurrentVelocity.y); RB.velocity = workspace; }
    public void SetVelocityY(float velocity) { workspace.Set(CurrentVelocity.x, velocity); RB.velocity = workspace; }
    public void SetVelocityXAndY(float velocityX, float velocityY) { workspace.Set(velocityX, velocityY); RB.velocity = workspace; }
    /// <summary>
    /// Also clears the cache, so a later SetVelocityX or SetVelocityY in the same frame keeps the
    /// other axis at zero.
    /// </summary>
    public void SetVelocityZero() { RB.velocity = Vector2.zero; CurrentVelocity = Vector2.zero; }
    public void ResetGravity() { RB.gravityScale = bossPinkData.baseGravityScale; }
    /// <summary>
    /// The value is clamped between 0 and the maximum; the bar is refreshed only if one is
    /// assigned.
    /// </summary>
    public void SetHealthTo(float value) { BossBarScript.BossCurrentHP = Mathf.Clamp(value, 0, BossBarScript.BossMaxHealth); if (bossBar != null) { bossBar.UpdateBossHealthBar(BossBarScript.BossCurrentHP); } }
    /// <summary>
    /// Adds to current HP and clamps. For example, with 30 HP, a maximum of 100 and a change of
    /// -50, HP becomes 0, not -20.
    /// </summary>
    public void ChangeHealth(float changeValue) { BossBarScript.BossCurrentHP = Mathf.Clamp(BossBarScript.BossCurrentHP + changeValue, 0, BossBarScript.BossMaxHealth); if (bossBar != null) { bossBar.UpdateBossHealthBar(BossBarScript.BossCurrentHP); } }
    /// <summary>
    /// Same as the overload above, but passes ignoreSecondaryFill on to the bar.
    /// </summary>
    public void ChangeHealth(float changeValue, bool ignoreSecondaryFill) { BossBarScript.BossCurrentHP = Mathf.Clamp(BossBarScript.BossCurrentHP + changeValue, 0, BossBarScript.BossMaxHealth); if (bossBar != null) { bossBar.UpdateBossHealthBar(BossBarScript.BossCurrentHP, ignoreSecondaryFill); } }
    #endregion
    #region Checks
    /// <summary>
    /// Casts downward from groundCheck for groundCheckRaycastLength, using the whatIsGround layer
    /// mask cast to int.
    /// </summary>
    public bool CheckIfGrounded() { return Physics2D.Raycast(groundCheck.position, Vector2.down, bossPinkData.groundCheckRaycastLength, (int)bossPinkData.whatIsGround); }
    /// <summary>
    /// Animation events go to the current state unless that state reports it is exiting, so a late
    /// event can't act on a state that is leaving.
    /// </summary>
    public void AnimationActionTrigger() { if (!BossPinkSM.CurrentState.ReturnIfExitingState()) { BossPinkSM.CurrentState.AnimationActionTrigger(); } }
    public void AnimationFinishTrigger() { if (!BossPinkSM.CurrentState.ReturnIfExitingState()) { BossPinkSM.CurrentState.AnimationFinishTrigger(); } }
    #endregion
    #region Others
    /// <summary>
    /// Uses the first entry of the target list. With the boss at x 5, the target at x 3 and
    /// FacingDirection 1, it flips to face left; when both x values are equal, the boss faces left.
    /// </summary>
    public void FacePlayer() { if (transform.position.x < GameMaster.CurrentTargetForEnemiesList[0].position.x && FacingDirection == -1) { Flip(); } else if (transform.position.x >= GameMaster.CurrentTargetForEnemiesList[0].position.x && FacingDirection == 1) { Flip(); } }
    /// <summary>
    /// The 180-degree turn around y mirrors the sprite; the teleport particles copy this y angle.
    /// </summary>
    public void Flip() { FacingDirection *= -1; transform.Rotate(0, 180, 0); }
    public void InvokeTeleportInParticles(float delay) { Invoke(nameof(TeleportInParticles), delay); }
    public void TeleportInParticles()
    {
        // The static state is set before activation: 0 for teleport-in, 1 for teleport-out.
        PinkVfxObjScript.pinkVfxState = 0;
        ActivateObjectFromPool(bossPinkData.pinkVfxObj, aux.position, Quaternion.Euler(0,transform.eulerAngles.y,0));
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_teleportIn, transform.position);
    }
    public void TeleportOutParticles()
    {
        PinkVfxObjScript.pinkVfxState = 1;
        ActivateObjectFromPool(bossPinkData.pinkVfxObj, pinkVirtualPosition.position, Quaternion.Euler(0, transform.eulerAngles.y, 0)); // Activate "TpOut" particles
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_TeleportOut, transform.position);
    }
    public void SetBossPlayerColliderShouldBeTriggerTo(bool boolean)
    {
        // Setting false only updates the flag and IgnoreCollision; the collider's isTrigger is not
        // turned back off here.
        if (boolean)
        {
            bossPlayerColliderScript.bossPlayerCollider.isTrigger = true;
        }
        BossPlayerColliderShouldBeTrigger = boolean;
        bossPlayerColliderScript.IgnoreCollision = boolean;
    }
    public void TeleportIn()
    {
        // While teleporting, both the player-facing collider and the boss collider become
        // triggers.
        SetBossPlayerColliderShouldBeTriggerTo(true);
        BossCollider.isTrigger = true;
    }
    /// <summary>
    /// Restores only the boss collider; the player-facing collider follows
    /// BossPlayerColliderShouldBeTrigger.
    /// </summary>
    public void TeleportOut() { BossCollider.isTrigger = false; }
    public void InstantiateEnergyBall() { Instantiate(bossPinkData.energyBallPrefab, transform.position, Quaternion.Euler(0, 0, 0)); }

    // Pools
    public void CreatePool() { gameObjectPoolBossPink = new List<GameObject>(); }
    public GameObject SearchPool(string name)
    {
        // Matches on a substring of the name, so the first pooled object whose name contains the
        // text is returned, or null if there is none.
        GameObject searchedObj = gameObjectPoolBossPink.Find(x => x.name.Contains(name));
        if (searchedObj != null)
        {
            return searchedObj;
        }
        else
        {
            return null;
        }
    }
    public GameObject ActivateObjectFromPool(GameObject reference, Vector2 position, Quaternion rotation)
    {
        // A GameObject's ToString is its name followed by " (UnityEngine.GameObject)"; removing
        // that suffix leaves the prefab name, which a pooled clone's name contains.
        GameObject objToActivate = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));
        if (objToActivate != null)
        {
            // Taken out of the list so the same object can't be handed out twice while it is
            // active.
            gameObjectPoolBossPink.Remove(objToActivate);
            objToActivate.transform.SetPositionAndRotation(position, rotation);
        }
        else
        {
            // With nothing pooled, a new instance is created; it joins the pool only once it is
            // returned.
            objToActivate = Instantiate(reference, position, rotation);
        }
        objToActivate.SetActive(true);
        return objToActivate;
    }
    public GameObject ActivateObjectFromPool(GameObject reference, Vector2 position, Quaternion rotation, Transform parent)
    {
        GameObject objToActivate = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));
        if (objToActivate != null)
        {
            gameObjectPoolBossPink.Remove(objToActivate);
            objToActivate.transform.SetPositionAndRotation(position, rotation);
            // A reused object gets the new parent; a new instance gets it through Instantiate.
            objToActivate.transform.SetParent(parent);
            objToActivate.SetActive(true);
        }
        else
        {
            objToActivate = Instantiate(reference, position, rotation, parent);
        }
        objToActivate.SetActive(true);
        return objToActivate;
    }
    public void ReturnObjectToPool(GameObject obj)
    {
        // There is no duplicate check, so returning an object that is already pooled lists it
        // twice.
        gameObjectPoolBossPink.Add(obj);
        obj.SetActive(false);
        obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
    }
    public void ReturnObjectToPool(GameObject obj, float time)
    {
        // A null object is ignored; the delay runs as a coroutine on this boss, so it stops if the
        // boss is disabled or destroyed.
        if (obj != null)
        {
            StartCoroutine(DelayAndReturnObjectToPool(obj, time));
        }
    }
    IEnumerator DelayAndReturnObjectToPool(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        // Checked again after the wait because the object may have been destroyed meanwhile;
        // Unity's null check is true for destroyed objects.
        if (obj != null)
        {
            gameObjectPoolBossPink.Add(obj);
            obj.SetActive(false);
            obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
        }
    }

    // Boss death
    public void BossDeath()
    {
        // Blocks any further death while this one is handled; StartSecondDeathRage sets it back to
        // true.
        GameMaster.BossCanDie = false;
        // Saved here because InstantiateBossDeathEffects runs later, after the boss may have moved
        // away.
        pinkDeathPosition = pinkVirtualPosition.position;
        // Set values
        KamiExplosionScript.deathExplosionActionLinesGradient = bossPinkData.deathExplosionActionLinesColor;
        KamiExplosionScript.deathExplosionBallColoredColor = bossPinkData.deathExplosionBallColoredColor;
        KamiExplosionScript.deathExplosionColoredParticlesGradient = bossPinkData.deathExplosionColoredParticlesGradient;
        KamiExplosionScript.deathExplosionFlamesGradient = bossPinkData.deathExplosionFlamesGradient;
        KamiExplosionScript.deathExplosionRetractingBallColor = bossPinkData.deathExplosionRetractingBallColor;
        KamiExplosionScript.deathExplosionRingColoredColor = bossPinkData.deathExplosionRingColoredColor;
        KamiEnergyBallScript.energyBallFlamesGradient = bossPinkData.energyBallFlamesGradient;
        KamiEnergyBallScript.energyBallOutGlareColor = bossPinkData.energyBallOutGlareColor;
        KamiEnergyBallScript.energyBallPulseColor = bossPinkData.energyBallPulseColor;

        // First death, if lvl 5 or higher continues to second death
        if (DataSingleton.BossFightLevel >= bossPinkData.tigerMinLvToUse && !SecondDeathRage && !BossPinkIntroState.isThanking)
        {
            // First death: taken only when the level reaches tigerMinLvToUse, the rage phase
            // hasn't started and the intro is not in its thanking step; any other case goes to the
            // final death below.
            SecondDeathRage = true;
            RageStompsToUse = bossPinkData.secondDeathMaxStomps;
            
            if (FindObjectOfType<MusicManagerScript>() != null)
            {
                FindObjectOfType<MusicManagerScript>().StopMusic();
            }
            gameMaster.MoveAllHudElementsToPosition(false);
            AudioSingletonScript.Instance.StopSfxAndSpecialSfxSounds();
            Instantiate(gameMaster.bossDeathExplosionPrefab, pinkVirtualPosition.position, Quaternion.Euler(Vector3.zero));

            // The slow-time freeze is skipped during an execution.
            if (BossRedExecutionMarkScript.currentExecutionState != BossRedExecutionMarkScript.RedExecutionMarkState.bossIsBeingExecuted)
            {
                gameMaster.SlowGameTimeScaleForDuration(0, 0.15f);
            }
            gameMaster.QueueShakeCamera(0.3f, 3f, 999);
            // Moves the boss to (0, -10), keeping z, while the rage phase waits to start.
            transform.position = new Vector3(0, -10, transform.position.z);
            Invoke(nameof(StartSecondDeathRage), bossPinkData.secondDeathDelay); 
        }
        // Second death
        else
        {
            // Final death: GameMaster takes over, and the boss stops animating, dealing hitbox
            // damage and taking hits.
            gameMaster.TriggerBossDeath(pinkVirtualPosition.position);
            Anim.enabled = false;
            NewAttackWithHitbox = false;
            CanTakeHit = false;
            // Cleared so InstantiateBossDeathEffects treats this as the end of the fight.
            SecondDeathRage = false;
        }
    }
    public void StartSecondDeathRage()
    {
        if (FindObjectOfType<MusicManagerScript>() != null)
        {
            // Swaps to the rage music only when a music manager exists in the scene.
            FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_rageMusic, true);
        }
        Anim.SetBool("secondDeath", true);
        // Refills to full health; adding the maximum is clamped back down to it.
        ChangeHealth(BossBarScript.BossMaxHealth);
        gameMaster.MovePlayerHealthAndEnergyToPosition(true);
        gameMaster.MoveClockToPosition(true);

        // LastTeleportWasGrounded is set true and the call passes groundTeleport false, so the two
        // differ and the previous position is not avoided; the target distance runs from 0 to
        // stompMaxRandomDistanceX. The result is not checked, and on failure LastTeleportPosX
        // keeps its old value.
        LastTeleportWasGrounded = true;
        TryGetValidTeleportX(LastTeleportPosX, GameMaster.CurrentTargetForEnemiesList[0].position.x, bossPinkData.stompMinX, bossPinkData.stompMaxX, bossPinkData.minTeleportDistanceFromPrevious, 0, bossPinkData.stompMaxRandomDistanceX, false);

        // The rage phase begins in Attack3, with GameMaster.BossCanDie set true again only after
        // the state change.
        BossPinkSM.ChangeState(BossPinkAttack3);
        GameMaster.BossCanDie = true;
    }
    public void InstantiateDeathAfterImage() { Instantiate(bossPinkData.bossDeathAfterImage, transform.position, Quaternion.Euler(transform.rotation.eulerAngles)); }
    public void InstantiateBossDeathEffects() 
    {
        // Always spawns an explosion at the saved death position; only after the final death does
        // it also end the fight and spawn the energy ball 1.5 seconds later.
        Instantiate(bossPinkData.deathExplosionPrefab, pinkDeathPosition, Quaternion.Euler(0, 0, 0)); 
        if (!SecondDeathRage)
        {
            GameMaster.IsFightingBoss = false;
            Invoke(nameof(InstantiateEnergyBall), 1.5f);
        }
    }
    #endregion
    #region External methods
    public void KillCurrentTweenIfNotNull()
    {
        if (CurrentTween!=null)
        {
            // Kill(false) stops the tween where it is, without jumping it to its end values;
            // clearing the reference lets the next call skip it.
            CurrentTween.Kill(false);
            CurrentTween = null;
        }
    }
    /// <summary>
    /// Dynamically determines a random valid teleport X position based on context.
    /// </summary>
    /// <param name="lastTeleportX">X coordinate of last teleport location</param>
    /// <param name="targetX">X coordinate of target (player)</param>
    /// <param name="arenaMinX">Left arena limit</param>
    /// <param name="arenaMaxX">Right arena limit</param>
    /// <param name="minDistanceFromPrevious">Minimum distance between new teleport and previous teleport</param>
    /// <param name="minDistanceFromTarget">Minimum distance between new teleport and target</param>
    /// <param name="maxDistanceFromTarget">Maximum distance between new teleport and target</param>
    /// <param name="groundTeleport">Sets LastTeleportWasGrounded for next call</param>
    public bool TryGetValidTeleportX(float lastTeleportX, float targetX, float arenaMinX, float arenaMaxX, float minDistanceFromPrevious, float minDistanceFromTarget, float maxDistanceFromTarget, bool groundTeleport = false)
    {
        // Builds up to four candidate ranges: each arena side outside the band around the previous
        // teleport is intersected with the two bands at minDistanceFromTarget to
        // maxDistanceFromTarget on either side of the target. A range is picked at random, then a
        // point inside it, so a narrow range is as likely as a wide one. With an arena from -10 to
        // 10, a previous x of 0, a minimum of 3 from it, a target at 2 and target distances from 1
        // to 5, the ranges are (-3,-3) and (3,7).
        List<(float, float)> validRanges = new();

        // The previous position is avoided only when both teleports are grounded or both are not.
        bool sameSide = (groundTeleport == LastTeleportWasGrounded); // Both grounded or both ceiling
        // With different sides, the limits become the arena edges, so each side spans the whole
        // arena.
        float leftLimit = sameSide ? (lastTeleportX - minDistanceFromPrevious) : arenaMaxX; // Used when teleporting to the left
        float rightLimit = sameSide ? (lastTeleportX + minDistanceFromPrevious) : arenaMinX; // Used when teleporting to the right

        float minTargetX = targetX - minDistanceFromTarget;
        float maxTargetX = targetX + minDistanceFromTarget;
        float minTargetX_Max = targetX - maxDistanceFromTarget;
        float maxTargetX_Max = targetX + maxDistanceFromTarget;

        #region Left region
        // Left left side
        float equalRandomPos = arenaMinX;
        if (equalRandomPos <= leftLimit)
        {
            float start = Mathf.Max(equalRandomPos, minTargetX_Max);
            float end = Mathf.Min(leftLimit, minTargetX);
            // The comparison allows a zero-width range, so a single exact point can be chosen.
            if (start <= end) { validRanges.Add((start, end)); }
            float start2 = Mathf.Max(equalRandomPos, maxTargetX);
            float end2 = Mathf.Min(leftLimit, maxTargetX_Max);
            if (start2 <= end2) { validRanges.Add((start2, end2)); }
        }
        // Left right side
        equalRandomPos = arenaMaxX;
        if (rightLimit <= equalRandomPos)
        {
            float start = Mathf.Max(rightLimit, minTargetX_Max);
            float end = Mathf.Min(equalRandomPos, minTargetX);
            if (start <= end) { validRanges.Add((start, end)); }
            float start2 = Mathf.Max(rightLimit, maxTargetX);
            float end2 = Mathf.Min(equalRandomPos, maxTargetX_Max);
            if (start2 <= end2) { validRanges.Add((start2, end2)); }
        }
        #endregion

        // On failure, neither LastTeleportPosX nor LastTeleportWasGrounded changes.
        if (validRanges.Count == 0) { return false; } // No valid space
        // Pick valid range and random point within
        var range = validRanges[UnityEngine.Random.Range(0, validRanges.Count)];
        LastTeleportPosX = UnityEngine.Random.Range(range.Item1, range.Item2);
        LastTeleportWasGrounded = groundTeleport;
        return true;
    }
    #endregion
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        // Draws the ground-check ray in the editor with the same length the raycast uses.
        Gizmos.DrawLine(groundCheck.position, new Vector3(groundCheck.position.x, groundCheck.position.y - bossPinkData.groundCheckRaycastLength,groundCheck.position.z)); ;
    }


    #endregion
}
