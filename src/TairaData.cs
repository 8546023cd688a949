/*
 * Holds the tuning values for the Taira boss fight as one asset that can be created and edited in
 * the Unity Inspector, and it contains fields only, with no behaviour of its own. Code that holds
 * a reference to the asset reads these fields; for example, TairaGreenProjectile reads it through
 * tairaBoss.tairaData. The values are grouped per attack colour, although the Header attributes do
 * not always sit on the first field of each group. Many Vector2 fields pack two related numbers
 * into x and y, and the field name says which is which. Field initializers are only the starting
 * values for a new asset.
 */
using UnityEngine;

/// <summary>
/// Adds a Create menu entry at Data/BossTaira Data/Base Data, and new assets get the default file
/// name newBossTairaData. After an asset is saved, its serialized values override the initializers
/// below, so changing a default here does not change assets that already exist.
/// </summary>
[CreateAssetMenu(fileName = "newBossTairaData", menuName = "Data/BossTaira Data/Base Data")]
public class TairaData : ScriptableObject
{
    /// <summary>
    /// DataSingleton.Kami is a nested type of DataSingleton, and its values are chosen from the
    /// Inspector like any other serialized field.
    /// </summary>
    public DataSingleton.Kami debugAbsorbedKami;

    /// <summary>
    /// Header only labels the field right after it in the Inspector. Every field below is grouped
    /// visually under this label until the next Header appears.
    /// </summary>
    [Header("General Stats")]
    public LayerMask whatIsGround;
    public LayerMask whatIsPlayer;

    /// <summary>
    /// The two phase health values are separate fields with equal defaults, so each phase can be
    /// tuned on its own.
    /// </summary>
    public float bossHealthFirstPhase = 1600;
    public float bossHealthSecondPhase = 1600;
    public AnimationCurve delayBetweenAttacksCurve;

    /// <summary>
    /// The default of Vector2.zero gives no offset range until the asset sets one.
    /// </summary>
    public Vector2 maxEyesOffsets = Vector2.zero;
    public float eyesMinOffsetToMove = 0.1f;
    public float eyesMoveDuration = 0.5f;
    public AnimationCurve eyesBlinkCurve;
    public AnimationCurve hurtFlashCurve;

    public float handMoveBaseDuration = 0.5f;
    public float handMoveDurationMultiplier = 0.1f;
    public float handTargetMinTargetDistanceToAdjust = 0.1f;
    /// <summary>
    /// The default left and right hand rest positions mirror each other across x = 0: (-3.5, 3) and
    /// (3.5, 3).
    /// </summary>
    public Vector2 leftHandRestPosition = new Vector2(-3.5f, 3);
    public Vector2 rightHandRestPosition = new Vector2(3.5f, 3);
    /// <summary>
    /// These counters are ints, unlike most tuning values here, so the Inspector only accepts whole
    /// numbers for them.
    /// </summary>
    public int sameBasicAttackMaxCounter = 3;
    public int swappingHandsMaxCounter = 5;

    public float startShakeIntensity = 0.1f;
    /// <summary>
    /// In the IntensityAndDuration pairs, x holds the intensity and y holds the duration, as the
    /// names say. One Vector2 keeps the pair together in the Inspector.
    /// </summary>
    public Vector2 endStartShakeIntensityAndDuration = new Vector2(0.1f, 1);
    public Vector2 endStartFreezeIntensityAndDuration = new Vector2(0.5f, 1);
    /// <summary>
    /// The start-sequence delays are independent floats. The field values alone do not show whether
    /// they are measured from one shared start point or one after another.
    /// </summary>
    public float delayForStartMusic = 2;
    public float delayForStartShake = 4;
    public float delayForHeadAppear = 10;
    public float delayForHandsAppear = 16;
    public float delayForFirstAttack = 2;
    public Vector2 playerStartPosition = new Vector2(0, 10);

