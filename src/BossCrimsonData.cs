/*
 * Stores the crimson boss's tuning as a ScriptableObject asset: base health and per-level
 * increase, idle and teleport timing multipliers, arena bounds, and, for each attack labelled Lv 1
 * to Lv 10, cooldown arrays, damage, projectile curves, screen-shake values and VFX colours. The
 * values written here are only defaults for a newly created asset; once the asset is saved, its
 * serialized values are what readers get. Every reference to the same asset shares one instance,
 * so a field written at runtime is seen by all of them, and in the editor Play-mode edits are kept
 * in the asset.
 */
using UnityEngine;

/// <summary>
/// Adds the asset to the Create menu under Data/BossCrimson Data/Base Data and names new files
/// newBossCrimsonData.
/// </summary>
[CreateAssetMenu(fileName = "newBossCrimsonData", menuName = "Data/BossCrimson Data/Base Data")]
public class BossCrimsonData : ScriptableObject
{ 
    #region GENERAL STATS

    /// <summary>
    /// Header labels only the field right after it, so the unlabelled MOVEMENT STATS fields below
    /// still appear in the Inspector under General Stats.
    /// </summary>
    [Header("General Stats")]

    public float bossBaseHP = 1000;
    public float bossHPIncreaseByLevel = 100;

    public int bossCrimsonCurrentLevel = 4;

    public float idleTimeMultiplierBeforeTeleport = 0.7f;
    public float idleTimeMultiplierAfterTeleport = 0.3f;
    public float idleTimeSkipTeleportMultiplier = 0.5f;

    public float baseGravityScale = 1;

    public float healthTimeToReduceSecondaryFill = 1;
    public float healthDelayToReduceSecondaryFill = 1;

    public float groundCheckRaycastLength = 1;

    /// <summary>
    /// Both this and hitFlashColor default to opaque white, (1, 1, 1, 1).
    /// </summary>
    public Color energyBallColor = new Color(1, 1, 1, 1);

    public Color hitFlashColor = new Color(1, 1, 1, 1);

    #endregion

    #region MOVEMENT STATS

    public float bossStartingPositionX = 2f;

    public float enterArenaDelay = 1f;

    /// <summary>
    /// Arrays have no default in code, so their length and every element come from the asset; an
    /// array left empty there has no entries to read.
    /// </summary>
    public float[] bossCrimsonMinIdleArray;
    public float[] bossCrimsonMaxIdleArray;

    public float[] idleTimeMultiplierPerHealthStageArray;

    #endregion

    #region COMBAT STATS

    public AnimationCurve hitFlashAnimationCurve;

    [Header("Lv 1 - Vengeful Flame")]
    public AnimationCurve vengefulFlameProjectileSpeedCurve;

    public float crimsoFireXOffset = 0.5f;

    /// <summary>
    /// The default bounds are symmetric about zero, running from -5 to 5.
    /// </summary>
    public float crimsonArenaMaxWidthForBossMovement = 5f;
    public float crimsonArenaMinWidthForBossMovement = -5f;

    public float teleportMinDistanceToHappen = 2f;

    [Header("Others")]
    public LayerMask whatIsPlayer;
    public LayerMask whatIsGround;

    /// <summary>
    /// Object references such as this prefab stay null until assigned in the asset.
    /// </summary>
    public GameObject crimsonBasicProjectilePrefab;

    public float crimsonFireHeight;

    public float[] vengefulFlameHealthPhaseMultiplierArray;

    public float crimsonArenaFloorHeight;

    public int vengefulFlameDamage;

    public float vengefulFlamePillarDelay = 1;

    public float vengefulFlameCastScreenShakeIntensity = 1f;
    public float vengefulFlameCastScreenShakeDuration = 0.1f;

    public float vengefulFlameProjectileHitScreenShakeIntensity = 1f;
    public float vengefulFlameProjectileHitScreenShakeDuration = 0.1f;

    /// <summary>
    /// These three curves sit after the Lv 1 header and before the Lv 2 one, so the Inspector lists
    /// them under Lv 1 - Vengeful Flame.
    /// </summary>
    public AnimationCurve hellsFountainProjectileCurveX0;
    public AnimationCurve hellsFountainProjectileCurveX1;
    public AnimationCurve hellsFountainProjectileCurveX2;

    [Header("Lv 2 - Hell's Fountain")]
    public float hellsFountainProjectileGravityScale = 1;
    /// <summary>
    /// Each fourth-phase value sits beside its base value: by default gravity is 0.6 against 1, and
    /// start speed is 8 against 6.
    /// </summary>
    public float hellsFountainProjectileGravityScaleFourthPhase = 0.6f;

