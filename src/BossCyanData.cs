/*
 * Holds the tuning values for the Cyan boss fight as a ScriptableObject asset, created from the
 * Data/BossCyan Data/Base Data entry of the Create menu. It has no methods: other scripts read
 * these fields, and the Header attributes only group them in the Inspector. A new asset takes the
 * scalar defaults written here. Arrays, prefabs, curves, gradients and uninitialized colors get no
 * default here and use whatever the asset holds.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "newBossCyanData", menuName = "Data/BossCyan Data/Base Data")]
public class BossCyanData : ScriptableObject
{
    [Header("General Stats")]
    public float bossBaseHP = 1000;
    public float bossHPIncreaseByLevel = 100;
    /// <summary>
    /// Defaults to level 4. This lives in a shared asset, so any change written to it during Play
    /// mode in the Editor stays in the asset after play stops. In a build it does not.
    /// </summary>
    public int bossCyanCurrentLevel = 4;
    public float[] bossCyanMinIdleArray; //The minimum amount of time for which an idle animation should play
    public float[] bossCyanMaxIdleArray; //The maximum amount of time for which an idle animation should play
    public float baseGravityScale = 1;
    public float healthTimeToReduceSecondaryFill = 1;
    public float healthDelayToReduceSecondaryFill = 1;
    /// <summary>
    /// Both colors default to opaque white (1, 1, 1, 1).
    /// </summary>
    public Color energyBallColor = new Color(1f, 1f, 1f, 1f);
    public Color hitFlashColor = new Color(1f, 1f, 1f, 1f);
    public AnimationCurve hitFlashAnimationCurve;
    public float bossCyanBasicProjectileSpeed = 15;
    public int bossCyanBasicProjectileDamage = 1;
    public float cyanArenaHorizontalSize = 17;
    public float cyanArenaHorizontalMidPoint = 20;
    public float cyanPlatformsHeight = 2.5f;
    public float cyanPlatformsLength = 4;
    public float arenaFloorHeight = 0.2f;
    /// <summary>
    /// With the defaults, the limits 12.3 and 27.7 are centred on 20, matching
    /// cyanArenaHorizontalMidPoint. They span 15.4 units, narrower than the 17 in
    /// cyanArenaHorizontalSize.
    /// </summary>
    public Vector2 arenaLimitsX = new Vector2(12.3f, 27.7f);
    public float firstIdleDuration = .5f;

    [Header("VFX References")]
    // VFX
    public Vector2 redExecutionOffsets = new Vector2(0, 0);
    public GameObject vFXtookHitBlackParticles;
    public Vector2 vFXtookHitBlackParticlesOffset = new Vector2(0, 0);
    public GameObject energyBallPrefab;
    public Gradient energyBallFlamesGradient;
    /// <summary>
    /// A Color field without an initializer starts as (0, 0, 0, 0), fully transparent black, in a
    /// new asset until it is set there.
    /// </summary>
    public Color energyBallOutGlareColor;
    public Color energyBallPulseColor;
    public GameObject deathChargingParticles;
    public GameObject deathExplosionPrefab;
    // Primary Particle
    public Gradient deathExplosionColoredParticlesGradient;
    // Secondary Particle
    public Gradient deathExplosionFlamesGradient;
    // ActionLines Particle
    public Color deathExplosionActionLinesColor;
    /// <summary>
    /// Like the energy ball colors, these colors start as transparent black until set in the asset.
    /// </summary>
    public Color deathExplosionRetractingBallColor;
    public Color deathExplosionBallColoredColor;
    public Color deathExplosionRingColoredColor;
    public GameObject bossDeathAfterImage;
    public GameObject cyanJumpWindObj;
    public Vector2 cyanJumpWindObjOffsets = new Vector2(0f, 0f);

    [Header("Others")]
    // Others
    public LayerMask whatIsPlayer;
    public LayerMask whatIsGround;
    public Vector2 outOfScreenPosition = new Vector2(0, 0);
    public float minimumHeightToPlayerBeInUpperLevel = 3;
    public float groundCheckRaycastLength = 1;
    public float distanceFromWallCheckLength = 1;
    public GameObject cyanBasicProjectile;
    public GameObject arrowTrailPrefab;
    public GameObject featherPrefabs;
    public GameObject windPrefabs;
    public float basicShotExplosionShakeIntensity = 0.5f;
    public float basicShotExplosionShakeDuration = 0.5f;
    public float arrowTrailSpeed = 20;
    public float arrowTrailDuration = 1;
    public float[] damageThresholdToExitIdleArray;
    public float damageToleranceHealthMultiplier = 0.1f;
    public float damageToleranceRegenerationRate = 0.1f;
    public float damageToleranceAfterProcMultiplier = 0.5f;
    public GameObject cyanVfxObj;
    public float utilityAttacksDelayAfterAnother = 2;

    [Header("Basic Movement")]
    // Basic Movement
    public AnimationCurve cyanJumpCurve; // Curve of the jump
    public float cyanJumpHeightDifferenteDurationInfluenceMultiplier = 1f;
    public float cyanJumpAntecipationDuration = 0.5f;
    public float cyanJumpHeight = 1.5f;
    public float cyanJumpDistance = 2f;
    public float cyanJumpMaxDistanceAndTimeMultiplier = 1.2f;
    public float cyanJumpDuration = 1.5f; // The amount of time that the jump lasts
    public float cyanJumpPowerVariationsDivider = 3f;
    public float cyanJumpCorneredDistanceMultiplier = 2.5f;
    public float cyanJumpCorneredDurationMultiplier = 2f;
    
    [Header("Attack 0: Quick Shot")]
    // Attack 0
    public float[] bossCyanAtk0CooldownArray;

    /// <summary>
    /// Each bossCyanAttack flag defaults to false and is a plain serialized field, so a value
    /// toggled in the Inspector is saved with the asset.
    /// </summary>
    public bool bossCyanAttack0 = false;
    public float quickShotDistanceFromPlayer = 2f;
    public Vector2 quickShotProjectileOffsets = new Vector2(0, 0);
    public float quickShotTeleportOffsetFloor = 0;
    public float quickShotMaximumDistanceFromLastPosition = 2f;
    public Vector2 quickShotVfxOffsets;
    // Attack 1
    [Header("Attack 1: Vertical Shot")]
    public float[] bossCyanAtk1CooldownArray;

    public bool bossCyanAttack1 = false;
    public Vector2 verticalShotProjectileOffsets = new Vector2(0f, 0f);
    public float verticalShotGroundDistanceBottom = 3f;
    public float verticalShotGroundDistanceTop = 5f;
    public float verticalShotAfterJumpDistance = 5f;
    public float verticalShotAfterJumpDuration = 2f;
    public float verticalShotAfterJumpPower = 3f;
    public Vector2 verticalShotMaxPredictDistance = new Vector2(1.5f, 2.5f);
    public float verticalShotPredictMinPlayerSpeed = 2f;
    public Vector2 verticalShotVfxOffsets = new Vector2(0f, 0f);
    // Attack 2
    [Header("Attack 2: Wind Push")]
    public float[] bossCyanAtk2CooldownArray;

    public bool bossCyanAttack2 = false;
    public int windPushDamage = 1;
    public float windPushSpeed = 7;
    public float windPushDuration = 0.2f;
    public float windPushShakeIntensity = 0.5f;
    public float windPushShakeDuration = 0.5f;
    public Vector2 windPushAntecipationVfxOffsets = new Vector2(0.5f, -0.2f);
    public Vector2 windPushExplosionVfxOffsets = new Vector2(0, 0);
    // Attack 3
    [Header("Attack 3: Central Shots")]
    public float[] bossCyanAtk3CooldownArray;

    public bool bossCyanAttack3 = false;
    public float centralShotsJumpLengthMultiplier = 1.2f;
    public GameObject centralShotsArrowPrefab;
    /// <summary>
    /// Both angle lists are mirror-symmetric about -90. In the first, -5 and -175 each lie 85 from
    /// -90, and -42 and -138 each lie 48 from it. The second steps evenly by 50, from -15 to -165.
    /// </summary>
    public List<float> variation0Angles = new List<float> { -5, -42, -90, -138, -175 };
    public List<float> variation1Angles = new List<float> { -15, -65, -115, -165 };
    public Vector2 centralShotsPosition;
    public Vector2 centralShotsVfxOffsets = new Vector2(0f, 0f);
    // Attack 4
    [Header("Attack 4: Dove Trap")]
    public float trapCastCooldown = 6;
    public float[] trapRegenerationTimePerLv;

    public bool bossCyanAttack4 = false;
    public GameObject cyanExplodingTrapObject;
    public GameObject cyanExplodingTrapDamageObject;
    public int cyanExplodingTrapDamage = 1;
    public float cyanExplodingTrapDuration = 20;
    public float cyanExplodingTrapDurationMaxVariation = 0.1f;
    /// <summary>
    /// The default placement range runs from -5 to 5, ten units wide and centred on 0.
    /// </summary>
    public float trapMinPlacementX = -5;
    public float trapMaxPlacementX = 5;
    public float trapDistanceFromTrap = 2.5f;
    public float trapCreationDistance = 1f;
    public float trapUpHeight = 1;
    public float trapGoingUpBaseDuration = 5;
    public float trapGoingUpDistanceMultiplier = 0.5f;
    public float trapGoingUpArcPoint = 1;
    public float trapGoingUpArcDistanceMultiplier = 0.1f;
    public float trapGoingDownTime = 5;
    public float trapOffsetGroundHeight = -0.5f;
    public int trapMaxSpawned = 3;
    public int[] trapStartingStoredPerLevel;
    public float doveBuryShakeIntensity = 0.5f;
    public float doveBuryShakeDuration = 0.5f;
    public float doveExplosionShakeIntensity = 0.5f;
    public float doveExplosionShakeDuration = 0.5f;
    public float trapBehindPlayerMaxDistance = 5f;
    // Attack 5

    [Header("Attack 5: Marked for Death")]
    public float[] bossCyanAtk6CooldownArray;

    /// <summary>
    /// The fields in this group carry the 6 suffix, as in bossCyanAtk6CooldownArray and this flag,
    /// while the War Banner group below carries 5. Code refers to the suffix, not to the header
    /// number.
    /// </summary>
    public bool bossCyanAttack6 = false;
    public GameObject cyanMarkObject;
    public int[] cyanMarkMaxAttacksPerLv;
    public float cyanMarkHeightFromPlayer = 0.8f;
    public float markFollowSpeed = 5;
    public float markFollowExplodingSpeedMultiplier = 2;
    public float markFollowMinDistanceToStop = 0.05f;
    public float markFollowMaxDistanceToLerp = 3f;
    // Attack 6

    [Header("Attack 6: War Banner")]
    public float[] bossCyanAtk5CooldownArray;

    public bool bossCyanAttack5 = false;
    public GameObject cyanBannerObject;
    public float addedDistanceFromPlatformsToBanner = 0.5f;
    public int bannerDamage = 1;
    public int bannerAftershockDamage = 1;
    public float bannerFollowXSpeed = 50;
    public float bannerDistanceAboveGround = 5f;
    public float bannerPlatformLength = 3f;
    public float bannerFollowTime = 2;
    public float bannerHoldTime = 0.2f;
    public float bannerFallSpeed = 5;
    public float bannerAddedDistanceWhenGrounded = 0.66f;
    public float bannerShakeIntensity = 0.5f;
    public float bannerShakeDuration = 0.5f;
    public float bannerFollowAheadDistance = 2f;
    public float bannerFollowAheadTargetMaxSpeed = 2;
    // Attack 7
    [Header("Attack 7: Shot Sequence")]
    public float[] bossCyanAtk9CooldownArray;

    /// <summary>
    /// In the same way, the cooldown arrays for the groups headed 7, 8 and 9 are named Atk9, Atk7
    /// and Atk8.
    /// </summary>
    public Vector2[] shotSequenceRangePerLv;
    // Attack 8
    [Header("Attack 8: Sharp Feathers")]
    public float[] bossCyanAtk7CooldownArray;

    /// <summary>
    /// 0.1 radians is about 5.73 degrees.
    /// </summary>
    public float sharpFeathersAngleIncreaseRadians = 0.1f;
    public float sharpFeathersSpeed = 10;
    public int sharpFeathersDamage = 1;
    public Vector2 sharpFeathersTrailMinAndMax = new Vector2(0.3f, 1f);
    public float sharpFeathersCurveTimeForSpeedSound = 1.2f;
    public AnimationCurve sharpFeathersSpeedCurve;
    public AnimationCurve sharpFeathersRotationCurve;
    public AnimationCurve sharpFeathersFadeCurve;
    public GameObject sharpFeathersObj;
    public float[] sharpFeathersStartAngles;
    public Vector2 sharpFeathersHitGroundShakeIntensityAndDuration = new Vector2(0.08f, 0.2f);
    // Attack 9
    [Header("Attack 9: Strong Winds")]
    public float[] bossCyanAtk8CooldownArray;

    public GameObject strongWindsObj;
    public float strongWindsSpeed = 3;
    public float strongWindsDuration = 10;
    public Vector2 strongWindsScreenShakeIntensityAndDuration = new Vector2(0.1f, 0.4f);
    [Header("Attack 10: Seisha Seichuu")]
    public GameObject seishaSeichuuKanjiParent;
    public GameObject seishaSeichuuKanjiHitEffect;
    public float seishaSeichuuCooldown = 9;
    /// <summary>
    /// With the defaults, going from the 0.8 base delay down to the 0.1 minimum takes seven steps
    /// of the 0.1 per-use reduction.
    /// </summary>
    public float seishaSeichuuBaseDelayBetweenKanji = 0.8f;
    public float seishaSeichuuMinDelayBetweenKanji = 0.1f;
    public float seishaSeichuuDelayReductionPerUse = 0.1f;
    public int seishaSeichuuDamage = 1;
    public float seishaSeichuuDelayToShoot = 0.1f;
    public float seishaSeichuuKanjiShakeIntensity = 0.1f;
    public float seishaSeichuuKanjiShakeDuration = 0.2f;
    public float seishaSeichuuLastStrokeShakeIntensity = 0.13f;
    public float seishaSeichuuLastStrokeShakeDuration = 0.4f;
}
