/*
 * Holds the pink boss's tuning values, colors, curves, prefabs and layer masks as one asset that
 * other code reads; nothing here computes anything. Each field keeps the default in its
 * initializer until the asset overrides it in the Inspector. Fields with no initializer start at
 * their type's default: arrays take whatever length the asset gives them, colors begin as
 * transparent black and layer masks as an empty mask. The Header attributes only group fields in
 * the Inspector and change nothing at runtime.
 */
using UnityEngine;



/// <summary>
/// Adds a Data &gt; BossPink Data &gt; Base Data entry to Unity's Assets create menu, and new
/// assets from it are named newBossPinkData by default.
/// </summary>
[CreateAssetMenu(fileName = "newBossPinkData", menuName = "Data/BossPink Data/Base Data")]
public class BossPinkData : ScriptableObject
{
    [Header("General Stats")]
    public float bossFirstDeathHP = 1f;
    public float bossBaseHP = 1000f;
    public float bossHPIncreaseByLevel = 100f;
    /// <summary>
    /// Per-level arrays like this one have no initializer, so the number of levels they cover
    /// depends only on the asset; any index into them needs an entry for each level that can be
    /// reached.
    /// </summary>
    public float[] bossHealthDrainRateByLevel;
    public int bossPinkCurrentLevel = 1;
    public float baseGravityScale = 1f;
    public float healthTimeToReduceSecondaryFill = 1f;
    public float healthDelayToReduceSecondaryFill = 1f;
    /// <summary>
    /// Opaque white, with all four channels at 1.
    /// </summary>
    public Color energyBallColor = new Color(1, 1, 1, 1);
    public AnimationCurve hitFlashAnimationCurve;
    public Color hitFlashColor = new Color(1, 1, 1, 1);
    /// <summary>
    /// With the defaults this pair spans 10 units, from -5 to 5 on X.
    /// </summary>
    public float minArenaTeleportX = -5f;
    public float maxArenaTeleportX = 5f;
    public float minTeleportDistanceFromPrevious = 3f;
    public float teleportAirHeight = 3f;
    public float teleportGroundHeight = 0.52f;
    public float firstDeathHealthRegenerationRate = 10f;
    public float[] introMusicNoteDelays;
    public float introMusicDuration = 20f;
    /// <summary>
    /// Vector2 offsets here and below default to zero on both axes until the asset sets them.
    /// </summary>
    public Vector2 redExecutionOffsets = new Vector2(0f, 0f);
    public int redMarkHealthToExecute = 2;
    public float groundCheckRaycastLength = 1f;
    public float firstDeathFreezeIntensity = 0.4f;
    public float firstDeathFreezeDuration = 1f;

    /// <summary>
    /// Shake settings come as intensity and duration pairs, either as two floats like these or
    /// packed into one Vector2 further down.
    /// </summary>
    public float bulletCastShakeIntensity = 0.2f;
    public float bulletCastShakeDuration = 0.2f;
    public float teleportShakeIntensity = 0.1f;
    public float teleportShakeDuration = 0.2f;
    public Vector2 teleportInVfxOffsets = new Vector2(0f, 0f);
    public Vector2 teleportOutVfxOffsets = new Vector2(0f, 0f);
    
    [Header("VFX References")]
    public GameObject pinkVfxObj;
    public GameObject energyBallPrefab;
    public Gradient energyBallFlamesGradient;
    public Color energyBallOutGlareColor;
    public Color energyBallPulseColor;
    public GameObject deathChargingParticles;
    public GameObject deathExplosionPrefab;
    public GameObject rotationsAntecipationObj;
    public Gradient deathExplosionColoredParticlesGradient;
    public Gradient deathExplosionFlamesGradient;
    public Color deathExplosionActionLinesColor;
    public Color deathExplosionRetractingBallColor;
    public Color deathExplosionBallColoredColor;
    public Color deathExplosionRingColoredColor;
    public GameObject bossDeathAfterImage;