    public Vector2 transitionShakeIntensityAndDuration = new Vector2(0.1f, 1);
    public Vector2 transitionFreezeIntensityAndDuration = new Vector2(0.5f, 1);

    /// <summary>
    /// Array fields left unset in an asset have no elements, so any lookup by index needs the asset
    /// to fill them in first.
    /// </summary>
    public Color[] kamiColorArray;
    public Color[] kamiHurtColorArray;
    public GameObject kamiEnergyBall;
    /// <summary>
    /// These death shake pairs follow the same x = intensity, y = duration layout as the other
    /// shake fields.
    /// </summary>
    public Vector2 deathFirstShakeIntensityAndDuration = new Vector2(0.05f, 99);
    public Vector2 deathSecondShakeIntensityAndDuration = new Vector2(0.05f, 99);
    public Vector2 deathFreezeIntensityAndDuration = new Vector2(0.3f, 1);
    public float deathDuration = 10;
    public float delayAfterDeathToBossVanish = 0.5f;
    public AnimationCurve deathBlinkCurve;
    public AnimationCurve deathFinishBlinkCurve;
    /// <summary>
    /// The MinAndMax pairs store the lower bound in x and the upper bound in y, here 8 and 12.
    /// </summary>
    public Vector2 energyBallCameraMinAndMaxDistances = new Vector2(8, 12);
    public Vector2 energyBallPushMinAndMaxDistances = new Vector2(1, 4);
    public Vector2 energyBallSurgeShakeIntensityAndDuration = new Vector2(2f, 1);
    public Vector2 playerFinalCutSlowIntensityAndDuration = new Vector2(0.5f, 1.5f);
    public Vector2 playerFinalCutShakeIntensityAndDuration = new Vector2(1f, 0.5f);
    public float energyBallMinTimeToApproach = 1;
    public float transitionDelayAfterFinalHit = 1.834f;
    public float endingDelayAfterFinalHit = 7;
    public Color[] deathLoopLightColor;
    public Color[] deathLoopSmokeFastColor;
    public Gradient[] deathLoopSmokeTrailGradient;
    public Color[] deathLoopSmallParticlesColor;
    public Color[] deathLoopBloomColor;
    public Color[] deathExplosionSmokeFastColor;
    public Gradient[] deathExplosionParticles1Gradient;
    public Gradient[] deathExplosionParticles2Gradient;
    public Color[] deathExplosionRingColor;
    public Gradient[] deathExplosionSmoke1Gradient;
    public Gradient[] deathExplosionSmoke2Gradient;

    /// <summary>
    /// This header labels smashParticlesObj and the other smash fields below it.
    /// </summary>
    [Header("Basic Attack - Smash")]
    public GameObject smashParticlesObj;
    /// <summary>
    /// Smash and sweep use the same default ground height of 0.66. The two fields stay separate, so
    /// they can be given different values.
    /// </summary>
    public float smashGroundHeight = 0.66f;
    public float smashTargetOffsetX = 0.5f;
    public float smashAirHeight = 5;
    public float smashTweenDuration = 0.7f;
    public float smashDamage = 1;
    public Vector2 smashScreenShakeIntensityAndDuration = new Vector2(0.15f, 0.5f);

    [Header("Basic Attack - Sweep")]
    public GameObject sweepParticlesObj;
    public LayerMask knifeCollisionLayer;
    public float sweepGroundHeight = 0.66f;
    public float sweepOffsetFromTargetX = 3;
    public float sweepTweenLength = 5;
    /// <summary>
    /// Without an initializer this field starts at 0 in a new asset. The same holds for
    /// knivesHitWaterHeight, yellowSwordAddedAngle, blueCutVerticalPositionY, greenVineSpawnHeight
    /// and greenProjectileGroundHeight.
    /// </summary>
    public float sweepLimitX;
    public float sweepTweenDuration = 0.7f;
    public float sweepDamage = 1;
    public Vector2 sweepScreenShakeIntensityAndDuration = new Vector2(0.1f, 0.5f);