    public float hellsFountainProjectileStartSpeedY = 6;
    public float hellsFountainProjectileStartSpeedYFourthPhase = 8;

    public float hellsFountainCastScreenShakeIntensity = 1f;
    public float hellsFountainCastScreenShakeDuration = 0.1f;

    public float hellsFountainProjectileHitScreenShakeIntensity = 1f;
    public float hellsFountainProjectileHitScreenShakeDuration = 0.1f;
    
    public int hellsFountainDamage = 1;

    public AnimationCurve hellsFountainProjectileCurveX0FourthPhase;

    public AnimationCurve hellsFountainProjectileCurveX1FourthPhase;

    public AnimationCurve hellsFountainProjectileCurveX2FourthPhase;

    [Header("Lv 3 - Crimson Comet")]
    public float[] crimsonCometCooldownArray;

    public float crimsonCometTargetAheadDistanceX = 1;

    public float crimsonCometSpawnCooldown = 1;

    public float crimsonCometSpawnDistanceHeight = 4;

    public float crimsonCometDelayForFirstSpawn = 0.2f;

    public AnimationCurve crimsonCometProjectileCurve;

    public float crimsonCometJumpScreenShakeIntensity = 1f;
    public float crimsonCometJumpScreenShakeDuration = 0.1f;

    public float crimsonCometScreenShakeIntensity = 1f;
    public float crimsonCometScreenShakeDuration = 0.1f;

    public float[] crimsonCometSpawnPositionsXArray;

    /// <summary>
    /// This field and vengefulFlameDamage have no initializer and start at 0, unlike
    /// hellsFountainDamage, fireFromAboveDamage, scorchingDashDamage and explosiveWingsDamage,
    /// which default to 1.
    /// </summary>
    public int crimsonCometDamage;

    [Header("Lv 4 - Pillar Barrage")]
    public float[] pillarBarrageCooldownArray;

    public float pillarBarrageSpawnHeight = 2;

    public float pillarBarrageMaxPredictDistance = 1;

    public float pillarBarrageInclinedAngle = 40;

    public float pillarBarrageThirdPillarDelay = 0.5f;
    public float pillarBarrageDelayAfterLastPillarToEnd = 1.5f;

    public float pillarBarrageSinglePillarOffsetX = 2f;

    public float pillarBarrageMultiplePillarsOffsetX = 1f;

    /// <summary>
    /// Packs two X values into one Vector2, with -1.7 in x and 1.7 in y by default.
    /// </summary>
    public Vector2 pillarBarrageMinMaxPositionX = new Vector2(-1.7f, 1.7f);

    [Header("Lv 5 - Fire from Above")]
    public float[] fireFromAboveCooldownArray;

    public AnimationCurve fireFromAboveProjectileCurve;

    public float fireFromAboveTargetAheadAddedAngle = 5;

    /// <summary>
    /// Maximum (-60) is numerically greater than Minimum (-120), which leaves a 60-degree span
    /// between them.
    /// </summary>
    public float fireFromAboveMaximumAngle = -60;

    public float fireFromAboveMinimumAngle = -120;

    public float fireFromAboveJumpPower = 1;
    public float fireFromAboveJumpDuration = 1;

    public float fireFromAboveTargetHeight = 4;
    public float fireFromAboveFallDuration = 1;
    /// <summary>
    /// Has no initializer, so it starts at 0, unlike fireFromAboveJumpPower, which starts at 1.
    /// </summary>
    public float fireFromAboveFallPower;

    public float fireFromAboveJumpScreenShakeIntensity = 1f;
    public float fireFromAboveJumpScreenShakeDuration = 0.1f;

    public float fireFromAboveCastScreenShakeIntensity = 1f;
    public float fireFromAboveCastScreenShakeDuration = 0.1f;

    public float fireFromAboveProjectileHitScreenShakeIntensity = 1f;
    public float fireFromAboveProjectileHitScreenShakeDuration = 0.1f;

    public int fireFromAboveDamage = 1;

    [Header("Lv 6 - Scorching Dash")]
    public float[] scorchingDashCooldownArray;

    public float scorchingDashDuration = 1;

    /// <summary>
    /// Appears in the Inspector under the Lv 6 - Scorching Dash header.
    /// </summary>
    public float[] searingSpearsCooldownArray;

    public float scorchingDashInterruptionMultiplier = 0.9f;

    /// <summary>
    /// Both shake values start at 0 in a new asset, as do the hallucinate and explosive-wings shake
    /// fields.
    /// </summary>
    public float scorchingDashShakeIntensity;
    public float scorchingDashShakeDuration;

    public float[] scorchingDashFirePillarsPositions1;

    public float[] scorchingDashFirePillarsPositions2;