    [Header("Others")]
    public LayerMask whatIsPlayer;
    public LayerMask whatIsGround;

    [Header("Attack Extra: Bullet Hell")]
    public float bulletHellHealthThreshold = 0.35f;
    public float bulletHellTeleportHeight = 5f;
    public Vector2 bulletHellVfxOffsets = new Vector2(0f, 0f);
    /// <summary>
    /// Unity does not serialize jagged arrays, so each of the ten levels has its own int array
    /// field instead of sharing one nested array.
    /// </summary>
    public int[] bulletHellPatternsLv1;
    public int[] bulletHellPatternsLv2;
    public int[] bulletHellPatternsLv3;
    public int[] bulletHellPatternsLv4;
    public int[] bulletHellPatternsLv5;
    public int[] bulletHellPatternsLv6;
    public int[] bulletHellPatternsLv7;
    public int[] bulletHellPatternsLv8;
    public int[] bulletHellPatternsLv9;
    public int[] bulletHellPatternsLv10;
    public float[] bulletHellTimeBetweenBulletsPerLv;

    [Header("Patterns")]
    public Vector4[] patterns;
    public int[] basicBulletAvailablePatterns;

    [Header("Attack 0: Basic Bullet")]
    public int basicBulletMinAttacks = 2;
    public int basicBulletMaxAttacks = 3;
    public float basicBulletMaxDurationHell = 1.8f;
    public float basicBulletMaxDurationDefault = 1.6f;
    public float basicBulletMaxDistanceFromTarget = 4f;
    public GameObject basicBulletObj;
    public int basicBulletDamage = 1;
    public GameObject castBulletObj;
    public float basicBulletAngleBetween = 30f;
    public float basicBulletMaxRandomAngle = 10f;
    public AnimationCurve basicBulletSpeedCurve;
    public AnimationCurve newBasicBulletSpeedCurve;
    public float basicBulletDelayForFirstAttack = 1f;
    public float basicBulletDelayToExitState = 1f;
    public int basicBulletNumber = 8;
    public float basicBulletDistanceFromCenter = 0.5f;
    public float basicBulletRotationSpeed = 20f;

    [Header("Attack 1: Tail Whip")]
    public float[] bossPinkAtk2CooldownArray;
    public float tailWhipDistanceFromTargetX = 2f;
    public int tailWhipDamage = 1;

    [Header("Attack 2: Walking Cat")]
    public float[] bossPinkAtk1CooldownArray;
    public Vector2 catSpawnPosition = new Vector2(0f, 0f);
    public AnimationCurve catMovementCurve;
    public int catDamage = 1;
    public int catAttackMinBossLv = 6;
    public float catFirstDelay = 5f;
    public float catSpawnOnPlayerMinX = 5f;
    public float catExplosionShakeIntensity = 0.15f;
    public float catExplosionShakeDuration = 0.35f;
    public Vector2 catExplosionVfxOffsets = new Vector2(0f, 0f);
    
    [Header("Attack 3: Stomp")]
    public float[] bossPinkAtk3CooldownArray;
    public float stompFallDuration = 0.3f;
    public int stompDamage = 1;
    public float stompTeleportHeight = 7f;
    public float stompShakeIntensity = 0.1f;
    public float stompShakeDuration = 0.2f;
    public float stompMinX = -5f;
    public float stompMaxX = 5f;
    public float stompMaxRandomDistanceX = 1f;
    public float stompMaxPredictDistance = 2f;

