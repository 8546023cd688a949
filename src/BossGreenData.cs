/*
 * Stores the boss's and its summoned minions' tuning values as one Unity asset, whose public
 * fields Unity serializes and shows in the inspector. The class runs no logic and checks no
 * ranges, so any bounds or consistency between fields must be kept by whatever reads them. Fields
 * are grouped under inspector labels by attack or minion kind, and several groups repeat a pattern
 * of prefab, health, damage, per-level limits, cooldowns and animation curves. Initializer values
 * are only defaults for a newly created asset; an existing asset keeps the values saved in it, so
 * editing a default here does not change assets already made.
 */
using UnityEngine;

/// <summary>
/// CreateAssetMenu adds an entry under the editor's Assets &gt; Create menu at the given menu path,
/// and fileName is the name a newly created asset starts with.
/// </summary>
[CreateAssetMenu(fileName = "newBossGreenData", menuName = "Data/BossGreen Data/Base Data")]
public class BossGreenData : ScriptableObject
{
    /// <summary>
    /// Color components run from 0 to 1, so (1, 1, 1, 1) is fully opaque white.
    /// </summary>
    public Color energyBallColor = new Color(1, 1, 1, 1);
    /// <summary>
    /// Holds x = -1 and y = 2; nothing here forces x to be below y, so a reader that treats them as
    /// a lower and upper bound relies on the asset keeping that order.
    /// </summary>
    public Vector2 targetPositionXClampValues = new Vector2(-1, 2);
    public float targetPositionMinYToClamp = 4.5f;
    /// <summary>
    /// A LayerMask is a bit mask picked in the inspector, so one field can select several layers at
    /// once.
    /// </summary>
    public LayerMask whatIsGround;
    public LayerMask whatIsOnlyBlocksBoss;
    public LayerMask whatIsBoss;
    /// <summary>
    /// Because this lives on a shared asset, a value assigned at runtime is seen by every object
    /// that references the same asset, and in the editor such a change stays in the asset after
    /// play mode ends.
    /// </summary>
    public int bossGreenCurrentLevel;
    /// <summary>
    /// No length is enforced on this or the other per-level arrays, so any index taken from a level
    /// value must stay below the array's Length or the read throws IndexOutOfRangeException.
    /// </summary>
    public int[] greenHealthPerLv;
    public float delayForBossDeathAfterLastMinion = 1;
    public float lastMinionFreezeIntensity = 0.5f;
    public float lastMinionFreezeDuration = 1f;
    public float lastMinionShakeIntensity = 0.1f;
    public float lastMinionShakeDuration = 1f;
    public Vector3[] spawnZones;
    public GameObject energyBallPrefab;
    /// <summary>
    /// A Gradient holds color and alpha keys sampled at positions from 0 to 1.
    /// </summary>
    public Gradient energyBallFlamesGradient;
    public Color energyBallOutGlareColor;
    public Color energyBallPulseColor;
    public GameObject deathChargingParticles;
    public GameObject deathExplosionPrefab;
    public Gradient deathExplosionColoredParticlesGradient;
    public Gradient deathExplosionFlamesGradient;
    public Color deathExplosionActionLinesColor;
    public Color deathExplosionRetractingBallColor;
    public Color deathExplosionBallColoredColor;
    public Color deathExplosionRingColoredColor;
    public GameObject bossDeathAfterImage;

    /// <summary>
    /// Header only draws a label above this field in the inspector; it changes neither
    /// serialization nor field names, so renaming a label is harmless to saved assets.
    /// </summary>
    [Header("Generic Minion Variables")]
    public GameObject destroyedPartsObj;
    public int[] maxNumberOfActiveMinionsPerLv;
    public float minionSummonCooldown = 2.3f;
    public int minionsFirstSummonMaxCount = 5;
    public int minionsMaxNotSummonedCount = 4;
    public float minionsSharedGlobalAttackCooldown = 1.2f;
    public int minionSummonHealthCost = 200;
    public int minionSummonIntroLayerOrder = -5;
    public int minionSummonAddedOrderLayer = -500;
    /// <summary>
    /// Kept as plain text with no check here that the name exists, so a typo or a renamed entry in
    /// the project is not caught when the asset is edited.
    /// </summary>
    public string minionDefaultLayerName = "Enemy And Platforms";
    public string minionFrontPlayerName = "Player";
    public int[] minionUniqueLayers;
    /// <summary>
    /// An AnimationCurve maps an input to an output through keyframes edited in the inspector, so
    /// its shape and input range come from the asset, not from code.
    /// </summary>
    public AnimationCurve minionHitFlashCurve;
    public Color minionHitFlashColor;
    public float minionKnockbackMaxRandomMultiplier = 0.2f;