    [Header("Basic Attack - Knives")]
    public GameObject castLoopParticlesObj;
    public GameObject knivesHitWaterParticlesObj;
    public float knivesHitWaterHeight;
    /// <summary>
    /// Sprites listed here are assigned per asset in the Inspector. The array is empty until that
    /// is done.
    /// </summary>
    public Sprite[] knivesPossibleSprites;
    public AnimationCurve knivesSpawnFlashCurve;
    public AnimationCurve knivesFadeCurve;
    public AnimationCurve knivesFirstAntecipationRotationCurve;
    public float knivesCooldown = 10;
    public float knivesReducedCooldownForEachMissingKnife = 1;
    public float knivesDelayBetweenSurges = 0.5f;
    public float knivesSurgeTimeToPosition = 0.3f;

    public float knivesParentStartRotation = 180f;
    public float knivesParentIdleRotationSpeed = 50f;
    public float knivesOffsetFromCenter = 1f;
    public float knivesDefaultAngle = 90;
    public float knivesFollowSpeedDuringSpawn = 1000;
    public float knivesFollowSpeed = 100;
    public float knivesFollowAddedHeight = 0.2f;
    public float knivesMaxRandomAngleToTarget = 5;

    public float knivesDelayToEndAfterLast = 1;
    public float knivesAntecipationDuration = 0.8f;

    public Vector2 knivesHandPosition = new Vector2(4, 3);
    public float knivesDamage = 1;
    public float knivesShootDurationPerDistance = 0.05f;
    /// <summary>
    /// A Vector2 stores floats, so this count range (1 to 5) is held as floats. Any rounding to a
    /// whole number of knives happens in the code that reads it.
    /// </summary>
    public Vector2 knivesMinAndMaxCount = new Vector2(1, 5);
    public Vector2 knivesScreenShakeIntensityAndDuration = new Vector2(0.1f, 0.3f);

    /// <summary>
    /// Unset in a new asset, this array has no elements.
    /// </summary>
    public float[] absorbedKamiAttackDelayModifier;

    [Header("Cyan Power")]
    public GameObject cyanTrapObj;
    public GameObject cyanSweepWindsObj;
    public GameObject cyanArrowObj;
    public GameObject cyanArrowWaterEffectsObj;
    public GameObject cyanTrailObj;

    /// <summary>
    /// This is an int cap, while the trap timings next to it are floats in seconds.
    /// </summary>
    public int cyanTrapMax = 3;
    public float cyanTrapCooldown = 10;
    public float cyanTrapHeight = -0.72f;
    public float cyanTrapMinDistanceBetween = 1;
    public float cyanTrapDuration = 14f;
    public float cyanTrapDurationMaxVariation = 0.3f;
    public float cyanTrapDistanceCheckForPush = 4;
    public Vector2 cyanTrapShakeIntensityAndDuration = new Vector2(0.15f, 0.5f);
    public Vector2 cyanPushVelocityAndDuration = new Vector2(10, 0.4f);
    public float cyanWindDelay = 0.6f;
    public float cyanActualPushDelay = 0.7f;
    public float cyanArrowsCooldown = 10;
    public Vector2 cyanArrowSpawnOffsets = Vector2.zero;
    public float cyanArrowSpawnBackDistance = 2f;
    public float cyanArrowSpeed = 10f;
    public float cyanArrowDelayAfterTrail = 0.5f;
    public float cyanTrailSpeed = 10;
    public float cyanTrailDuration = 1;
    public Vector2 cyanArrowShakeIntensityAndDuration = new Vector2(0.1f, 0.5f);