    [Header("Attack 4: Shuriken")]
    public float[] bossPinkAtk4CooldownArray;
    public int shurikenDamage = 1;
    /// <summary>
    /// Packs two values into x and y; the defaults are 0.07 and 0.3.
    /// </summary>
    public Vector2 shurikenCastShakeIntensityAndDuration = new Vector2(0.07f, 0.3f);
    public float shurikenPositionX = 4;
    public AnimationCurve shurikenCurve;
    public float shurikenDurationDefault = 2f;
    public float shurikenDurationHell = 2f;
    public float shurikenTravelDistanceGroundIn = 9.5f;
    public float shurikenTravelDistanceGroundOut = 9.5f;
    public float shurikenTravelDistanceHell = 6f;
    public float shurikenTravelTimeMultiplierGround = 0.15f;
    public float shurikenTravelTimeMultiplierHell = 0.1f;
    public float shurikenRotationSpeed = 50f;
    /// <summary>
    /// Declared as a float even though it holds a count; the integer literal 4 converts implicitly
    /// to 4f.
    /// </summary>
    public float shurikenNumberOfBullets = 4;
    public float shurikenHeightUp = 1.5f;
    public float shurikenHeightDown = 0.5f;
    public float shurikenGoDelay = 0.5f;
    public float shurikenReturnDelay = 0.2f;
    
    [Header("Attack 5: Rasengan")]
    public float[] bossPinkAtk5CooldownArray;
    public AnimationCurve rasenganCurve;
    public int rasenganDamage = 1;
    public float rasenganDistanceFromTargetX = 4f;

    [Header("Attack 6: Giant Bullet")]
    public float[] bossPinkAtk6CooldownArray;
    public int giantBulletDamage = 2;
    public AnimationCurve giantBulletSpeedCurve;
    public float giantBulletShakeIntensity = 0.2f;
    public float giantBulletShakeDuration = 0.4f;

    [Header("Attack 7: Tail Whip Buff")]
    public float buffTailWhipMinLv = 7f;
    public Vector2 buffTailWhipSpawnOffsets = new Vector2(2f, -1f);
    public float buffTailWhipFadingSpeedMultiplier = 0.5f;
    public AnimationCurve buffTailWhipProjectileCurve;
    public Vector2 buffTailWhipShakeIntensityAndDuration = new Vector2(0.1f, 0.3f);

    [Header("Attack 8: Stomp Buff")]
    public float buffStompMinLv = 8f;
    public AnimationCurve buffStompCurve;
    public Vector2 buffStompOffsets = new Vector2(0f, 0f);
    
    [Header("Attack 9: Rasengan Buff")]
    public float buffRasenganMinLv = 9f;
    public float buffRasenganMinDistanceToSpawnTrail = 0.2f;
    public float buffRasenganTrailSpawnHeight = -0.8f;
    public Vector2 buffRasenganShakeIntensityAndDuration = new Vector2(0.1f, 0.3f);

    [Header("Attack 10: Tiger")]
    public float tigerCooldown = 15f;
    public float tigerOutOfScreenTime = 1.5f;
    public float tigerJumpAddedTargetDistance = 1.5f;
    public float tigerMinLvToUse = 10f;
    public float tigerJumpPower = 1f;
    public float tigerJumpDuration = 0.2f;
    public int tigerDamage = 2;
    public Vector2 tigerSpawnArenaLimits = new Vector2(-5f, 5f);
    public Vector2 tigerJumpArenaLimits = new Vector2(-4f, 4f);
    public float tigerMinJumpLength = 4f;
    public Vector2 tigerJumpShakeIntensityAndDuration = new Vector2(0.1f, 0.3f);
    public Vector2 tigerLandShakeIntensityAndDuration = new Vector2(0.15f, 0.4f);
    
    /// <summary>
    /// No Header comes before the second-death fields, so the Inspector lists them under the Attack
    /// 10: Tiger heading.
    /// </summary>
    public float secondDeathDelay = 3f;
    public int secondDeathMaxStomps = 6;
    public float secondDeathStompRepositionDuration = 0.1f;
    public float secondDeathStompRepositionDistance = 2.5f;
    public float secondDeathStompDodgeRepositionMultiplier = 0.7f;
    public float secondDeathStompRepositionTargetLerpDistance = 1.5f;
    public float secondDeathRepositionMinDistanceMultiplierToUse = 20f;
    public GameObject secondDeathStompObj;
}