    [Header("Roots")]
    public GameObject summonRootsObj;
    public float summonRootsAddedHeight = 1f;
    public float summonRootsAddedMarginsOnPlatforms = 1f;

    [Header("Spider")]
    public GameObject spiderObj;
    public Vector2 spiderSummonOffsets = new Vector2(0, 0);
    public int spiderMinLvToUse = 6;
    public int spiderHealth = 68;
    public int spiderDamage = 1;
    public int spiderBuffedDamage = 2;
    public int spiderSpriteOrderAddedValue = 0;
    /// <summary>
    /// As with the other per-level arrays, this starts with no elements on a new asset until
    /// entries are added in the inspector.
    /// </summary>
    public int[] spiderMaxDuplicatesPerLv;
    public float spiderUniqueAttackCooldown = 0.5f;
    public float spiderTargetAddedY = 1f;
    public float spiderGlobalFollowCooldown = 0.2f;
    public float spiderOtherSpiderCheckLength = 0.1f;
    public AnimationCurve spiderWalkCurve;
    public AnimationCurve spiderKnockbackCurve;
    public float spiderJumpBaseDuration = 0.5f;
    public float spiderJumpTweenHeight = 3f;
    public float spiderJumpAddedDurationByDistance = 0.01f;
    public float spiderJumpGlobalCooldown = 0.3f;
    /// <summary>
    /// Both components default to 3; they are independent values, so changing one leaves the other
    /// untouched.
    /// </summary>
    public Vector2 spiderPlatformJumpMaxDistances = new Vector2(3, 3);
    public float spiderPlatformAddedMargins = 1f;
    public float spiderAttackBackstepMaxDistance = 2f;
    public float spiderAttackBackstepMinDistance = 0.5f;
    public float spiderAttackBackstepDuration = 0.5f;
    public float spiderAttackBackstepJumpHeight = 1f;
    public float spiderMinDistanceFromTargetToAttack = 3f;
    public float spiderTargetFollowDistance = 3f;
    public float spiderAttackJumpSpeedY = 10f;
    public AnimationCurve spiderAttackJumpCurve;

    [Header("Vine Whip")]
    public int vineWhipMinLvToUse = 1;
    /// <summary>
    /// This per-level cooldown array has no default entries, so a new asset holds none until they
    /// are filled in.
    /// </summary>
    public float[] vineWhipCooldownArray;
    public float vineWhipCooldownMaxRandomMultiplier = 0.1f;
    public int vineWhipDamage = 1;
    public float vineWhipSpawnAddedHeight;
    public float vineWhipPredictDistanceBasicAttack = 1f;
    public float vineWhipPredictDistanceDefault = 2f;
    public float vineWhipPredictMinTargetSpeed = 2f;
    public GameObject vineWhipObj;
    public float vineWhipAddedMarginsPlatform = 0.5f;
    public string vineWhipUpperPlatformsLayerName = "Player";
    public string vineWhipLowerPlatformsLayerName = "Foreground";