    /// <summary>
    /// These yellow prefab and curve fields come before the Yellow Power header. The Inspector
    /// therefore shows them under the Cyan Power label, because that Header decorates only
    /// yellowRelicAttackCooldown.
    /// </summary>
    public GameObject yellowJewelObj;
    public GameObject yellowMirrorObj;
    public GameObject yellowSwordObj;
    public AnimationCurve yellowSwordHurtCurve;
    public GameObject yellowMandalaObj;
    [Header("Yellow Power")]
    public float yellowRelicAttackCooldown = 5;
    public float yellowJewelSpeed = 7;
    public Vector2 yellowJewelSpawnPosition = new Vector2(9, -1);
    /// <summary>
    /// Used as a range, x = 0.4 is the shorter bound and y = 1 the longer one.
    /// </summary>
    public Vector2 yellowJewelsDelayBetweenSpawn = new Vector2(0.4f, 1);
    public float yellowMirrorFadeDuration = 0.2f;
    public float yellowMirrorTargetMinDistanceFromCenter = 1.5f;
    public Vector2 yellowMirrorStartPosition = Vector2.zero;
    public Vector2 yellowMirrorHandTweenDistanceAndDuration = new Vector2(7, 2);
    public float yellowSwordDelayToEnd = 3;
    public float yellowSwordSecondStartHeight = -3;
    public float yellowSwordAddedAngle;
    public float yellowSwordAddedGroundDistance = 10;
    public float yellowSwordDelayForSecond = 3;
    public float yellowSwordSecondAntecipationDuration = 0.5f;
    public float yellowSwordAimSpeed = 50;
    public float yellowSwordTweenDurationMultiplier = 0.015f;
    public float swordHurtMoveDistance = 4;
    public float swordHurtMoveDuration = 0.3f;
    public float yellowMandalasCooldown = 10;
    public int yellowMandalasAmount = 20;
    public float yellowMandalasCastDuration = 5;
    public Vector2 yellowMandalaShakeIntensityAndDuration = new Vector2(0.11f, 0.2f);
    public float yellowMandalaDelayBetween = 0.1f;
    /// <summary>
    /// The mandala X and Y limits are separate min/max pairs. By default they span x from -5 to 5
    /// and y from 0 to 3.
    /// </summary>
    public Vector2 yellowMandalaLimitsX = new Vector2(-5, 5);
    public Vector2 yellowMandalaLimitsY = new Vector2(0, 3);
    public float yellowMandalaMinDistanceFromEachother = 2;

    [Header("Jade Power")]
    public GameObject jadePillarObj;
    public GameObject jadeOrbObj;
    public GameObject jadeRotatingObj;
    public GameObject jadeProjectileObj;
    public GameObject jadeProjectileWaterEffectsObj;
    public AnimationCurve jadeProjectileSpeedCurve;
    public GameObject jadeCometObj;
    public AnimationCurve jadeCometSpeedCurve;
    public float jadePillarSpawnHeight = 2.87f;
    public float jadePillarPredictDistance = 1f;
    /// <summary>
    /// Cooldowns are stored as a minimum of 3 and a maximum of 6, which allows a varying wait
    /// between pillars.
    /// </summary>
    public Vector2 jadePillarMinAndMaxCooldowns = new Vector2(3, 6);
    public Vector2 jadePillarLimitsX = new Vector2(-7, 7);
    public float jadeOrbBaseAngle = -90f;
    public float jadeOrbDistanceFromParent = 0.6f;
    public float jadeOrbOutOfScreenHeight = 10;
    public float jadeOrbSpawnTweenDuration = 1;
    public Vector2 jadeRotatingObjPosition = new Vector2(0, 5.7f);
    public float jadeProjectileCooldown = 5;
    public float jadeProjectileDelayBetween = 0.5f;
    public float jadeProjectileAfterAntecipation = 1f; // Time after the full ring antecipation that shoots
    public float jadeCometMaxRandomDistanceX = 2;
    public float jadeCometGroundHeight = -1;
    public float jadeCometOrbParentTweenDuration = 1;
    public float jadeCometDelayToOrbsUp = 1;
    public float jadeCometOrbGoUpTime = 1; // Time it takes for the orbs to come back up
    public float jadeCometCooldown = 10;
    public float jadeCometsDelayBetween = 0.7f;
    public float jadeCometsDelayToEnd = 2;
    public Vector2 jadeCometScreenShakeValues = new Vector2(0.2f, 0.4f);

