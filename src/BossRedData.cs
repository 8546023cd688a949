/*
 * Stores the red boss's tuning values and asset references as a ScriptableObject asset, grouped by
 * Inspector headers into general stats, movement, numbered attacks and visual effects. It holds no
 * logic, so each value matters only where another script reads the field. The initializers apply
 * to newly created assets; an existing asset keeps its serialized values even if a default here
 * changes.
 */
using UnityEngine;

/// <summary>
/// Adds an entry under Data &gt; BossRed Data &gt; Base Data in the asset creation menu, with
/// newBossRedData as the suggested file name.
/// </summary>
[CreateAssetMenu(fileName = "newBossRedData", menuName = "Data/BossRed Data/Base Data")]
public class BossRedData : ScriptableObject
{
    /// <summary>
    /// Header attributes only group fields in the Inspector and change nothing at runtime.
    /// </summary>
    [Header("General Stats")]
    public float bossBaseHP = 1000f;
    public float bossHPIncreaseByLevel = 100f;
    /// <summary>
    /// Fields are serialized by name, so renaming any of them makes existing assets lose the stored
    /// value for it.
    /// </summary>
    public int bossRedCurrentLevel = 4;

    /// <summary>
    /// The idle and cooldown arrays have no initializer; their length and contents come from the
    /// asset, so whoever indexes them needs an entry for every index used.
    /// </summary>
    public float[] bossRedMinIdleArray;
    public float[] bossRedMaxIdleArray;

    public float baseGravityScale = 1f;

    public AnimationCurve hitFlashAnimationCurve;
    public float healthTimeToReduceSecondaryFill = 1f;
    public float healthDelayToReduceSecondaryFill = 1f;

    public float redArenaFloorHeight;

    [Header("Others")]
    public LayerMask whatIsPlayer;
    public LayerMask whatIsGround;
    /// <summary>
    /// Only these two colors default to white; every other Color field has no initializer and
    /// starts at default(Color) in a new asset.
    /// </summary>
    public Color energyBallColor = Color.white;
    public Color hitFlashColor = Color.white;

    /// <summary>
    /// A Vector2 packs two numbers into one field here; what x and y stand for is decided by the
    /// code that reads them.
    /// </summary>
    public Vector2 arenaLimitsX;
    public float enterArenaPositionX = -1f;
    public float enterArenaDelay = 1f;

    /// <summary>
    /// A ScriptableObject asset can persistently reference only other assets such as prefabs, so
    /// GameObject fields here cannot keep links to scene objects.
    /// </summary>
    public GameObject bossRedObj;

    public Vector2 redExecutionOffsets = Vector2.zero;
    public int redMarkHealthToExecute = 2;

    public float groundCheckRaycastLength = 1f;

    [Header("Basic Movement")]
    public float movementSpeed = 3f;

    [Header("Attack 0: Slash")]
    public float[] bossRedAtk0CooldownArray;
    /// <summary>
    /// Public bools like this live in the asset, so in the editor a change made during Play Mode
    /// stays in the asset after play stops.
    /// </summary>
    public bool bossRedAttack0 = false;
    public int redSlashDamage = 1;
    public float redSlashImpulseX = 70f;
    public AnimationCurve redSlashCurve;

    [Header("Attack 1: Cut Through")]
    public float[] bossRedAtk1CooldownArray;
    public bool bossRedAttack1 = false;
    public int redDashDamage = 1;
    public float redDashWallCheckLength = 3f;
    public int redDashKeyOffTimelinePosition = 0;
    public float redCutThroughImpulseX = 70f;
    public float redCutThroughShakeIntensity;
    public float redCutThroughShakeDuration;
    public AnimationCurve redCutThroughCurve;

    [Header("Attack 2: Spinning Scythe")]
    public float[] bossRedAtk2CooldownArray;
    public bool bossRedAttack2 = false;
    public GameObject redSpinningScytheProjectile;
    public int redSpinningScytheDamage = 1;
    public float redSpinningScytheSpeed = 15f;
    public Vector2 redSpinningScytheOffsetsFromBoss = Vector2.zero;
    public float redSpinningScytheSlowMultiplier = 0.4f;
    public float redSpinningScytheShakeIntensity = 0f;
    public float redSpinningScytheShakeDuration = 0f;

    [Header("Attack 3: Death Wheel")]
    public float[] bossRedAtk3CooldownArray;
    public bool bossRedAttack3 = false;
    public int redDeathWheelDamage = 1;
    public float redDeathWheelImpulseX = 70f;
    public float redDeathWheelImpulseY = 100f;
    public float redDeathWheelMinFallSpeedToLand = -2f;
    public Vector2 redDeathWheelParticlesOffsets = Vector2.zero;
    public float redDeathWheelShakeIntensity;
    public float redDeathWheelShakeDuration;