    public float[] scorchingDashFirePillarsIntervals;

    public int scorchingDashDamage = 1;

    public Vector2 scorchingDashSpawnPositionsX = new Vector2(-4.5f, 4.5f);

    public Vector2 scorchingDashFourthPhasePillarPosition = new Vector2(0f, -0.5f);

    public float searingSpearsFourthPhaseSpearHeight = 4f;
    public float searingSpearsFourthPhaseSpearOffsetX = 4f;

    [Header("Lv 7 - Blackout")]

    public float debuffAttacksDelayBetween = 3;

    public float blackoutMaxPlayerDistanceToDebuff = 2;

    public float blackoutFailedCooldownRefundMultiplier = 0.5f;

    public float blackoutAntecipationHeight = 0.25f;

    public float blackoutActivationAddedScale = 1f;

    public float blackoutAntecipationCircleScale = 4f;

    public float blackoutAntecipationGrowDuration = 0.6f;

    public float blackoutActivationGrowDuration = 0.8f;

    public float blackoutSolidCircleMaxScale = 30;

    public float blackoutSolidCircleGrowDuration = 0.6f;

    public float blackoutDebuffDuration = 7;

    /// <summary>
    /// Packs intensity in x (0.07) and duration in y (0.2), whereas most shakes here use two
    /// separate floats.
    /// </summary>
    public Vector2 blackoutShakeIntensityAndDuration = new Vector2(0.07f, 0.2f);

    [Header("Lv 8 - Teleport Explosion")]

    public float[] teleportExplosionCooldownArray;

    public float[] teleportExplosionCooldownMultiplierPerPhase;

    public float teleportOutOfScreenPositionY = -10;

    public GameObject teleportExplosionEffects;
    public float teleportExplosionObjHeight = -1;

    public float teleportExplosionBossTimeToReturn = 2;

    public Vector2 teleportExplosionShakeIntensityAndDuration = new Vector2(0.1f, 0.3f);

    [Header("Lv 9 - Hallucinate")]

    public float[] hallucinateCooldownArray;

    public GameObject hallucinateDebuffPlayerVFX;

    public float hallucinatePlayerSpeedScale = 0.7f;

    public float hallucinateMaximumDistanceForDebuff = 2f;

    /// <summary>
    /// The default is negative (-0.2), unlike the other hallucinate distance limits.
    /// </summary>
    public float hallucinateMaxBackDistanceForDebuff = -0.2f;

    public float hallucinateMaximumHeightForDebuff = 2f;

    public float hallucinateDebuffDuration = 10f;
    public float hallucinateShakeIntensity;
    public float hallucinateShakeDuration;

    public float hallucinateEffectFreezeTimeMultiplier = 0.15f;

    public float hallucinateEffectFreezeTimeDuration = 0.15f;

    [Header("Lv 10 - Fourth Phase")]

    public int fourthPhaseMinLvToUse = 10;

    public Vector2 fourthPhaseHudStartAndEndHeight = new Vector2(-617f, -646.9f);

    public float fourthPhaseHudMoveDuration = 0.8f;

    public float fireFromAboveFourthPhaseAddedAngle = 30f;

    public float crimsonCometFourthPhaseSpeedMultiplier = 1.3f;

    public float searingSpearsFourthPhaseSpearDelay = 0.2f;

    #endregion
    #region VFX / SFX

    [Header("VFX References")]
    public Vector2 redExecutionOffsets = new Vector2(0, 0);

    public GameObject energyBallPrefab;

    public Gradient energyBallFlamesGradient;

    /// <summary>
    /// A Color with no initializer starts as (0, 0, 0, 0), fully transparent black, so this colour
    /// and the other uninitialized colours below draw nothing until set.
    /// </summary>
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

    public float explosiveWingsFirstShakeIntensity;

    public float explosiveWingsFirstShakeDuration;

    public float explosiveWingsSecondShakeIntensity;

    public float explosiveWingsSecondShakeDuration;

    public float[] secondExplosiveWingsPillarsPositions;

    #endregion
    #region PROJECTILES

    [Header("Explosive Wings / Fire Pillars")]

    public int explosiveWingsDamage = 1;
    public float explosiveWingsFreezeDuration = 0.1f;

    public float firePillarHeight = 3.5f;
    public float firePillarMinX = -4.8f;
    public float firePillarMaxX = 4.8f;

    public float firePillarShakeIntensity = 0.1f;
    public float firePillarShakeDuration = 0.7f;

    public float firePillarMaxDelay = 0.7f;

    #endregion

    #region SPECIAL ATTACK - JADE PROJECTILES

    public int jadeProjectileMinLayerOrder = 100;

    #endregion

}