    /// <summary>
    /// The pink prefabs and speed curve come before the Pink Power header, so the Inspector lists
    /// them under the Jade Power label.
    /// </summary>
    public GameObject pinkCastObj;
    public GameObject pinkBulletObj;
    public AnimationCurve pinkBulletSpeedCurve;
    [Header("Pink Power")]
    public float pinkDeathWaveDelayBetween = 0.8f;
    public Vector2 pinkDeathBulletsSpawnPoint = Vector2.zero;
    public int pinkDeathNumberOfWaves = 30;
    /// <summary>
    /// This is an int array of wave entries. Its contents are set per asset, and it is empty when
    /// first created.
    /// </summary>
    public int[] pinkDeathSpeedBurstWaveArray;
    public float pinkDeathFirstWaveDelay = 2;
    public float pinkDeathDelayAfterWaves = 1;
    public float pinkDeathSpeedBurstDelay = 0.3f;
    public float pinkBulletSpeedBurstSpeed = 20f;
    public float pinkBulletDistanceFromCenter = 0.5f;
    public float pinkBulletDelayBetweenWaves = 1f;
    /// <summary>
    /// The wave count range (4 to 7) is stored as floats, like the other Vector2 counts.
    /// </summary>
    public Vector2 pinkBulletNumberOfWaves = new Vector2(4, 7);
    public float pinkBulletsAttackCooldown = 10;
    public Vector2 pinkBulletsHandPosition = new Vector2(1.1f, 1.4f);
    public float pinkBulletsDelayToAllowDoubleAttacks = 1;
    public float pinkShurikenAttackCooldown = 10;
    public float pinkShurikenRotationSpeed = 200f;
    public float pinkShurikenTweenDurationByDistance = 0.05f;
    public float pinkShurikenRandomThrowAngle = 10f;
    public float pinkShurikenAddedDistanceFromTarget = 1f;
    public float pinkShurikenDelayBetween = 3f;
    public float pinkShurikenHandRepositionDurationMultiplier = 0.5f;
    public float pinkShurikenDelayToReposition = 1.5f;
    public float pinkShurikenRetrievalTweenDuration = 0.6f;
    public float pinkShurikenDelayToEnd = 1f;
    public Vector2 pinkShurikenRepositionMaxDistanceX = new Vector2(2, 4);
    public Vector2 pinkShurikenRepositionMaxDistanceY = new Vector2(3.5f, 1);
    public float pinkShurikenMaxThrowAngle = 70;
    public float pinkShurikenUnderwaterHeight = -1.65f;

    /// <summary>
    /// These red prefabs come before the Red Power header, so the Inspector shows them under Pink
    /// Power.
    /// </summary>
    public GameObject redExecutionRainObj;
    public GameObject redProjectileObj;
    public GameObject handAfterimageObj;
    [Header("Red Power")]
    public float redExecutionChargeTime = 3;
    public int redExecutionPlayerMinHealth = 2;
    public float redScytheCooldown = 10;
    public int redFaintMaxNoFaints = 3;
    /// <summary>
    /// This field is a Vector3, unlike the Vector2 positions used elsewhere. Its default is the
    /// origin.
    /// </summary>
    public Vector3 redProjectileHandPosition = new Vector3(0, 0, 0); // Default position
    public float redProjectileHandRotationDuration = 0.6f;
    public float redProjectileHandGoBackDistance = 1;
    public float redProjectileHandGoBackDuration = 0.5f;
    public float redProjectileHandGoForthDistance = 1;
    public float redProjectileHandGoForthDuration = 0.5f;
    public float redProjectileSpeed = 10;
    public int redProjectileMaxCount = 5;
    public float redProjectileMinHealthMultiplierToAddReturns = 0.25f; // Between 0 and 1
    public float redProjectileBaseAntecipation = 0.3f;
    public float redProjectileAntecipationStep = 0.1f;
    public Vector2 redProjectileShakeIntensityAndDuration = new Vector2(0.15f, 0.5f);
    public Vector2 redProjectileSpawnOffsets = Vector2.zero;