    public AnimationCurve redDoubleSlashCurve0;
    public AnimationCurve redDoubleSlashCurve1;

    [Header("Attack 4: Double Slash")]
    public float redDoubleSlashFirstImpulseX = 70f;
    public float redDoubleSlashSecondImpulseX = 100f;
    /// <summary>
    /// Integer level thresholds sit beside bossRedCurrentLevel, the only level value stored in this
    /// class.
    /// </summary>
    public int redDoubleSlashMinLvToUse = 4;

    [Header("Attack 5: Rotations")]
    public float[] bossRedAtk4CooldownArray;
    public bool bossRedAttack4 = false;
    public int redRotationDamage = 1;
    public float redRotationImpulseX = 15f;
    public AnimationCurve redRotationCurve;
    public float redRotationMinimumDistanceToMove = 1.5f;
    public Vector2 redRotationsParticlesOffsets = Vector2.zero;

    [Header("Attack 6: Phantom Step")]
    public int phantomStepMinLvToUse = 6;
    public float redPhantomStepImpulseX = 70f;
    public float phantomStepDistanceToCheckWall = 4f;
    public float shadowMovesSharedDelay = 2f;
    public float shadowOutAfterimageFinalScale = 2f;
    public float shadowOutAfterimageDuration = 1f;
    public float[] bossRedAtk5CooldownArray;
    public GameObject expandingAfterimageObj;
    public bool bossRedAttack5 = false;
    public AnimationCurve afterImageAlphaCurve;
    public GameObject afterImagePrefab;

    [Header("Attack 7: Spinning Scythe Return")]
    public float[] bossRedAtk7CooldownArray;
    public int spinningScytheReturnMinLvToUse = 7;
    public float spinningScytheReturnMinDistanceWall = 3f;
    public int spinningScytheReturnAttackDamage = 1;
    public float spinningScytheMinTimeToReturn = 0.5f;
    public AnimationCurve spinningScytheReturnCurve;

    [Header("Attack 8: Shadow Push")]
    public float[] bossRedAtk9CooldownArray;
    public float shadowPushKnockbackDuration = 0.7f;
    public float shadowPushKnockbackSpeed = 12f;
    public float shadowPushDistanceFromTarget = 1f;
    public float shadowPushSpeed = 15f;
    public float shadowPushDistanceFromWallToEnd = 1.5f;
    public float shadowPushMinDistanceToUse = 3f;

    [Header("Attack 9: Shadow Clone")]
    public float[] bossRedAtk8CooldownArray;
    public float shadowCloneMinDistanceFromBoss = 5f;
    public float shadowCloneFirstBossAddedIdle = 1f;

    [Header("Attack 10: Lost Souls")]
    public int lostSoulsMinLvToUse = 10;
    public Vector2 lostSoulsStartSlowdown = new Vector2(0.3f, 1f);
    public Vector2 lostSoulsStartCameraShake = new Vector2(0.1f, 1f);
    public float lostSoulsDelayForFirstSoul = 5f;
    public float lostSoulsRiseSpeed = 2f;
    /// <summary>
    /// An int count, while the reduction below is a float, so a reader that combines them mixes the
    /// two types.
    /// </summary>
    public int lostSoulsCountToActivate = 10;
    public float lostSoulsCountReduceByLvUnder10 = 0.5f;
    public float lostSoulsSpawnCooldown = 4f;
    public float lostSoulsSpawnMinDistanceFromPrevious = 5f;
    public float lostSoulsHeightToRise = 6f;
    public float lostSoulsBuffAnimSpeed = 1.1f;
    public float lostSoulsDelayForHeavyRainEffect = 2f;
    public float lostSoulsSpawnHeight = 0f;
    public GameObject lostSoulsObj;
    public GameObject lostSoulsAscendEffect;
    public float lostSoulsAscendEffectHeight = 10f;

    [Header("VFX References")]
    public GameObject shadowCloneInParticles;
    public GameObject shadowCloneOutParticles;
    public GameObject energyBallPrefab;
    /// <summary>
    /// Gradients are edited as color keys over a 0 to 1 range in the Inspector; each is a separate
    /// serialized object inside this asset.
    /// </summary>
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
    public GameObject redMarkPrefab;
    public GameObject redVfxObj;
    public Color arenaBackLightDefaultColor;
    public Color arenaBackLightRedColor;
    public Color arenaSkyDefaultColor;
    public Color arenaSkyRedColor;
    public Color arenaWallDefaultColor;
    public Color arenaWallRedColor;
    public Color lostSoulsAfterimageColor;
}
