/*
 * Runs a two-phase boss fight: it plays a timed intro, picks each attack for two hand objects
 * every frame, tracks boss health, and drives the death effects, the energy-ball finale and the
 * ending cutscene. Update is the hub. Once StartFight sets GameMaster.BossCanDie, Update
 * recomputes the attack cooldown and runs the background spawners for the absorbed kami. It then
 * walks a long priority chain that starts one attack on handArray[0], handArray[1] or both, gated
 * by CheckIfCanAttack and the shared TairaHandScript.lastAttackTime. In the first phase, reaching
 * zero health flags a transition that waits for both hands' tweens; UpdateKamiColor then picks the
 * absorbed kami, and StartSecondPhase refills health. Reaching zero again leads, directly or after
 * the pink bullet waves, to death and SummonEnergyBall. Spawned objects come from a pool matched
 * by name, and each activation is recorded so death can hide them all at once.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.Rendering.Universal;

/// <summary>
/// MonoBehaviour attached to the boss; the hands, knives and spawned attacks receive it through
/// their public members and call back into its public methods.
/// </summary>
public class TairaBossScript : MonoBehaviour
{
    #region Variables
    [SerializeField] private Animator faceAnimator;
    [SerializeField] private GameObject eyesParentObj;
    [SerializeField] private SpriteRenderer faceSpriteRenderer;
    [SerializeField] private SpriteRenderer[] eyeSprites;
    [SerializeField] public TairaHandScript[] handArray;
    [SerializeField] public TairaKnivesParent knivesParent;
    [SerializeField] public TairaData tairaData;
    [SerializeField] private GameObject startCamera;
    [SerializeField] private GameObject zoomedOutCamera;
    [SerializeField] private GameObject deathEffects;
    [SerializeField] private VirtualCameraScript energyBallCamera;
    [SerializeField] private GameObject pinkDeathSpeedBurstParticles;
    [SerializeField] private FadeTextScript brownArenaObj;
    [SerializeField] private GameObject[] brownArenaDeactivatedObjArray;
    [SerializeField] private ParticleSystem deathLoopSmokeFast;
    [SerializeField] private ParticleSystem[] deathLoopSmokeTrail;
    [SerializeField] private ParticleSystem[] deathLoopSmallParticles;
    [SerializeField] private ParticleSystem[] deathLoopBloom;
    [SerializeField] private Light2D deathLoopLight;
    [SerializeField] private ParticleSystem deathExplosionSmokeFast;
    [SerializeField] private ParticleSystem deathExplosionRing;
    [SerializeField] private ParticleSystem deathExplosionParticles1;
    [SerializeField] private ParticleSystem deathExplosionParticles2;
    [SerializeField] private ParticleSystem deathExplosionSmoke1;
    [SerializeField] private ParticleSystem deathExplosionSmoke2;
    [SerializeField] private ParticleSystem[] absorbedKamiEyeEffects;
    /// <summary>
    /// Stays null until SummonEnergyBall instantiates the ball; from then on Update pushes it and
    /// checks the distance for the final hit.
    /// </summary>
    private KamiEnergyBallScript energyBallRef;
    //---
    private int sweepAttackCounter;
    private int smashAttackCounter;
    private int alternatingHandsCounter;
    /// <summary>
    /// Index into handArray of the hand that performs the next single-hand attack. During a double
    /// attack it is left unchanged.
    /// </summary>
    public int attackingHandIndex;
    /// <summary>
    /// Set when the last pick used both hands. The hand-selection step never chooses two double
    /// attacks in a row, and many special single-hand attacks are skipped while it is true.
    /// </summary>
    private bool usedDoubleAttack;
    private bool forceDoubleAttack;
    private float redScytheCooldownStartTime;
    private float knivesCooldownStartTime;
    /// <summary>
    /// Computed by SetKnivesCooldown from the current knife count. Update compares it against
    /// knivesCooldownStartTime before the base knives attack.
    /// </summary>
    private float currentKnivesCooldown;
    public bool bossCanAttack;
    /// <summary>
    /// Counts down from the last key time of eyesBlinkCurve to zero, so the curve is sampled
    /// backwards.
    /// </summary>
    private float eyeBlinkCurveTime;
    /// <summary>
    /// Counts down like eyeBlinkCurveTime but samples deathBlinkCurve on both face and eyes. While
    /// it is positive it takes priority over the eye blink.
    /// </summary>
    private float faceBlinkCurveTime;
    private Material eyesMaterial, faceMaterial;
    private enum YellowRelicAttackType
    {
        jewels,
        sword,
        mirror
    }
    //---
    public DataSingleton.Kami AbsorbedKami { get; private set; }
    /// <summary>
    /// Set when first-phase health runs out. Update calls TransitionSmashs only after both hands
    /// report a null currentTween.
    /// </summary>
    private bool preparingToTransition;
    private bool eyesShouldFollow;
    private bool secondPhase;
    /// <summary>
    /// True for the first pick after the fight starts and after each kami change. Cyan arrows, cyan
    /// smashes and the death-shake loop wait for it to clear.
    /// </summary>
    private bool firstAttack;
    /// <summary>
    /// Stored purple summons. SpawnPurpleBarrel adds one per cooldown, and each purple summon
    /// attack spends one.
    /// </summary>
    private int purpleSummonCharges;
    public float currentAtkCooldown;
    /// <summary>
    /// Counts basic smashes and sweeps since the last blue cut. At blueCutMaxNotUses it forces a
    /// cut, and at zero it shortens the idle delay.
    /// </summary>
    private int blueCutNotUses;
    /// <summary>
    /// Inactive objects waiting for reuse. ActivateObjFromPool takes them out and ReturnToPool puts
    /// them back.
    /// </summary>
    public List<GameObject> objectPool = new List<GameObject>();
    /// <summary>
    /// Position in the shuffled yellowRelicAttacksList. It is advanced before use, so the first
    /// relic attack uses the entry after the starting index.
    /// </summary>
    private int yellowRelicAttackCurrentIndex;
    private float pinkDeathLastWaveTime;
    private int pinkDeathRemainingWaves;
    private float pinkDeathWaveAngle;
    /// <summary>
    /// Recomputed by every CheckIfCanAttack call. When true, a pink boss may start a second attack
    /// while one hand is still busy with a smash, sweep or pink bullets.
    /// </summary>
    private bool pinkCondition;
    private Vector2 currentPupilOffset;
    //---
    public float BossCurrentHealth { get; set; }
    public float BossCurrentMaxHealth { get; set; }
    public float CyanArrowsCooldownStartTime { get; set; } = 0;
    public float OrangeMeteorsCooldownStartTime { get; set; } = 0;
    /// <summary>
    /// Every object handed out by ActivateObjFromPool, plus red afterimages. Death deactivates and
    /// clears them all; ReturnToPool removes entries individually.
    /// </summary>
    public List<GameObject> genericRefsToDeactivateLater = new List<GameObject>();
    public List<TairaCyanTrap> tairaCyanTraps = new List<TairaCyanTrap>();
    /// <summary>
    /// Per-kami scale on the second-phase attack delay, read from tairaData by kami index in
    /// UpdateKamiColor.
    /// </summary>
    private float absorbedKamiAttackDelayModifier = 1;
    public GameObject JadeRotatingObjParent { get; private set; } = null;
    public float JadeProjectilesCooldownStartTime { get; set; } = 0;
    public float JadeCometsCooldownStartTime { get; set; } = 0;
    public List<TairaJadeOrb> jadeOrbs = new List<TairaJadeOrb>();
    private float lastJadePillarTime;
    /// <summary>
    /// Jade orb shots still pending in the CallJadeProjectile chain. Pillars wait while it is
    /// nonzero, and jade comets wait while it is above zero.
    /// </summary>
    private int jadeProjectilesToUse;
    private List<YellowRelicAttackType> yellowRelicAttacksList = new List<YellowRelicAttackType>();
    public int PurpleActiveSummons { get; set; } = 0;
    public float PurpleSummonCooldownCounter { get; set; } = 0;
    public float PurpleBombsCooldownStartTime { get; set; } = 0;
    public float BlueCutCooldownStartTime { get; set; } = 0;
    public float BlueSpearCooldownStartTime { get; set; } = 0;
    public float YellowMandalasCooldownStartTime { get; set; }
    public int YellowMandalaBombsToCast { get; set; }
    public List<GameObject> YellowMandalaBombsList = new List<GameObject>();
    private float yellowMandalaBombLastCast;
    public float YellowRelicsCooldownStartTime { get; set; } = 0;
    public float GreenVinesCooldownStartTime { get; set; } = 0;
    public float GreenWarriorCooldownStartTime { get; set; } = 0;
    public bool GreenWarriorSpawned { get; set; }
    public float PinkBulletsCooldownStartTime { get; set; } = 0;
    public float PinkShurikenCooldownStartTime { get; set; } = 0;
    public bool PinkFakeDeath { get; set; } = false;
    private Tween eyeTween;
    private float energyBallSpawnTime;
    /// <summary>
    /// Starts far in the past so the first orb spawn already satisfies the half-second spacing
    /// check for the third surge sound.
    /// </summary>
    private float lastJadeOrbSpawn = -999f;
    private FMOD.Studio.EventInstance pinkFakeDeathSoundLoop;
    public float BrownMonolithCooldownStartTime { get; set; } = 0;
    public TairaBrownMonolith BrownMonolithRef { get; set; }
    public float BrownSuperSmashCooldownStartTime { get; set; } = 0;
    public bool BrownAlreadyUsedStartDust { get; set; } = false;
    /// <summary>
    /// LastXpos is where the previous collapse rock fell; CurrentXpos is where the next one will
    /// fall.
    /// </summary>
    private float LastXpos, CurrentXpos;
    /// <summary>
    /// Counts collapse rocks that landed farther than orangeRocksMaxNearDistance from the player
    /// since the last aimed rock. Nearby rocks do not reset it.
    /// </summary>
    private int CollapseProjectilesDistantCounter = 0;
    private float orangeRockLastTime;
    public bool CanUseJadeProjectiles { get; set; } = false;
    public bool OrangeRocksFalling { get; set; }
    public bool PurpleBarrelsSpawning { get; set; }
    private float lastPurpleBarrelTime;
    /// <summary>
    /// Zero means no barrel has spawned yet. After that it holds 1 or -1 and flips on every barrel.
    /// </summary>
    private int lastPurpleBarrelDirection;
    #endregion

    #region Start and Attack Methods

    /// <summary>
    /// Puts the boss into a pre-fight state: no attacks, no eye tracking, first phase, no absorbed
    /// kami. Other systems are told a boss fight is running.
    /// </summary>
    private void Awake()
    {
        eyesShouldFollow = false;
        secondPhase = false;
        AbsorbedKami = DataSingleton.Kami.nullKami;
        bossCanAttack = false;
        GameMaster.IsFightingBoss = true;
        DataSingleton.Instance.CurrentKami = DataSingleton.Kami.TairaFinalBoss;
        firstAttack = true;

        deathEffects.SetActive(false);
        // The eye material is copied once and shared by every eye sprite, so tint and fade changes
        // affect all eyes together without touching the asset's material.
        eyesMaterial = Instantiate(eyeSprites[0].material);
        for (int i = 0; i < eyeSprites.Length; i++)
        {
            eyeSprites[i].material = eyesMaterial;
            eyeSprites[i].color = Color.white;
        }
        for (int i = 0; i < absorbedKamiEyeEffects.Length; i++)
        {
            absorbedKamiEyeEffects[i].gameObject.SetActive(false);
        }
        // White added colour starts the eyes flashing white during the intro blink driven by
        // eyeBlinkCurveTime.
        eyesMaterial.SetColor("_AddedColor", Color.white);
    }
    private void StartFirstMusic()
    {
        FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_music_1);
    }
    private void Start()
    {
        // Music starts through a string-named Invoke after a data-driven delay, so renaming
        // StartFirstMusic would silently stop the music.
        Invoke("StartFirstMusic", tairaData.delayForStartMusic);

        DataSingleton.BossFightLevel = 10;

        // First-phase health. GetPhase and the attack delay curve both work on the ratio of
        // current to this maximum.
        BossCurrentMaxHealth = tairaData.bossHealthFirstPhase;
        BossCurrentHealth = BossCurrentMaxHealth;
        handArray[0].transform.position = tairaData.leftHandRestPosition;
        handArray[1].transform.position = tairaData.rightHandRestPosition;
        faceAnimator.gameObject.SetActive(false);
        handArray[0].gameObject.SetActive(false);
        handArray[1].gameObject.SetActive(false);
        // Intro order: the start camera is active with head and hands hidden. StartShake,
        // ActivateHead and ActivateHands then fire at their own delays, and ActivateHands
        // schedules StartFight.
        startCamera.SetActive(true);
        zoomedOutCamera.SetActive(false);
        GameMaster.GameplayInputsAreActive = true;
        Invoke(nameof(StartShake), tairaData.delayForStartShake);
        Invoke(nameof(ActivateHead), tairaData.delayForHeadAppear);
        Invoke(nameof(ActivateHands), tairaData.delayForHandsAppear);
    }
    /// <summary>
    /// Checks if neither hands are attacking. If just one hand is attacking and is in a "longer time" attack state, returns "pink condition" true (doesn't stop a new attack from happening).
    /// </summary>
    private bool CheckIfCanAttack()
    {
        // Counts how many of the two hands report isAttacking, giving 0, 1 or 2.
        int attackingCounter = 0;
        if (handArray[0].isAttacking)
        {
            attackingCounter++;
        }
        if (handArray[1].isAttacking)
        {
            attackingCounter++;
        }
        pinkCondition = false;
        if (attackingCounter == 1)
        {
            int attackingIndex;
            if (handArray[0].isAttacking)
            {
                attackingIndex = 0;
            }
            else
            {
                attackingIndex = 1;
            }
            // With exactly one busy hand, a pink boss may overlap attacks only while that hand is
            // in a smash, sweep or pink_bullets state.
            pinkCondition = AbsorbedKami == DataSingleton.Kami.PINK && (handArray[attackingIndex].currentState == TairaHandScript.TairaHandState.smash || handArray[attackingIndex].currentState == TairaHandScript.TairaHandState.sweep || handArray[attackingIndex].currentState == TairaHandScript.TairaHandState.pink_bullets);
        }
        // Refuses when attacks are disabled, or when any hand is busy and the pink overlap does
        // not apply. Two busy hands always refuse, because pinkCondition is only set when exactly
        // one hand is busy.
        if (!bossCanAttack || (attackingCounter != 0 && !pinkCondition))
        {
            return false;
        }

        // The cooldown is measured from the static TairaHandScript.lastAttackTime, which both
        // hands share.
        return Time.time >= TairaHandScript.lastAttackTime + currentAtkCooldown;
    }
    #endregion
    #region Update
    private void Update()
    {
        // Everything down to the blink region runs only after StartFight sets BossCanDie.
        // PinkFinalDeath clears it, which stops attack selection.
        if (GameMaster.BossCanDie)
        {
            MoveEyes();
            SpawnCollapseRock();
            SpawnPurpleBarrel();
            JadeUpdateMethods();
            YellowSpawnMandalaBombs();
            // In the second phase the delay curve is always sampled at 0 and scaled by the kami
            // modifier. In the first phase it follows health: at full health InverseLerp gives 1,
            // at zero health it gives 0.
            if (secondPhase)
            {
                if (AbsorbedKami == DataSingleton.Kami.BLUE && blueCutNotUses == 0)
                {
                    // blueCutNotUses is zero right after a blue cut, so the idle time that follows
                    // a cut is shortened by blueCutReducedIdleMultiplier.
                    currentAtkCooldown = tairaData.delayBetweenAttacksCurve.Evaluate(0) * absorbedKamiAttackDelayModifier * tairaData.blueCutReducedIdleMultiplier;
                }
                else
                {
                    currentAtkCooldown = tairaData.delayBetweenAttacksCurve.Evaluate(0) * absorbedKamiAttackDelayModifier;
                }
            }
            else
            {
                currentAtkCooldown = tairaData.delayBetweenAttacksCurve.Evaluate(Mathf.InverseLerp(0, BossCurrentMaxHealth, BossCurrentHealth));
            }
            // Fake-death waves take precedence over transitions and attacks. A wave fires once per
            // pinkDeathWaveDelayBetween until the counter runs out.
            if (PinkFakeDeath && pinkDeathRemainingWaves > 0 && (Time.time >= pinkDeathLastWaveTime + tairaData.pinkDeathWaveDelayBetween))
            {
                pinkDeathLastWaveTime = Time.time;
                pinkDeathRemainingWaves--;
                // A speed burst is scheduled on waves whose remaining count appears in
                // pinkDeathSpeedBurstWaveArray. The counter is compared after it has been
                // decremented.
                if (tairaData.pinkDeathSpeedBurstWaveArray.Contains(pinkDeathRemainingWaves))
                {
                    pinkDeathSpeedBurstParticles.SetActive(true);
                    Invoke(nameof(CallPinkBulletsSpeedBurst), tairaData.pinkDeathSpeedBurstDelay);
                    AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_pink_deathPulse, faceSpriteRenderer.transform.position);
                }
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_pink_cast, faceSpriteRenderer.transform.position);
                ActivateObjFromPool(tairaData.pinkCastObj, tairaData.pinkDeathBulletsSpawnPoint, Quaternion.Euler(Vector3.zero));
                float angle = pinkDeathWaveAngle;
                Vector3 position = new Vector3();
                TairaPinkBullet.staticBulletType = TairaPinkBullet.TairaBulletType.basicBullet;
                // Six bullets are placed 60 degrees apart on a circle of radius
                // pinkBulletDistanceFromCenter. For example, the first wave uses 0, 60, … 300
                // degrees, and the 35-degree step below makes the next wave start at 35.
                for (int i = 0; i < 6; i++)
                {
                    position.Set(tairaData.pinkDeathBulletsSpawnPoint.x + Mathf.Cos(angle * Mathf.Deg2Rad) * tairaData.pinkBulletDistanceFromCenter, tairaData.pinkDeathBulletsSpawnPoint.y + Mathf.Sin(angle * Mathf.Deg2Rad) * tairaData.pinkBulletDistanceFromCenter, 0);
                    ActivateObjFromPool(tairaData.pinkBulletObj, position, Quaternion.Euler(0, 0, angle));
                    angle += 60;
                }
                pinkDeathWaveAngle += 35;
                // After the last wave, PinkFinalDeath runs once following
                // pinkDeathDelayAfterWaves.
                if (pinkDeathRemainingWaves <= 0)
                {
                    Invoke(nameof(PinkFinalDeath), tairaData.pinkDeathDelayAfterWaves);
                }
            }
            else if (preparingToTransition && handArray[0].currentTween == null && handArray[1].currentTween == null)
            {
                preparingToTransition = false;
                TransitionSmashs();
            }
            else if (!CheckIfCanAttack())
            {
                //cant attack
            }
            else
            {
                // When no hand is busy, the pick is a double attack or a hand swap. Otherwise, in
                // the pink overlap case, the free hand attacks.
                if (!(handArray[0].isAttacking || handArray[1].isAttacking))
                {
                    if (!forceDoubleAttack)
                    {
                        // A double attack is chosen only if the previous pick was not one, and
                        // either alternatingHandsCounter has reached swappingHandsMaxCounter or
                        // Random.Range(0,10) returns 0 or 1 (2 in 10). Otherwise the hands swap
                        // and the counter grows.
                        if (!(usedDoubleAttack || (alternatingHandsCounter < tairaData.swappingHandsMaxCounter && Random.Range(0, 10) >= 2)))
                        {
                            usedDoubleAttack = true;
                            alternatingHandsCounter = 0;
                        }
                        else
                        {
                            usedDoubleAttack = false;
                            if (attackingHandIndex == 0)
                            {
                                attackingHandIndex = 1;
                            }
                            else
                            {
                                attackingHandIndex = 0;
                            }
                            alternatingHandsCounter++;
                        }
                    }
                    else
                    {
                        forceDoubleAttack = false;
                        usedDoubleAttack = true;
                        alternatingHandsCounter = 0;
                    }
                }
                else
                {
                    if (handArray[0].isAttacking)
                    {
                        attackingHandIndex = 1;
                    }
                    else
                    {
                        attackingHandIndex = 0;
                    }
                }
                // One roll from 0 to 9 is shared by every branch below. For example, rdn >= 5 is a
                // 5-in-10 chance and rdn < 4 a 4-in-10 chance.
                int rdn = Random.Range(0, 10);
                // The priority chain: the first branch whose conditions hold starts the attack,
                // and later branches are not considered. Brown start dust goes first and happens
                // once per absorption.
                if (AbsorbedKami == DataSingleton.Kami.BROWN && BrownAlreadyUsedStartDust == false)
                {
                    BrownAlreadyUsedStartDust = true;

                    handArray[1].StartBrownStartDust();
                }
                else if (AbsorbedKami == DataSingleton.Kami.RED && GameMaster.playerStaticRef.PlayerHealth.PlayerCurrentHealth <= tairaData.redExecutionPlayerMinHealth && !GameMaster.playerStaticRef.PetalsBorrowedTimeIsActive)
                {
                    handArray[0].StartRedExecution();
                    handArray[1].StartRedExecution();
                }
                else if (AbsorbedKami == DataSingleton.Kami.RED && rdn >= 5 && Time.time >= redScytheCooldownStartTime + tairaData.redScytheCooldown)
                {
                    handArray[attackingHandIndex].StartRedProjectile();

                }
                else if (AbsorbedKami == DataSingleton.Kami.CYAN)
                {
                    // Computed before the branch so that a cyan sweep can come from the hand that
                    // pushes the player toward a nearby trap.
                    int pushTrapToIndex = CheckIfCanPushToCyanTrap();
                    if (!firstAttack && !usedDoubleAttack && rdn >= 4 && Time.time >= CyanArrowsCooldownStartTime + tairaData.cyanArrowsCooldown)
                    {
                        CyanArrowsCooldownStartTime = Time.time;
                        handArray[attackingHandIndex].StartCyanArrows();
                    }
                    else if (!firstAttack && rdn < 7 && tairaCyanTraps.Count < tairaData.cyanTrapMax && ((attackingHandIndex == 0 && GameMaster.CurrentTargetForEnemiesList[0].position.x < tairaData.rightHandRestPosition.x) || (attackingHandIndex == 1 && GameMaster.CurrentTargetForEnemiesList[0].position.x > tairaData.leftHandRestPosition.x)))
                    {
                        sweepAttackCounter = 0;
                        smashAttackCounter++;
                        handArray[attackingHandIndex].StartSmash();
                    }
                    else
                    {
                        smashAttackCounter = 0;
                        sweepAttackCounter++;
                        if (pushTrapToIndex != -1)
                        {
                            handArray[pushTrapToIndex].StartSweep();
                        }
                        else
                        {
                            handArray[attackingHandIndex].StartSweep();
                        }
                    }
                }
                else if (AbsorbedKami == DataSingleton.Kami.ORANGE && rdn >= 4 && !usedDoubleAttack && Time.time >= OrangeMeteorsCooldownStartTime + tairaData.orangeMeteorsCooldown)
                {
                    handArray[attackingHandIndex].StartOrangeMeteors();
                }
                else if (AbsorbedKami == DataSingleton.Kami.PURPLE && purpleSummonCharges > 0)
                {
                    purpleSummonCharges--;
                    int handIndex;
                    if (GameMaster.CurrentTargetForEnemiesList[0].position.x < 0)
                    {
                        handIndex = 0;
                    }
                    else
                    {
                        handIndex = 1;
                    }
                    attackingHandIndex = handIndex;
                    handArray[handIndex].StartPurpleSummon();
                }
                else if (AbsorbedKami == DataSingleton.Kami.PURPLE && rdn >= 5 && Time.time >= PurpleBombsCooldownStartTime + tairaData.purpleBombsCooldown)
                {
                    // Barrel spawning stops once purple bombs start. In the code shown, only
                    // UpdateKamiColor sets it back to true.
                    PurpleBarrelsSpawning = false;
                    PurpleBombsCooldownStartTime = Time.time;
                    handArray[0].StartPurpleBombs();
                    handArray[1].StartPurpleBombs();
                }
                //Jade
                else if (AbsorbedKami == DataSingleton.Kami.JADE && Time.time >= JadeCometsCooldownStartTime + tairaData.jadeCometCooldown && !usedDoubleAttack && jadeProjectilesToUse <= 0)
                {
                    handArray[attackingHandIndex].StartJadeComets();
                }
                //Blue
                else if (AbsorbedKami == DataSingleton.Kami.BLUE && Time.time >= BlueSpearCooldownStartTime + tairaData.blueSpearCooldown)
                {
                    BlueSpearCooldownStartTime = Time.time;
                    handArray[0].StartBlueSpear();
                    handArray[1].StartBlueSpear();
                }
                else if (AbsorbedKami == DataSingleton.Kami.BLUE && !usedDoubleAttack && (rdn < 4 || blueCutNotUses >= tairaData.blueCutMaxNotUses))
                {
                    blueCutNotUses = 0;
                    BlueCutCooldownStartTime = Time.time;
                    handArray[attackingHandIndex].StartBlueCut();
                }
                //Yellow
                else if (AbsorbedKami == DataSingleton.Kami.YELLOW && Time.time >= YellowRelicsCooldownStartTime + tairaData.yellowRelicAttackCooldown && rdn < 8 && (yellowRelicAttacksList[(yellowRelicAttackCurrentIndex + 1) % yellowRelicAttacksList.Count] != YellowRelicAttackType.jewels || (GameMaster.CurrentTargetForEnemiesList[0].position.x > 0 && attackingHandIndex == 1) || (GameMaster.CurrentTargetForEnemiesList[0].position.x <= 0 && attackingHandIndex == 0)))
                {
                    YellowRelicsCooldownStartTime = Time.time;
                    yellowRelicAttackCurrentIndex++;
                    if (yellowRelicAttackCurrentIndex >= yellowRelicAttacksList.Count)
                    {
                        yellowRelicAttackCurrentIndex = 0;
                    }
                    switch (yellowRelicAttacksList[yellowRelicAttackCurrentIndex])
                    {
                        case YellowRelicAttackType.sword:
                            handArray[attackingHandIndex].StartYellowSword();
                            break;
                        case YellowRelicAttackType.jewels:
                            handArray[attackingHandIndex].StartYellowJewels();
                            break;
                        case YellowRelicAttackType.mirror:
                            handArray[0].StartYellowMirror();
                            handArray[1].StartYellowMirror();
                            break;
                    }
                    // Each relic attack, even a single-hand sword or jewels, is marked as a double
                    // attack, so the next pick swaps or alternates hands.
                    usedDoubleAttack = true;
                }
                else if (AbsorbedKami == DataSingleton.Kami.YELLOW && !usedDoubleAttack && Time.time >= YellowMandalasCooldownStartTime + tairaData.yellowMandalasCooldown && rdn < 6)
                {
                    YellowMandalasCooldownStartTime = Time.time;
                    handArray[0].StartYellowMandalaBombs();
                    handArray[1].StartYellowMandalaBombs();
                }
                //Pink
                else if (AbsorbedKami == DataSingleton.Kami.PINK && !usedDoubleAttack && pinkCondition == false && Time.time >= PinkShurikenCooldownStartTime + tairaData.pinkShurikenAttackCooldown)
                {
                    PinkShurikenCooldownStartTime = Time.time;
                    handArray[attackingHandIndex].StartPinkShuriken();
                }
                else if (AbsorbedKami == DataSingleton.Kami.PINK && Time.time >= PinkBulletsCooldownStartTime + tairaData.pinkBulletsAttackCooldown && rdn >= 6)
                {
                    handArray[attackingHandIndex].StartPinkBullets();
                }
                //Brown
                else if (AbsorbedKami == DataSingleton.Kami.BROWN && BrownMonolithRef == null && !usedDoubleAttack && Time.time >= BrownMonolithCooldownStartTime + tairaData.brownMonolithCooldown && rdn >= 3)
                {
                    handArray[attackingHandIndex].StartBrownMonolith();
                }
                //Green
                else if (AbsorbedKami == DataSingleton.Kami.GREEN && !GreenWarriorSpawned && !usedDoubleAttack && Time.time >= GreenWarriorCooldownStartTime + tairaData.greenWarriorCooldown)
                {
                    GreenWarriorCooldownStartTime = Time.time;
                    handArray[attackingHandIndex].StartGreenWarrior();
                }
                else if (AbsorbedKami == DataSingleton.Kami.GREEN && !usedDoubleAttack && Time.time >= GreenVinesCooldownStartTime + tairaData.greenVinesCooldown)
                {
                    GreenVinesCooldownStartTime = Time.time;
                    handArray[attackingHandIndex].StartGreenVines();
                }
                //Base
                else if (AbsorbedKami == DataSingleton.Kami.nullKami && Time.time >= knivesCooldownStartTime + currentKnivesCooldown && rdn >= 5)
                {
                    handArray[attackingHandIndex].StartKnives();
                }
                else if ((!pinkCondition || handArray[0].currentState == TairaHandScript.TairaHandState.pink_bullets || handArray[1].currentState == TairaHandScript.TairaHandState.pink_bullets) && !(smashAttackCounter >= tairaData.sameBasicAttackMaxCounter) && (sweepAttackCounter >= tairaData.sameBasicAttackMaxCounter || rdn >= 5) && ((attackingHandIndex == 0 && GameMaster.CurrentTargetForEnemiesList[0].position.x < tairaData.rightHandRestPosition.x) || (attackingHandIndex == 1 && GameMaster.CurrentTargetForEnemiesList[0].position.x > tairaData.leftHandRestPosition.x)))
                {
                    // Basic attacks count toward the forced blue cut and keep the smash and sweep
                    // streaks exclusive.
                    blueCutNotUses++;
                    sweepAttackCounter = 0;
                    smashAttackCounter++;
                    handArray[attackingHandIndex].StartSmash();
                }
                else if ((!pinkCondition || handArray[0].currentState == TairaHandScript.TairaHandState.pink_bullets || handArray[1].currentState == TairaHandScript.TairaHandState.pink_bullets))
                {
                    blueCutNotUses++;
                    smashAttackCounter = 0;
                    sweepAttackCounter++;
                    // With a brown monolith present, the hand is chosen from the monolith's side
                    // of the player: hand 1 when the monolith is at or right of the target's x.
                    // The pick is marked as a double attack.
                    if (BrownMonolithRef != null)
                    {
                        if (BrownMonolithRef.transform.position.x >= GameMaster.CurrentTargetForEnemiesList[0].position.x)
                        {
                            attackingHandIndex = 1;
                        }
                        else
                        {
                            attackingHandIndex = 0;
                        }
                        usedDoubleAttack = true;
                    }
                    handArray[attackingHandIndex].StartSweep();
                }
                // Cleared after any pick that passed CheckIfCanAttack, including one where no
                // branch matched.
                firstAttack = false;
            }
        }
        #region Shader Blink Material Calculator
        // Blink, death-shake and energy-ball logic run even after BossCanDie is cleared, but not
        // while this object is inactive in the hierarchy.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // Both blinks sample their curve at a time that falls toward 0. The face blink drives both
        // materials; the eye-only blink runs only when no face blink is active.
        if (faceBlinkCurveTime > 0)
        {
            faceBlinkCurveTime -= Time.deltaTime;
            faceMaterial.SetFloat("_AddedColorFade", tairaData.deathBlinkCurve.Evaluate(faceBlinkCurveTime));
            eyesMaterial.SetFloat("_AddedColorFade", tairaData.deathBlinkCurve.Evaluate(faceBlinkCurveTime));
        }
        else if (eyeBlinkCurveTime > 0)
        {
            eyeBlinkCurveTime -= Time.deltaTime;
            eyesMaterial.SetFloat("_AddedColorFade", tairaData.eyesBlinkCurve.Evaluate(eyeBlinkCurveTime));
        }
        // After a second-phase death the camera is re-queued to shake each frame it is idle, at
        // half intensity during a pink fake death.
        if (secondPhase && !firstAttack && BossCurrentHealth <= 0f && AbsorbedKami != DataSingleton.Kami.nullKami && !VirtualCameraScript.IsShaking)
        {
            if (PinkFakeDeath)
            {
                GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaData.deathSecondShakeIntensityAndDuration.x * 0.5f, tairaData.deathSecondShakeIntensityAndDuration.y);
            }
            else
            {
                GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaData.deathSecondShakeIntensityAndDuration.x, tairaData.deathSecondShakeIntensityAndDuration.y);
            }
        }
        if (energyBallRef != null)
        {
            // The ball only reacts after energyBallMinTimeToApproach. The check also stops once
            // inputs are disabled, so the final-hit block below runs once.
            if (GameMaster.GameplayInputsAreActive && Time.time >= energyBallSpawnTime + tairaData.energyBallMinTimeToApproach)
            {
                // During a dodge roll the push runs at full speed. Otherwise the push speed is 0
                // at the minimum distance and rises to 1 at the maximum, and the camera distance
                // follows the player's horizontal gap over 0 to 5 units.
                if (GameMaster.playerStaticRef.StateMachine.CurrentState == GameMaster.playerStaticRef.DodgeRollState)
                {
                    energyBallRef.PushSpeedMultiplier = 1;
                }
                else
                {
                    energyBallRef.PushSpeedMultiplier = Mathf.InverseLerp(tairaData.energyBallPushMinAndMaxDistances.x, tairaData.energyBallPushMinAndMaxDistances.y, Mathf.Abs(GameMaster.playerStaticRef.transform.position.x - energyBallRef.transform.position.x));
                    energyBallCamera.SetCameraDistanceTo(Mathf.Lerp(tairaData.energyBallCameraMinAndMaxDistances.x, tairaData.energyBallCameraMinAndMaxDistances.y, Mathf.InverseLerp(0, 5, Mathf.Abs(GameMaster.playerStaticRef.transform.position.x - energyBallRef.transform.position.x))));
                }
                // Reaching the minimum horizontal distance triggers the final hit. Inputs are
                // turned off, time is slowed, and the transition and ending are scheduled from
                // this moment.
                if (Mathf.Abs(GameMaster.playerStaticRef.transform.position.x - energyBallRef.transform.position.x) <= tairaData.energyBallPushMinAndMaxDistances.x)
                {
                    AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.kamiBallLv10FinalHit, GameMaster.playerStaticRef.transform.position);

                    GameMaster.playerStaticRef.SetVelocityZero();
                    GameMaster.GameplayInputsAreActive = false;
                    GameMaster.playerStaticRef.anim.SetTrigger("finalHitTrigger");
                    GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(tairaData.playerFinalCutSlowIntensityAndDuration.x, tairaData.playerFinalCutSlowIntensityAndDuration.y);
                    Invoke(nameof(CallTransitionEffects), tairaData.transitionDelayAfterFinalHit);
                    Invoke(nameof(CallEnding), tairaData.endingDelayAfterFinalHit);
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Runs transitionDelayAfterFinalHit after the final hit: it shakes the camera, shows the
    /// ball's black transition object and silences the other sound effects before the hit sound.
    /// </summary>
    private void CallTransitionEffects()
    {
        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaData.playerFinalCutShakeIntensityAndDuration.x, tairaData.playerFinalCutShakeIntensityAndDuration.y, 3);
        energyBallRef.ActivateBlackTransitionObj();

        AudioSingletonScript.Instance.StopSfxAndSpecialSfxSounds();
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.kamiBallHit, GameMaster.playerStaticRef.transform.position);
    }
    /// <summary>
    /// Chooses the ACCEPTANCE cutscene when the game data holds the key cocoonWasEnergized, and
    /// HONOR otherwise. The ball is hidden one second later.
    /// </summary>
    private void CallEnding()
    {
        if (GameMaster.gameMasterStaticRef.GameData.currentGameDataDictionary.ContainsKey("cocoonWasEnergized"))
        {
            FindObjectOfType<EndingVideoPlayer>(true).PlayEndingCutscene(EndingVideoPlayer.Ending.ACCEPTANCE);
        }
        else
        {
            FindObjectOfType<EndingVideoPlayer>(true).PlayEndingCutscene(EndingVideoPlayer.Ending.HONOR);
        }
        Invoke(nameof(DeactivateEnergyBall), 1);
    }
    private void DeactivateEnergyBall()
    {
        energyBallRef.gameObject.SetActive(false);
    }
    /// <summary>
    /// Moves the eye sprites towards the current target position.
    /// </summary>

    private void MoveEyes()
    {
        if (!eyesShouldFollow)
        {
            return;
        }
        // Angle from the eyes' parent to the first enemy target, in radians.
        float angle = Mathf.Atan2((GameMaster.CurrentTargetForEnemiesList[0]).transform.position.y - eyesParentObj.transform.position.y, (GameMaster.CurrentTargetForEnemiesList[0]).transform.position.x - eyesParentObj.transform.position.x);
        // The offset lies on an ellipse with radii maxEyesOffsets. The vertical part is clamped to
        // at most 0, so the eyes never move above their rest height.
        currentPupilOffset.Set(tairaData.maxEyesOffsets.x * Mathf.Cos(angle), Mathf.Clamp(tairaData.maxEyesOffsets.y * Mathf.Sin(angle), float.MinValue, 0));
        // Offsets closer than eyesMinOffsetToMove to the current position are ignored, so a new
        // tween is not restarted every frame for tiny target movements.
        if (Vector2.Distance(eyesParentObj.transform.localPosition, currentPupilOffset) < tairaData.eyesMinOffsetToMove)
        {
            return;
        }


        // Any running eye tween is killed first so two tweens never drive the same transform.
        // OnComplete clears the reference afterwards.
        if (eyeTween != null)
        {
            eyeTween.Kill();
        }
        eyeTween = eyesParentObj.transform.DOLocalMove(currentPupilOffset, tairaData.eyesMoveDuration).SetEase(Ease.Linear).OnComplete(() =>
        {
            eyeTween = null;
        });
    }

    /// <summary>
    /// Ends the pink fake death: guarded by BossCanDie so it runs once, then it stops the looping
    /// sound and plays the usual death (blink, effects, energy ball, hiding spawned objects).
    /// </summary>
    private void PinkFinalDeath()
    {
        if (!GameMaster.BossCanDie)
        {
            return;
        }
        GameMaster.BossCanDie = false;
        if (pinkFakeDeathSoundLoop.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(pinkFakeDeathSoundLoop);
        }
        PinkFakeDeath = false;
        GameMaster.gameMasterStaticRef.TriggerBossDeath(transform.position);
        for (int i = 0; i < eyeSprites.Length; i++)
        {
            eyeSprites[i].color = Color.white;
        }
        eyesMaterial.SetFloat("_AddedColorFade", 0);
        // Starting the countdown at the curve's last key time plays deathBlinkCurve in full. The
        // face material is copied first so the fade does not change the shared asset.
        faceBlinkCurveTime = tairaData.deathBlinkCurve.keys[tairaData.deathBlinkCurve.keys.Length - 1].time;
        faceMaterial = Instantiate(faceSpriteRenderer.material);
        faceSpriteRenderer.material = faceMaterial;
        faceMaterial.SetFloat("_AddedColorFade", 0);
        deathEffects.SetActive(true);
        Invoke(nameof(SummonEnergyBall), tairaData.deathDuration);
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_deathSound, faceSpriteRenderer.transform.position);
        for (int i = 0; i < genericRefsToDeactivateLater.Count; i++)
        {
            genericRefsToDeactivateLater[i].SetActive(false);
        }
        genericRefsToDeactivateLater.Clear();
    }
    /// <summary>
    /// Every active TairaPinkBullet in the scene gets the burst, not only those from the current
    /// wave.
    /// </summary>
    private void CallPinkBulletsSpeedBurst()
    {
        foreach (TairaPinkBullet pinkBullet in FindObjectsOfType<TairaPinkBullet>())
        {
            pinkBullet.SpeedBurst();
        }
    }
    #endregion
    #region JadeMethods
    private void JadeUpdateMethods()
    {
        // Jade background attacks run only while a jade-absorbing boss can attack.
        if (AbsorbedKami == DataSingleton.Kami.JADE && bossCanAttack)
        {
            SummonJadePillars();
            JadeProjectiles();
            JadeCheckOrbSpawn();
        }
    }
    private void SummonJadePillars()
    {
        // Pillar cooldown goes from jadePillarMinAndMaxCooldowns.y at full health to .x at zero
        // health. For example, with 4 and 8 at half health, InverseLerp gives 0.5 and the cooldown
        // is 6. Pillars also pause while orb projectiles are pending.
        if (!bossCanAttack || jadeProjectilesToUse != 0 || Time.time < lastJadePillarTime + Mathf.Lerp(tairaData.jadePillarMinAndMaxCooldowns.x, tairaData.jadePillarMinAndMaxCooldowns.y, Mathf.InverseLerp(0, BossCurrentMaxHealth, BossCurrentHealth)))
        {
            return;
        }
        lastJadePillarTime = Time.time;

        float predictDistance;
        Rigidbody2D playerRb = GameMaster.CurrentTargetForEnemiesList[0].GetComponentInParent<Rigidbody2D>();
        // If the target's body moves horizontally faster than 1 unit per second, the pillar is
        // placed jadePillarPredictDistance ahead in the direction of motion. Otherwise it is
        // placed at the target's x, clamped to jadePillarLimitsX.
        if (playerRb != null && Mathf.Abs(playerRb.velocity.x) > 1)
        {
            if (playerRb.velocity.x > 0f)
            {
                predictDistance = tairaData.jadePillarPredictDistance;
            }
            else
            {
                predictDistance = -tairaData.jadePillarPredictDistance;
            }
        }
        else
        {
            predictDistance = 0;
        }
        Vector2 position = new Vector2(Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x + predictDistance, tairaData.jadePillarLimitsX.x, tairaData.jadePillarLimitsX.y), tairaData.jadePillarSpawnHeight);
        BossCrimsonBasicProjectileScript.staticProjectileModifier = BossCrimsonBasicProjectileScript.JadeProjectileState.firePillars;
        ActivateObjFromPool(tairaData.jadePillarObj, position, Quaternion.Euler(0, 0, 0));
    }
    private void JadeProjectiles()
    {
        // Fires only when there are at least as many orbs as the current phase number and the
        // first orb still has a parent, and the cooldown has passed.
        if (bossCanAttack && CanUseJadeProjectiles && jadeOrbs.Count >= GetPhase() && jadeOrbs[0].transform.parent != null && Time.time >= JadeProjectilesCooldownStartTime + tairaData.jadeProjectileCooldown)
        {
            JadeProjectilesCooldownStartTime = Time.time;
            // The chain fires every orb once, from the last index down to 0.
            jadeProjectilesToUse = jadeOrbs.Count;
            CallJadeProjectile();
        }
    }
    /// <summary>
    /// Calls recursively.
    /// </summary>
    private void CallJadeProjectile()
    {
        // Decrements before indexing, so with 3 orbs the shots go to indices 2, 1 and 0, each
        // jadeProjectileDelayBetween apart. The chain stops once the count reaches 0.
        jadeProjectilesToUse--;
        jadeOrbs[jadeProjectilesToUse].ProjectileAttack();
        if (jadeProjectilesToUse > 0)
        {
            Invoke(nameof(CallJadeProjectile), tairaData.jadeProjectileDelayBetween);
        }
    }
    private void JadeCheckOrbSpawn()
    {
        int phase = GetPhase();
        // At most one orb is added per frame until the count reaches the phase number. Spawning
        // pauses while either hand is using jade comets.
        if (!(jadeOrbs.Count >= phase || handArray[0].currentState == TairaHandScript.TairaHandState.jade_comets || handArray[1].currentState == TairaHandScript.TairaHandState.jade_comets))
        {
            // The first orb of a batch plays the surge sound for the current phase. By C#
            // precedence, the third sound plays when phase 1 starts from zero orbs, or whenever at
            // least 0.5 s have passed since the last spawn.
            if (phase == 3 && jadeOrbs.Count == 0)
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_jade_orb_surge_3, transform.position);
            }
            else if (phase == 2 && jadeOrbs.Count == 0)
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_jade_orb_surge_2, transform.position);
            }
            else if (phase == 1 && jadeOrbs.Count == 0 || Time.time >= lastJadeOrbSpawn + 0.5f)
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_jade_orb_surge_1, transform.position);
            }
            lastJadeOrbSpawn = Time.time;
            // The new orb is placed at the rotating parent, then every orb re-adjusts its position
            // for the new count.
            jadeOrbs.Add(ActivateObjFromPool(tairaData.jadeOrbObj, JadeRotatingObjParent.transform.position, Quaternion.Euler(Vector3.zero)).GetComponent<TairaJadeOrb>());
            for (int i = 0; i < jadeOrbs.Count; i++)
            {
                jadeOrbs[i].AdjustOrbPosition();
            }
        }
    }
    /// <summary>
    /// Splits health into thirds: a ratio above 2/3 gives 1, above 1/3 gives 2, and anything else
    /// gives 3. For example, 50 of 100 gives 0.5, so phase 2.
    /// </summary>
    public int GetPhase()
    {
        float healthPercent = BossCurrentHealth / BossCurrentMaxHealth;
        if (healthPercent > 0.6666667f)
        {
            return 1;
        }
        else if (healthPercent > 0.33333334f)
        {
            return 2;
        }
        else
        {
            return 3;
        }
    }
    #endregion
    #region YellowMethods
    private void YellowSpawnMandalaBombs()
    {
        // One bomb is cast per yellowMandalaDelayBetween while YellowMandalaBombsToCast is
        // positive.
        if (YellowMandalaBombsToCast <= 0 || Time.time < yellowMandalaBombLastCast + tairaData.yellowMandalaDelayBetween)
        {
            return;
        }
        yellowMandalaBombLastCast = Time.time;
        Vector2 position = Vector2.zero;
        bool canSpawn = false;
        int sameCounter = 0;
        // The first bomb targets the player's position clamped into the mandala area. Later bombs
        // are placed at random points at least yellowMandalaMinDistanceFromEachother from every
        // listed bomb.
        if (YellowMandalaBombsList.Count == 0)
        {
            canSpawn = true;
            position.Set(Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.x, tairaData.yellowMandalaLimitsX.x, tairaData.yellowMandalaLimitsX.y), Mathf.Clamp(GameMaster.CurrentTargetForEnemiesList[0].position.y, tairaData.yellowMandalaLimitsY.x, tairaData.yellowMandalaLimitsY.y));
        }
        else
        {
            while (!canSpawn)
            {
                position.Set(Random.Range(tairaData.yellowMandalaLimitsX.x, tairaData.yellowMandalaLimitsX.y), Random.Range(tairaData.yellowMandalaLimitsY.x, tairaData.yellowMandalaLimitsY.y));
                canSpawn = true;
                for (int i = 0; i < YellowMandalaBombsList.Count; i++)
                {
                    if (Vector2.Distance(YellowMandalaBombsList[i].transform.position, position) < tairaData.yellowMandalaMinDistanceFromEachother)
                    {
                        sameCounter++;
                        canSpawn = false;
                        break;
                    }
                }
                // After 50 rejected random points the loop gives up. No bomb is spawned, but the
                // cast count below is still spent.
                if (sameCounter >= 50)
                {
                    break;
                }
            }
        }
        if (canSpawn)
        {
            YellowMandalaBombsList.Add(ActivateObjFromPool(tairaData.yellowMandalaObj, position, Quaternion.Euler(0, 0, 0)));
        }
        YellowMandalaBombsToCast--;
    }
    #endregion
    #region ChangePhaseMethods
    public void SetEyesShouldFollowTrue()
    {
        eyesShouldFollow = true;
    }
    /// <summary>
    /// Tweens the eyes back to their local origin, replacing any running eye tween.
    /// </summary>
    private void ResetEyesPosition()
    {
        if (eyeTween != null)
        {
            eyeTween.Kill();
        }
        eyeTween = eyesParentObj.transform.DOLocalMove(Vector2.zero, tairaData.eyesMoveDuration).SetEase(Ease.Linear).OnComplete(() =>
        {
            eyeTween = null;
        });
    }
    public void SummonEnergyBall()
    {
        // A very long shake is queued while the ball rises. The ball's camera starts at the main
        // camera's distance, and the face sprite is hidden after delayAfterDeathToBossVanish.
        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaData.energyBallSurgeShakeIntensityAndDuration.x, tairaData.energyBallSurgeShakeIntensityAndDuration.y, 999);
        energyBallSpawnTime = Time.time;
        energyBallRef = Instantiate(tairaData.kamiEnergyBall, faceSpriteRenderer.transform.position, Quaternion.Euler(Vector3.zero)).GetComponent<KamiEnergyBallScript>();

        energyBallCamera.SetCameraDistanceTo(Camera.main.transform.position.z * -1);
        energyBallCamera.gameObject.SetActive(true);
        Invoke(nameof(DeactivateFaceSprite), tairaData.delayAfterDeathToBossVanish);







        // The death-loop particles are stopped rather than deactivated, so existing particles can
        // finish.
        deathLoopSmokeFast.Stop();
        for (int i = 0; i < deathLoopSmokeTrail.Length; i++)
        {
            deathLoopSmokeTrail[i].Stop();
        }
        for (int i = 0; i < deathLoopSmallParticles.Length; i++)
        {
            deathLoopSmallParticles[i].Stop();
        }
        for (int i = 0; i < deathLoopBloom.Length; i++)
        {
            deathLoopBloom[i].Stop();
        }
        // Calls SetTargetSkillUnlockedTo(false) for each kami enum value from 0 to 9.
        for (int i = 0; i < 10; i++)
        {
            GameMaster.gameMasterStaticRef.SetTargetSkillUnlockedTo((DataSingleton.Kami)i, false);
        }
    }
    private void DeactivateFaceSprite()
    {
        faceSpriteRenderer.gameObject.SetActive(false);
    }
    #endregion
    /// <summary>
    /// Adds amount to health, then checks for zero health. The check runs only while the boss can
    /// die, is attacking and is not in a pink fake death, so each phase end is handled once.
    /// </summary>
    public void ChangeBossHealth(float amount)
    {
        BossCurrentHealth += amount;
        if (GameMaster.BossCanDie && bossCanAttack && BossCurrentHealth <= 0f && !PinkFakeDeath)
        {
            if (secondPhase)
            {
                // CancelInvoke cancels every pending Invoke on this component, including jade
                // projectile chains, pink speed bursts and queued music.
                CancelInvoke();
                if (AbsorbedKami == DataSingleton.Kami.PINK)
                {
                    PinkFakeDeath = true;
                    // Backdating the last wave time makes the first wave fire after
                    // pinkDeathFirstWaveDelay instead of a full pinkDeathWaveDelayBetween.
                    pinkDeathLastWaveTime = Time.time - tairaData.pinkDeathWaveDelayBetween + tairaData.pinkDeathFirstWaveDelay;
                    pinkDeathRemainingWaves = tairaData.pinkDeathNumberOfWaves;
                    pinkFakeDeathSoundLoop = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_pink_death);
                    pinkFakeDeathSoundLoop.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(faceSpriteRenderer.transform));
                    pinkFakeDeathSoundLoop.start();
                }
                else
                {
                    GameMaster.gameMasterStaticRef.TriggerBossDeath(transform.position);
                    for (int i = 0; i < eyeSprites.Length; i++)
                    {
                        eyeSprites[i].color = Color.white;
                    }
                    eyesMaterial.SetFloat("_AddedColorFade", 0);
                    faceBlinkCurveTime = tairaData.deathBlinkCurve.keys[tairaData.deathBlinkCurve.keys.Length - 1].time;
                    faceMaterial = Instantiate(faceSpriteRenderer.material);
                    faceSpriteRenderer.material = faceMaterial;
                    faceMaterial.SetFloat("_AddedColorFade", 0);

                    GameMaster.playerStaticRef.CurrentGlobalPushSpeed = 0;

                    deathEffects.SetActive(true);
                    Invoke(nameof(SummonEnergyBall), tairaData.deathDuration);
                    // If the brown arena is active, it regresses and the objects it hid are
                    // restored. The surface modifier is set to 2.
                    if (brownArenaObj.gameObject.activeSelf)
                    {
                        brownArenaObj.SetIsRegressingToTrue(true, true);

                        for (int i = 0; i < brownArenaDeactivatedObjArray.Length; i++)
                        {
                            brownArenaDeactivatedObjArray[i].SetActive(true);
                        }
                        FindObjectOfType<SurfaceModifierManagerScript>().SetSurfaceModifierTo(2);
                    }
                    AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_deathSound, faceSpriteRenderer.transform.position);
                }
                // Shared by both second-phase outcomes: attacks stop, the eyes recentre, and both
                // hands are interrupted and sent away. Spawned objects are hidden.
                bossCanAttack = false;
                eyesShouldFollow = false;
                ResetEyesPosition();
                handArray[0].FadeCastLoopParticles();
                handArray[0].InterruptHandAction();
                handArray[0].ShouldGoAway = true;
                handArray[1].FadeCastLoopParticles();
                handArray[1].InterruptHandAction();
                handArray[1].ShouldGoAway = true;
                for (int i = 0; i < genericRefsToDeactivateLater.Count; i++)
                {
                    genericRefsToDeactivateLater[i].SetActive(false);
                }
                genericRefsToDeactivateLater.Clear();
                faceAnimator.SetTrigger("deathTrigger");
                GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaData.deathFirstShakeIntensityAndDuration.x, tairaData.deathFirstShakeIntensityAndDuration.y, 3, true, true);
                GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(tairaData.deathFreezeIntensityAndDuration.x, tairaData.deathFreezeIntensityAndDuration.y);
            }
            else
            {
                FindObjectOfType<MusicManagerScript>().StopMusic();
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_beforeSecondPhaseSound, faceSpriteRenderer.transform.position);
                // First-phase end: secondPhase is set before the hands are interrupted. Update
                // then waits on preparingToTransition for both hand tweens to finish before
                // calling TransitionSmashs.
                secondPhase = true;
                bossCanAttack = false;


                handArray[0].FadeCastLoopParticles();
                handArray[0].InterruptHandAction();

                handArray[1].FadeCastLoopParticles();
                handArray[1].InterruptHandAction();

                preparingToTransition = true;
                GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaData.transitionShakeIntensityAndDuration.x, tairaData.transitionShakeIntensityAndDuration.y, 3);
                GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(tairaData.transitionFreezeIntensityAndDuration.x, tairaData.transitionFreezeIntensityAndDuration.y);
            }
        }
    }
    /// <summary>
    /// Starts both hands' transition smashes and the face power-up animation. Eye tracking is off
    /// until StartSecondPhase turns it back on.
    /// </summary>
    private void TransitionSmashs()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_secondPhaseIntroSound, faceSpriteRenderer.transform.position);
        handArray[0].TransitionSmash();
        handArray[1].TransitionSmash();
        faceAnimator.SetTrigger("powerUpTrigger");
        eyesShouldFollow = false;
        ResetEyesPosition();
    }
    public void UpdateKamiColor()
    {
        FindObjectOfType<MusicManagerScript>().LoadMusic(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_music_2);

        // Resets firstAttack so the new kami's opening pick skips the attacks that wait for it.
        firstAttack = true;
        if (DataSingleton.defeatedKamiList.Count > 0 || tairaData.debugAbsorbedKami == DataSingleton.Kami.nullKami)//nao eh debug
        {
            // The absorbed kami is the most recently defeated one. The debug value from tairaData
            // is used only when the list is empty and a debug kami is set.
            AbsorbedKami = DataSingleton.defeatedKamiList[DataSingleton.defeatedKamiList.Count - 1];
        }
        else //eh debug
        {
            AbsorbedKami = tairaData.debugAbsorbedKami;
        }

        for (int i = 0; i < eyeSprites.Length; i++)
        {
            // Every colour and modifier array in tairaData is indexed by the kami's integer value,
            // so each needs an entry for every value used.
            eyeSprites[i].color = tairaData.kamiColorArray[(int)AbsorbedKami];
        }
        handArray[0].markSpriteRenderer.color = tairaData.kamiColorArray[(int)AbsorbedKami];
        handArray[1].markSpriteRenderer.color = tairaData.kamiColorArray[(int)AbsorbedKami];

        absorbedKamiAttackDelayModifier = tairaData.absorbedKamiAttackDelayModifier[(int)AbsorbedKami];
        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaData.endStartShakeIntensityAndDuration.x, tairaData.endStartShakeIntensityAndDuration.y, 3);
        if (AbsorbedKami == DataSingleton.Kami.RED)
        {
            GameObject afterimage0 = Instantiate(tairaData.handAfterimageObj, handArray[0].transform.position, Quaternion.Euler(Vector3.zero), handArray[0].transform);
            afterimage0.GetComponent<AfterimageObjScript>().UpdateTargetSpriteRenderer(handArray[0].spriteRenderer);
            genericRefsToDeactivateLater.Add(afterimage0);
            GameObject afterimage1 = Instantiate(tairaData.handAfterimageObj, handArray[1].transform.position, Quaternion.Euler(Vector3.zero), handArray[1].transform);
            afterimage1.GetComponent<AfterimageObjScript>().UpdateTargetSpriteRenderer(handArray[1].spriteRenderer);
            genericRefsToDeactivateLater.Add(afterimage1);
        }
        else if (AbsorbedKami == DataSingleton.Kami.ORANGE)
        {
            // Orange hands stop taking hits and get bucklers parented to their virtualPosition.
            // The rock timer is backdated so the first rock falls after orangeRocksStartDelay.
            handArray[0].CanTakeHit = false;
            handArray[1].CanTakeHit = false;
            Instantiate(tairaData.orangeBucklerObj, handArray[0].virtualPosition.position, handArray[0].transform.rotation, handArray[0].virtualPosition);
            Instantiate(tairaData.orangeBucklerObj, handArray[1].virtualPosition.position, handArray[1].transform.rotation, handArray[1].virtualPosition);
            orangeRockLastTime = Time.time - tairaData.orangeRocksDelayBetween + tairaData.orangeRocksStartDelay;
            OrangeRocksFalling = true;
        }
        else if (AbsorbedKami == DataSingleton.Kami.PURPLE)
        {
            PurpleBarrelsSpawning = true;
            lastPurpleBarrelTime = Time.time;
            PurpleSummonCooldownCounter = 0;
        }
        else if (AbsorbedKami == DataSingleton.Kami.JADE)
        {
            lastJadePillarTime = Time.time;
            JadeRotatingObjParent = ActivateObjFromPool(tairaData.jadeRotatingObj, tairaData.jadeRotatingObjPosition, Quaternion.Euler(Vector3.zero));
        }
        else if (AbsorbedKami == DataSingleton.Kami.YELLOW)
        {
            // Builds a random order of the three relic attacks by drawing without replacement. For
            // example, drawing index 1 then 0 then 0 gives jewels, sword, mirror.
            List<YellowRelicAttackType> yellowAttacksRandomList = new List<YellowRelicAttackType>()
            {
                YellowRelicAttackType.sword,
                YellowRelicAttackType.jewels,
                YellowRelicAttackType.mirror
            };
            for (int i = 0; i < 3; i++)
            {
                int rdn = Random.Range(0, yellowAttacksRandomList.Count);
                yellowRelicAttacksList.Add(yellowAttacksRandomList[rdn]);
                yellowAttacksRandomList.RemoveAt(rdn);
            }
        }
        else if (AbsorbedKami == DataSingleton.Kami.PINK)
        {
            // Stamping the cooldown start here delays the first pink shuriken by a full cooldown.
            PinkShurikenCooldownStartTime = Time.time;
        }
        else if (AbsorbedKami == DataSingleton.Kami.BROWN)
        {
            BrownSuperSmashCooldownStartTime = Time.time;
        }
        deathLoopLight.color = tairaData.deathLoopLightColor[(int)AbsorbedKami];
        var smokeFastMain = deathLoopSmokeFast.main;
        // Each MinMaxGradient built from two colours makes particles start at a random colour
        // between black and the kami's colour.
        smokeFastMain.startColor = new ParticleSystem.MinMaxGradient(Color.black, tairaData.deathLoopSmokeFastColor[(int)AbsorbedKami]);
        var explosionSmokeFastMain = deathExplosionSmokeFast.main;
        explosionSmokeFastMain.startColor = new ParticleSystem.MinMaxGradient(Color.black, tairaData.deathExplosionSmokeFastColor[(int)AbsorbedKami]);
        var deathExplosionRingMain = deathExplosionRing.main;
        deathExplosionRingMain.startColor = tairaData.deathExplosionRingColor[(int)AbsorbedKami];
        var deathExplosionParticles1Main = deathExplosionParticles1.main;
        deathExplosionParticles1Main.startColor = tairaData.deathExplosionParticles1Gradient[(int)AbsorbedKami];
        var deathExplosionParticles2Main = deathExplosionParticles2.main;
        deathExplosionParticles2Main.startColor = tairaData.deathExplosionParticles2Gradient[(int)AbsorbedKami];
        var deathExplosionSmoke1Main = deathExplosionSmoke1.main;
        deathExplosionSmoke1Main.startColor = tairaData.deathExplosionSmoke1Gradient[(int)AbsorbedKami];
        var deathExplosionSmoke2Main = deathExplosionSmoke2.main;
        deathExplosionSmoke2Main.startColor = tairaData.deathExplosionSmoke2Gradient[(int)AbsorbedKami];
        for (int i = 0; i < absorbedKamiEyeEffects.Length; i++)
        {
            var currentEffectMain = absorbedKamiEyeEffects[i].main;
            currentEffectMain.startColor = tairaData.deathExplosionParticles1Gradient[(int)AbsorbedKami];
            absorbedKamiEyeEffects[i].gameObject.SetActive(true);
        }
        for (int i = 0; i < deathLoopSmallParticles.Length; i++)
        {
            var currentParticleMain = deathLoopSmallParticles[i].main;
            currentParticleMain.startColor = tairaData.deathLoopSmallParticlesColor[(int)AbsorbedKami];
        }
        for (int i = 0; i < deathLoopBloom.Length; i++)
        {
            var currentParticleMain = deathLoopBloom[i].main;
            currentParticleMain.startColor = tairaData.deathLoopBloomColor[(int)AbsorbedKami];
        }
        for (int i = 0; i < deathLoopSmokeTrail.Length; i++)
        {
            var currentParticleTrail = deathLoopSmokeTrail[i].trails;
            currentParticleTrail.colorOverLifetime = tairaData.deathLoopSmokeTrailGradient[(int)AbsorbedKami];
        }
    }
    /// <summary>
    /// Delays the arena change by brownFirstSweepDelayToChangeArena. ActuallyChangeArenaToBrown
    /// then shows the brown arena, hides its listed objects and sets the surface modifier to 0.
    /// </summary>
    public void ChangeArenaToBrown()
    {
        Invoke(nameof(ActuallyChangeArenaToBrown), tairaData.brownFirstSweepDelayToChangeArena);
    }
    private void ActuallyChangeArenaToBrown()
    {
        brownArenaObj.gameObject.SetActive(true);

        for (int i = 0; i < brownArenaDeactivatedObjArray.Length; i++)
        {
            brownArenaDeactivatedObjArray[i].SetActive(false);
        }
        FindObjectOfType<SurfaceModifierManagerScript>().SetSurfaceModifierTo(0);
    }
    public void SetRedProjectileCooldown()
    {
        redScytheCooldownStartTime = Time.time;
    }
    public void SetKnivesCooldown()
    {
        knivesCooldownStartTime = Time.time;
        // The cooldown shrinks by knivesReducedCooldownForEachMissingKnife of itself for each
        // knife below knivesMinAndMaxCount.y - 1. For example, with a cooldown of 10, y = 6, 3
        // current knives and 0.1: 10 - (6 - 1 - 3) * 1 = 8.
        currentKnivesCooldown = tairaData.knivesCooldown - (tairaData.knivesMinAndMaxCount.y - 1 - TairaKnivesParent.currentMaxKnives) * (tairaData.knivesCooldown * tairaData.knivesReducedCooldownForEachMissingKnife);
    }
    private void ActivateHead()
    {
        faceAnimator.gameObject.SetActive(true);
        zoomedOutCamera.SetActive(true);
        startCamera.SetActive(false);
    }
    private void ActivateHands()
    {
        handArray[0].gameObject.SetActive(true);
        handArray[1].gameObject.SetActive(true);
        Invoke(nameof(StartFight), tairaData.delayForFirstAttack);
    }
    private void StartShake()
    {
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_introShakeSound, faceSpriteRenderer.transform.position);
        // The shake is queued with a duration of 99 during the intro.
        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaData.startShakeIntensity, 99, 3);
    }
    private void StartFight()
    {
        // The first hand and the first knife sprite are random. Setting lastAttackTime to now
        // makes the first attack wait a full cooldown.
        attackingHandIndex = Random.Range(0, 2);
        TairaKnife.lastKnifeSpriteWasFirst = (Random.Range(0, 2) == 1);
        alternatingHandsCounter = 0;
        knivesCooldownStartTime = Time.time;
        TairaKnivesParent.currentMaxKnives = (int)tairaData.knivesMinAndMaxCount.x;
        SetKnivesCooldown();
        TairaHandScript.lastAttackTime = Time.time;
        GameMaster.playerStaticRef.ResumeClockAndInputs();
        // These two flags let Update start picking attacks. The eye blink countdown starts from
        // its curve's last key time.
        GameMaster.BossCanDie = true;
        bossCanAttack = true;
        eyeBlinkCurveTime = tairaData.eyesBlinkCurve.keys[tairaData.eyesBlinkCurve.keys.Length - 1].time;

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_introEyeGlowSound, faceSpriteRenderer.transform.position);
        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaData.endStartShakeIntensityAndDuration.x, tairaData.endStartShakeIntensityAndDuration.y, 3);
        GameMaster.gameMasterStaticRef.SlowGameTimeScaleForDuration(tairaData.endStartFreezeIntensityAndDuration.x, tairaData.endStartFreezeIntensityAndDuration.y);
    }
    public void StartSecondPhase()
    {
        bossCanAttack = true;
        // Orange multiplies second-phase health by orangeHealthMultiplier. The face material is
        // copied before its hurt colour is set so the asset is not changed.
        if (AbsorbedKami == DataSingleton.Kami.ORANGE)
        {
            BossCurrentMaxHealth = tairaData.bossHealthSecondPhase * tairaData.orangeHealthMultiplier;
        }
        else
        {
            BossCurrentMaxHealth = tairaData.bossHealthSecondPhase;
        }
        BossCurrentHealth = BossCurrentMaxHealth;
        faceMaterial = Instantiate(faceSpriteRenderer.material);
        faceSpriteRenderer.material = faceMaterial;
        faceMaterial.SetColor("_AddedColor", tairaData.kamiHurtColorArray[(int)AbsorbedKami]);
        eyesMaterial.SetColor("_AddedColor", tairaData.kamiHurtColorArray[(int)AbsorbedKami]);
        handArray[0].material.SetColor("_AddedColor", tairaData.kamiHurtColorArray[(int)AbsorbedKami]);
        handArray[1].material.SetColor("_AddedColor", tairaData.kamiHurtColorArray[(int)AbsorbedKami]);
        // Eye tracking resumes for the second phase.
        SetEyesShouldFollowTrue();
    }
    /// <summary>
    /// Returns the hand that would sweep the player toward the first trap within
    /// cyanTrapDistanceCheckForPush: 1 if the player is right of that trap, 0 if left or level, and
    /// -1 when no trap is that close.
    /// </summary>
    public int CheckIfCanPushToCyanTrap()
    {
        int returnValue = -1;
        for (int i = 0; i < tairaCyanTraps.Count; i++)
        {
            if (Mathf.Abs(GameMaster.CurrentTargetForEnemiesList[0].position.x - tairaCyanTraps[i].transform.position.x) <= tairaData.cyanTrapDistanceCheckForPush)
            {
                if (GameMaster.CurrentTargetForEnemiesList[0].position.x > tairaCyanTraps[i].transform.position.x)
                {
                    returnValue = 1;
                }
                else
                {
                    returnValue = 0;
                }
                break;
            }
        }
        return returnValue;
    }
    public void CheckAndPlaceCyanTrap(float position)
    {
        // No trap is placed at the cap.
        if (tairaCyanTraps.Count >= tairaData.cyanTrapMax)
        {
            return;
        }
        // Traps closer than cyanTrapMinDistanceBetween to the new spot are returned to the pool.
        // Stepping i and trapsAmount back keeps the loop on the next trap as each returned trap
        // leaves tairaCyanTraps.
        int trapsAmount = tairaCyanTraps.Count;
        for (int i = 0; i < trapsAmount; i++)
        {
            if (Mathf.Abs(tairaCyanTraps[i].transform.position.x - position) < tairaData.cyanTrapMinDistanceBetween)
            {
                tairaCyanTraps[i].ReturnToPool();
                i--;
                trapsAmount--;
            }
        }
        Vector2 spawnPosition = new Vector2(position, tairaData.cyanTrapHeight);
        ActivateObjFromPool(tairaData.cyanTrapObj, spawnPosition, Quaternion.Euler(Vector3.zero));
    }
    public void SpawnCollapseRock()
    {
        if (!bossCanAttack || !OrangeRocksFalling || Time.time < orangeRockLastTime + tairaData.orangeRocksDelayBetween)
        {
            return;
        }

        bool isClose = false;
        // Picks a random x more than orangeRocksMinDistanceFromLast from the previous rock.
        // Landing farther than orangeRocksMaxNearDistance from the player counts as a miss.
        if (CollapseProjectilesDistantCounter < tairaData.orangeRocksMaxMisses)
        {
            while (!isClose)
            {
                CurrentXpos = Random.Range(tairaData.orangeRocksLimitsX.x, tairaData.orangeRocksLimitsX.y);
                if (Mathf.Abs(LastXpos - CurrentXpos) > tairaData.orangeRocksMinDistanceFromLast)
                {
                    isClose = true;
                }
            }
            if (Mathf.Abs(CurrentXpos - GameMaster.playerStaticRef.transform.position.x) > tairaData.orangeRocksMaxNearDistance)
            {
                CollapseProjectilesDistantCounter++;
            }
            SpawnCollapseProjectile();
            // After the miss limit, the next position is the player's x clamped to the limits as
            // it is now. The following call takes the else branch and drops a rock there, so one
            // aimed rock follows every orangeRocksMaxMisses far rocks.
            if (CollapseProjectilesDistantCounter >= tairaData.orangeRocksMaxMisses)
            {
                CurrentXpos = Mathf.Clamp(GameMaster.playerStaticRef.transform.position.x, tairaData.orangeRocksLimitsX.x, tairaData.orangeRocksLimitsX.y);

            }
        }
        else
        {
            // The aimed drop resets the miss counter.
            CollapseProjectilesDistantCounter = 0;
            SpawnCollapseProjectile();
        }
    }
    private void SpawnCollapseProjectile()
    {
        // Rocks spawn at orangeRocksSpawnHeight with a random whole-degree spin. Spawning stamps
        // the timer and remembers the x for the next distance check.
        Vector3 center = new Vector3(CurrentXpos, tairaData.orangeRocksSpawnHeight, 0);
        ActivateObjFromPool(tairaData.orangeRockObj, center, Quaternion.Euler(0, 0, Random.Range(0, 360)));
        LastXpos = CurrentXpos;
        orangeRockLastTime = Time.time;
    }
    private void SpawnPurpleBarrel()
    {
        if (!bossCanAttack || AbsorbedKami != DataSingleton.Kami.PURPLE || PurpleBarrelsSpawning == false)
        {
            return;
        }

        if (Time.time >= lastPurpleBarrelTime + tairaData.purpleBarrelCooldown)
        {
            // The first barrel side is random; every later barrel flips to the other side. Y
            // rotation 90 + 90 * direction gives 180 for 1 and 0 for -1.
            if (lastPurpleBarrelDirection != 0)
            {
                lastPurpleBarrelDirection *= -1;
            }
            else if (Random.Range(0, 2) == 1)
            {
                lastPurpleBarrelDirection = 1;
            }
            else
            {
                lastPurpleBarrelDirection = -1;
            }
            Vector3 center = new Vector3((tairaData.purpleBarrelPosition.x * lastPurpleBarrelDirection), tairaData.purpleBarrelPosition.y, 0);
            ActivateObjFromPool(tairaData.purpleBarrelObj, center, Quaternion.Euler(0, 90 + 90 * lastPurpleBarrelDirection, 0));
            lastPurpleBarrelTime = Time.time;
        }

        // Charges refill only while active summons plus stored charges stay below
        // purpleSummonMaxNumber, adding one charge each purpleSummonCooldown seconds.
        if (PurpleActiveSummons >= tairaData.purpleSummonMaxNumber || purpleSummonCharges + PurpleActiveSummons >= tairaData.purpleSummonMaxNumber)
        {
            return;
        }
        PurpleSummonCooldownCounter -= Time.deltaTime;
        if (PurpleSummonCooldownCounter <= 0)
        {
            PurpleSummonCooldownCounter = tairaData.purpleSummonCooldown;
            purpleSummonCharges++;
        }
    }
    public GameObject ActivateObjFromPool(GameObject reference, Vector2 position, Quaternion rotation)
    {
        // GameObject.ToString returns the name followed by " (UnityEngine.GameObject)". Stripping
        // that suffix gives the prefab name, which pooled clones contain.
        GameObject temp = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));
        if (temp != null)
        {
            // A reused object leaves the pool and is moved into place. A new one is instantiated
            // only when no pooled object matches.
            objectPool.Remove(temp);
            temp.transform.SetPositionAndRotation(position, rotation);
        }
        else
        {
            temp = Instantiate(reference, position, rotation);
        }
        // Each handed-out object is recorded once so death can deactivate it with the rest.
        if (!genericRefsToDeactivateLater.Contains(temp))
        {
            genericRefsToDeactivateLater.Add(temp);
        }
        temp.SetActive(true);
        return temp;
    }
    public GameObject ActivateObjFromPool(GameObject reference, Vector2 position, Quaternion rotation, Transform parent)
    {
        // Same as the overload above, but also parents the object to parent whether it is reused
        // or newly made.
        GameObject temp = SearchPool(reference.ToString().Replace(" (UnityEngine.GameObject)", ""));
        if (temp != null)
        {
            objectPool.Remove(temp);
            temp.transform.SetPositionAndRotation(position, rotation);
            temp.transform.parent = parent;
        }
        else
        {
            temp = Instantiate(reference, position, rotation, parent);
        }
        if (!genericRefsToDeactivateLater.Contains(temp))
        {
            genericRefsToDeactivateLater.Add(temp);
        }
        temp.SetActive(true);
        return temp;
    }
    /// <summary>
    /// Search for an object on the pool by their name. If there's a match, returns it; else, returns null.
    /// </summary>
    public GameObject SearchPool(string name)
    {
        // Matches with Contains, so any pooled object whose name includes the given text
        // qualifies, and the first match in list order wins.
        GameObject validObj = objectPool.Find(x => x.name.Contains(name));
        if (validObj != null)
        {
            return validObj;
        }
        return null;
    }
    public void ReturnToPool(GameObject obj)
    {
        // Only active objects are pooled, so pooling the same object twice in a row adds it once.
        // It is deactivated, unparented, moved to the origin and dropped from the deactivate-later
        // list.
        if (obj != null && obj.activeInHierarchy)
        {
            objectPool.Add(obj);
            obj.SetActive(false);
            obj.transform.parent = null;
            obj.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
            if (genericRefsToDeactivateLater.Contains(obj))
            {
                genericRefsToDeactivateLater.Remove(obj);
            }
        }
    }
}