    /// <summary>
    /// The blue cut height and the blue prefabs come before the Blue Power header, so the Inspector
    /// shows them under Red Power.
    /// </summary>
    public float blueCutVerticalPositionY;
    public GameObject blueCutObj;
    public GameObject blueSpearObj;
    public AnimationCurve blueSpearSuccStartCurve;
    [Header("Blue Power")]
    public float blueCutCooldown = 4;
    public int blueCutMaxNotUses = 4;
    public Vector2 blueCutHorizontalPosition = new Vector2(0, -1);
    public Vector2 blueCutGestureFirstLengthAndDuration = new Vector2(2, 2);
    public Vector2 blueCutGestureSecondLengthAndDuration = new Vector2(2, 0.5f);
    public Vector2 blueCutScreenShakeValues = new Vector2(0.1f, 0.4f);
    public float blueCutDelayAfterGesture = 0.2f;
    public float blueCutReducedIdleMultiplier = 0.5f;
    public float blueSpearCooldown = 17;
    public float blueSpearStartHeight = -3.5f;
    public float blueSpearDelayForAttack = 1.5f;
    public Vector2 blueSpearSecondRiseHeightAndDuration = new Vector2(3, 0.7f);
    public float blueSpearDelayToLower = 1;
    public float blueSpearMaxTargetOffsetX = 1.5f;
    public float blueSpearSuccPlayerNotGroundedModifier = 1.5f;
    public Vector2 blueSpearScreenShakeValues = new Vector2(0.15f, 0.8f);
    /// <summary>
    /// In the succ distance and speed ranges, x is the minimum and y the maximum.
    /// </summary>
    public Vector2 blueSpearMinAndMaxSuccDistance = new Vector2(0.5f, 5);
    public Vector2 blueSpearMinAndMaxSuccSpeed = new Vector2(1f, 5);


    /// <summary>
    /// Here the header sits on the first purple field, so every purple value appears under its own
    /// label.
    /// </summary>
    [Header("Purple Power")]
    public GameObject purpleBombObj;
    public GameObject purpleBarrelObj;
    public GameObject purpleSummonObj;
    public float purpleBombsCooldown = 15;
    public float purpleBombsRotationSpeedDuringAir = 10;
    public float purpleBombsRotationSpeedBeforeExploding = 20;
    /// <summary>
    /// This is an int count of bombs. Default spacing and timing for them come from the fields that
    /// follow.
    /// </summary>
    public int purpleBombsCount = 20;
    public float purpleBombGroundHeight = -1f;
    public float purpleBombsMinDistanceFromPrevious = 3f;
    public float purpleBombsDelayBetween = 0.5f;
    public float purpleBombsBaseAirTimeDuration = 1;
    public float purpleBombsBaseAirTweenPower = 1;
    public float purpleBombsAirTimeDistanceAddedTimeMultiplier = 0.1f;
    public float purpleBombsAntecipationMovementAddedHeight = 1;
    public float purpleBombsAntecipationMovementTweenPower = 1;
    public float purpleBombsAntecipationMovementDuration = 0.5f;
    public Vector2 purpleBombsShakeIntensityAndDuration = new Vector2(0.1f, 0.3f);
    public float purpleBarrelCooldown = 10;
    public float purpleBarrelSpeed = 3.5f;
    /// <summary>
    /// The default x of 12 places the barrel at x = 12 in whatever space the reading code uses.
    /// </summary>
    public Vector2 purpleBarrelPosition = new Vector2(12, -0.16f);
    public float purpleSummonHandHoverDuration = 2;
    public float purpleSummonHandHoverHeight = 3;
    public float purpleSummonHealth = 36;
    /// <summary>
    /// This int caps the number of summons. The summon health of 36 sits just above it as a float.
    /// </summary>
    public int purpleSummonMaxNumber = 2;
    public float purpleSummonCooldown = 10;
    public float purpleSummonDelayBetweenAttacks = 5;
    public float purpleSummonGlobalAttackDelay = 1.5f;
    public float purpleSummonFallDurationMultiplier = 0.1f;
    public float purpleSummonRiseDurationMultiplier = 0.1f;
    public float purpleSummonHoldDuration = 1;
    public float purpleSummonUnderwaterHeight = -2;
    public float purpleSummonRiseHeight = 4;
    public float purpleSummonTargetMaxVariationX = 1;
    public float purpleSummonAntecipationDuration = 1.5f;
    public float purpleSummonLightFadeDuration = 1;