    [Header("Hornet")]
    public GameObject hornetObj;
    public int hornetSpriteOrderAddedValue = 10;
    public Vector2 hornetSummonOffsets = new Vector2(0, 0);
    public int hornetMinLvToUse = 2;
    public int hornetHealth = 45;
    public int hornetDamage = 1;
    public int hornetBuffedDamage = 2;
    public int[] hornetMaxDuplicatesPerLv;
    public Vector2 hornetOffsetsFromTarget = new Vector2(1f, 2f);
    public float hornetAttackDashDuration = 0.2f;
    public float hornetAttackDashMaxDistance = 4f;
    public float hornetAttackRotationAddedAngle = 0f;
    public int hornetAttackAddedLayerOrder = 50;
    public float hornetAttackDashMinDistance = 1.5f;
    public float hornetAttackMinDistance = 4;
    public float hornetAttackFinalDistanceFromTarget = 0.5f;
    /// <summary>
    /// Read as radians, as named, x = 1 is about 57.3 degrees and y = -0.5 is about -28.6 degrees.
    /// </summary>
    public Vector2 hornetAttackMinAndMaxDashAnglesRadians = new Vector2(1f, -0.5f);
    public float hornetAttackUniqueCooldown = 3.5f;
    public float hornetSpeed = 5f;
    public float hornetRotationSpeed = 1f;
    public float hornetMinDistanceFromTargetToStart = 0.1f;
    public float hornetMinDistanceFromTargetToStop = 0.1f;
    public float hornetRandomOffsetDelay = 2f;
    public float hornetMaxRandomOffsets = 1.5f;
    /// <summary>
    /// These four flight limits default to a box from -10 to 10 on x and 0.5 to 10 on y; no check
    /// ties min to max.
    /// </summary>
    public float hornetFlightMinX = -10;
    public float hornetFlightMaxX = 10;
    public float hornetFlightMinY = 0.5f;
    public float hornetFlightMaxY = 10f;

    public AnimationCurve hornetAccelerationCurve;
    public AnimationCurve hornetDecelerationCurve;
    public AnimationCurve hornetKnockbackCurve;

    [Header("Bombardier")]
    public GameObject bombardierObj;
    public int bombardierSpriteOrderAddedValue = 10;
    public Vector2 bombardiereSummonOffsets = new Vector2(0, 0);
    public int bombardierMinNumberOfOtherMinionsToGuaranteeSpawn = 2;
    public int bombardierMinLvToUse = 4;
    public int bombardierHealth = 45;
    public int bombardierDamage = 1;
    public int[] bombardierMaxDuplicatesPerLv;
    public float bombardierProjectileDelayForDamage = 0.5f;
    public float bombardierSpeed = 1.5f;
    public float bombardierProjectileJumpHeight = 2;
    public float bombardierAttackCooldown = 3;
    public GameObject bombardierProjectileObj;
    public float bombardierProjectileTweenBaseDuration = 1;
    public float bombardierProjectileTweenDurationByDistance = 0.5f;
    public float bombardierMaxTargetRandomOffsetX = 1.5f;
    public float bombardierDistanceFromTargetToReadyX = 7;
    public float bombardierDistanceFromTargetToReadyY = 5;
    public float bombardierJumpBaseDuration = 0.5f;
    public float bombardierJumpTweenHeight = 3f;
    public float bombardierJumpAddedDurationByDistance = 0.01f;
    public float bombardierJumpUniqueCooldown = 1.5f;
    public float bombardierJumpGlobalCooldown = 0.3f;
    public float bombardierPlatformJumpAddedMargins = 0.5f;
    public Vector2 bombardierPlatformJumpMaxDistances = new Vector2(3, 3);
    public AnimationCurve bombardierKnockbackCurve;

    [Header("Minion Buff")]
    public GameObject minionBuffEffects;
    public float[] minionBuffCooldownPerLv;
    public int minionBuffMinLvToUse = 3;
    public int minionBuffEnergyCost = 100;
    public float minionBuffFirstUseDelay = 5f;
    public float minionBuffAddedHealthMultiplier = 2;
    public float minionBuffSpriteScale = 1.2f;
    public float minionBuffScaleIncreaseTime = 0.7f;
    public float minionBuffBlinkSpeed = 2;
    /// <summary>
    /// Defaults to x = 0.8 and y = 1, a 0.2 gap between the two values.
    /// </summary>
    public Vector2 minionBuffBlinkMinAndMaxValues = new Vector2(0.8f, 1);