    /// <summary>
    /// The green fields below are read by TairaGreenProjectile together with orangeRocksLimitsX
    /// from the Orange group.
    /// </summary>
    [Header("Green Power")]
    public GameObject greenWarriorObj;
    public GameObject greenProjectileObj;
    public GameObject greenVineObj;
    public float greenVineSpawnHeight;
    public float greenWarriorHurtFlashDuration = 0.5f;
    public float greenWarriorSpawnHeight = 0.1f;
    public float greenWarriorCooldown = 10;
    public float greenWarriorMaxHealth = 100;
    public float greenWarriorDelayBetweenAttacks = 4;
    public float greenWarriorExplosionPulseSpeed = 1;
    public Vector2 greenWarriorAttackDistanceAndDuration = new Vector2(3, 1);
    public float greenWarriorCastDelayToEnd = 3;
    public float greenWarriorExplosionAntecipationDuration = 1;
    /// <summary>
    /// TairaGreenProjectile passes this to DOJump as the jump power, which sets the arc height
    /// above the straight path.
    /// </summary>
    public float greenProjectileJumpPower = 2;
    /// <summary>
    /// TairaGreenProjectile treats this as a Random.Range(x, y) duration. With the defaults, each
    /// flight lasts between 1.1 and 1.4 seconds and runs at a linear ease.
    /// </summary>
    public Vector2 greenProjectileTweenDuration = new Vector2(1.1f, 1.4f);
    /// <summary>
    /// TairaGreenProjectile adds this gap to the previous target x to raise the lower bound for the
    /// next target. A sector too narrow to respect the gap pins the target to the sector's right
    /// edge.
    /// </summary>
    public float greenProjectileMinDistanceBetween = 2;
    /// <summary>
    /// This is the y coordinate where TairaGreenProjectile lands. It is 0 unless the asset sets it.
    /// </summary>
    public float greenProjectileGroundHeight;
    public float greenVinesCooldown = 5;
    public float greenVineDistanceBetween = 1.5f;
    public float greenVineMaxRandomDistanceFromTarget = 1;
    public int greenVineAddedWaves = 4;
    public float greenVineDelayBetweenWaves = 0.7f;

    /// <summary>
    /// The orange prefabs come before the Orange Power header, so the Inspector shows them under
    /// Green Power.
    /// </summary>
    public GameObject orangeRockObj;
    public GameObject orangeRockHitWaterObj;
    public GameObject orangeMeteorObj;
    [Header("Orange Power")]
    public float orangeHealthMultiplier = 0.7f;
    public float orangeRockRotationSpeed = 10;
    public float orangeRockFallSpeed = 5;
    public Vector2 orangeRockShakeIntensityAndDuration = new Vector2(0.05f, 0.3f);
    public float orangeRocksDelayBetween = 2;
    public float orangeRocksStartDelay = 3;
    public int orangeRocksMaxMisses = 3;
    public float orangeRocksMaxNearDistance = 2;
    public float orangeRocksMinDistanceFromLast = 4;
    /// <summary>
    /// Besides the rocks, TairaGreenProjectile splits this span into three equal sectors for its
    /// landing spots. With the defaults (-7, 7), the span is 14, so each sector is about 4.667
    /// wide: -7 to -2.333, then to 2.333, then to 7.
    /// </summary>
    public Vector2 orangeRocksLimitsX = new Vector2(-7f, 7f);
    public float orangeRocksSpawnHeight = 7;
    public float orangeMeteorsCooldown = 10;
    public float orangeMeteorFallSpeed = 10;
    public Vector2 orangeMeteorShakeIntensityAndDuration = new Vector2(0.05f, 0.3f);
    public Vector2 orangeMeteorMinAndMaxCount = new Vector2(3, 4);
    public float orangeMeteorSpawnHeight = 8;
    public float orangeMeteorAngle = -30; // Angle the meteors come from, 0 is straight down
    public float orangeMeteorSpawnMaxVariation = 2; // Max random distance from a predetermined width position
    public float orangeMeteorDelayBetween = 1;
    public float orangeMeteorDistanceToHitGround = 4.75f;

    /// <summary>
    /// orangeBucklerObj and brownRageBlastHeight come before the Brown Power header, so the
    /// Inspector lists them under Orange Power. orangeBucklerHit and orangeBucklerRotationCurve are
    /// listed under Brown Power.
    /// </summary>
    public GameObject orangeBucklerObj;
    public float brownRageBlastHeight = -1;
    [Header("Brown Power")]
    public GameObject brownRageBlastObj;
    public GameObject orangeBucklerHit;

    public float brownSuperSmashAddedHeight = 3;
    public float brownSuperSmashUpDuration = 0.5f;
    public float brownSuperSmashCooldown = 10;
    public Vector2 brownSuperSmashAntecipationShakeValues = new Vector2(0.1f, 1);
    public Vector2 brownSuperSmashImpactShakeValues = new Vector2(0.1f, 1);
    /// <summary>
    /// The push pair holds a speed of 12 in x and a duration of 0.25 in y, matching the layout of
    /// brownMonolithSurgePushSpeedAndDuration.
    /// </summary>
    public Vector2 brownSuperSmashBlastPushValues = new Vector2(12, 0.25f);
    public AnimationCurve brownSuperSmashHandFlashCurve;
    public Color brownSuperSmashHandFlashColor;

    public AnimationCurve orangeBucklerRotationCurve;

    public GameObject brownMonolithObj;
    /// <summary>
    /// The monolith limits pair holds the left and right x bounds, -5 and 5.
    /// </summary>
    public Vector2 brownMonolithLimits = new Vector2(-5, 5);
    public float brownMonolithHeight = 1.2f;
    public float brownMonolithSmashOffsetFromRock = 1;
    public float brownMonolithSmashMinDistanceToAdjust = 3;
    public float brownMonolithSmashAdjustMaxTime = 0.5f;
    public float brownMonolithCooldown = 1;
    public float brownMonolithMaxRandomDistanceTarget = 1.5f;
    public float brownMonolithDelayToSurge = 1;
    public Vector2 brownMonolithSurgePushSpeedAndDuration = new Vector2(15, 0.13f);
    public Vector2 brownMonolithHandTweenDistanceAndDuration = new Vector2(2f, 0.7f);

    /// <summary>
    /// The first brown sweep fields are grouped apart from the monolith fields, though the
    /// Inspector shows both under the same Brown Power label.
    /// </summary>
    public Vector2 brownFirstSweepPosition = new Vector2(5, -2);
    public float brownFirstSweepDelayToChangeArena = 0.5f;
    public float brownFirstSweepDuration = 1;
    public Vector2 brownStartTweenDistanceAndDuration = new Vector2(3f, 0.7f);
    public float brownFirstSweepAfterDelayToAttacks = 3f;

    public GameObject brownFirstSweepParticlesObj;
    public GameObject brownSweepParticlesObj;
    public GameObject brownSmashParticlesObj;
}