    [Header("Mantis")]
    public GameObject mantisObj;
    public int mantisSpriteOrderAddedValue = 7;
    public float mantisSummonCooldown = 10f;
    public float mantisHealth = 100;
    public int[] mantisMaxDuplicatesPerLv;
    public Vector2 mantisSummonOffsets = new Vector2(0, 0);
    public int mantisMinLvToUse = 6;
    public int mantisDamage = 1;
    public Vector2 mantisPlatformJumpMaxDistances = new Vector2(3, 3);
    public Vector2 mantisAttackActivationMinDistances = new Vector2(5f, 4f);
    public Vector2 mantisFollowMinDistancesToStop = new Vector2(5f, 4f);
    public float mantisDuringAttackTargetDistance = 0.5f;
    public float mantisPlatformAddedMargin = 0.5f;
    public float mantisGlobalFollowCooldown = 0.5f;
    public float mantisJumpBaseDuration = 0.4f;
    public float mantisJumpTweenHeight = 2f;
    public float mantisAirAttackHeight = 2f;
    public float mantisAirAttackMaxTeleportDistanceX = 2f;
    public AnimationCurve mantisWalkCurve;
    public AnimationCurve mantisRunCurve;
    public AnimationCurve mantisKnockbackCurve;
    public AnimationCurve mantisCounterDashCurve;
    public float mantisAttackDamageCooldown = 1f;
    public float mantisAttackMaxDuration = 3f;
    public float mantisAttackUniqueCooldown = 3;

    [Header("Big Beetle")]
    public GameObject bigBeetleObj;
    public float bigBeetleSummonHealthCost = 400f;
    public int bigBeetleDamageOnMinions = 50;
    public int bigBeetleOrderInLayer;
    public float bigBeetleHoverCameraDuration = 2;
    public Vector3 bigBeetleStartPos = new Vector3(0, 0, 0);
    /// <summary>
    /// Unlike bigBeetleStartPos, which defaults to the origin, this one defaults to (-4.87, 3.2,
    /// 0).
    /// </summary>
    public Vector3 bigBeetleStartPosAlreadyPlaced = new Vector3(-4.87f, 3.2f, 0);
    public Vector2 bigBeetleSummonOffsets = new Vector2(0, 0);
    public int bigBeetleMinLvToUse = 10;
    public int bigBeetleHealth = 300;
    public int bigBeetleSlashDamage = 2;
    public int bigBeetleProjectileDamage = 1;
    public float bigBeetleWeakAttackCooldown = 2f;
    public float bigBeetleStrongAttackCooldown = 10f;
    public float bigBeetleJumpBaseDuration = 0.6f;
    public float bigBeetleJumpTweenHeight = 2f;
    public float bigBeetleJumpAddedDurationByDistance = 0.01f;
    public Vector2 bigBeetlePlatformJumpMaxDistances = new Vector2(3, 3);
    public float bigBeetlePlatformAddedMargins = 1f;
    public float bigBeetleFollowDistance = 2;
    public float bigBeetleRestTime = 4;
    public float bigBeetleMinFollowTimeForProjectile = 4;
    public Vector2 bigBeetleMeleeAttackDistanceFromTarget = new Vector2(3.5f, 3);
    public Vector2 bigBeetleProjectileMaxDistanceFromTarget = new Vector2(5, 4);
    /// <summary>
    /// The numbers carry no unit; a range of -90 to 100 spans 190 if read as degrees.
    /// </summary>
    public Vector2 bigBeetleProjectileAngleMinAndMax = new Vector2(-90f, 100f);
    public float bigBeetleProjectileAuxDistance = 1;
    public float bigBeetleProjectileSpeed = 15f;
    public Vector2 bigBeetleProjectileMinAndMaxAngles = new Vector2(-70, 70);
    public AnimationCurve bigBeetleWalkCurve;
    /// <summary>
    /// Each of these screen shake pairs stores two independent floats, here 0.15 and 0.2, with
    /// nothing here tying them together.
    /// </summary>
    public Vector2 bigBeetleWalkScreenShake = new Vector2(0.15f, 0.2f);
    public Vector2 bigBeetleLandScreenShake = new Vector2(0.1f, 0.2f);
    public Vector2 bigBeetleJumpScreenShake = new Vector2(0.07f, 0.1f);
    public Vector2 bigBeetleSlashScreenShake = new Vector2(0.1f, 0.3f);
    public Vector2 bigBeetleProjectileScreenShake = new Vector2(0.1f, 0.3f);


    /// <summary>
    /// A Header is drawn above the single field it decorates, and the blank lines above start no
    /// new group, so this field still shows in the inspector under the Big Beetle label.
    /// </summary>
    public GameObject bigBeetleProjectileObj;
}
