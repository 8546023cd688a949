/*
 * Defines the main ScriptableObject asset type for the boss. It holds general stats such as base
 * HP and HP added per level, fury settings, colors and gradients for the energy ball and death
 * explosion, VFX prefab references, movement speed, and per-attack groups from Slam to Super Slam.
 * It stores data only and has no methods. Field initializers seed new assets and newly added
 * fields, and saved asset values take precedence afterwards. The attack groups repeat most fields
 * of BossBrownAttacksData, add a few more, and store the super slam shakes differently, but the
 * two assets are edited independently.
 */
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// fileName is only the suggested name for the new asset. The menu path places this entry next to
/// Attacks Data in the same BossBrown Data submenu.
/// </summary>
[CreateAssetMenu(fileName = "newBossBrownData", menuName = "Data/BossBrown Data/Base Data")]
public class BossBrownData : ScriptableObject
{
    [Header("General Stats")]

    public float bossBaseHP = 1000f;
    public float bossHPIncreaseByLevel = 100f;
    /// <summary>
    /// This array has no initializer, so its length and entries come only from the saved asset.
    /// </summary>
    public float[] bossBrownMaxIdleArray;
    /// <summary>
    /// This is a field on a ScriptableObject asset. Any write to it during Play mode in the editor
    /// is kept in the asset and is not reset when play stops.
    /// </summary>
    public int bossBrownCurrentLevel = 4;
    public float baseGravityScale = 1f;

    public float healthTimeToReduceSecondaryFill = 1f;

    public float healthDelayToReduceSecondaryFill = 1f;

    public Color energyBallColor = new Color(1f, 1f, 1f, 1f);
    public AnimationCurve hitFlashAnimationCurve;
    public Color hitFlashColor = new Color(1f, 1f, 1f, 1f);

    public float bossGroundHeight = 0.65f;

    public float stepShakeIntensity = 0.05f;
    public float stepShakeDuration = 0.3f;

    [Header("Others")]

    public LayerMask whatIsPlayer;
    public LayerMask whatIsGround;

    public GameObject energyBallPrefab;
    public Gradient energyBallFlamesGradient;
    public Gradient deathExplosionColoredParticlesGradient;
    public Gradient deathExplosionFlamesGradient;
    /// <summary>
    /// Color fields without an initializer start as all-zero components, which is fully transparent
    /// black, in a new asset until they are set in the inspector.
    /// </summary>
    public Color energyBallOutGlareColor;
    public Color energyBallPulseColor;
    public Color deathExplosionActionLinesColor;
    public Color deathExplosionRetractingBallColor;
    public Color deathExplosionBallColoredColor;
    public Color deathExplosionRingColoredColor;

    [Header("VFX References")]

    public Vector2 redExecutionOffsets = new Vector2(0f, 0f);

    public GameObject deathChargingParticles;
    public GameObject deathExplosionPrefab;
    public GameObject bossDeathAfterImage;


    /// <summary>
    /// No Header precedes this field, so the inspector lists it in the VFX References group.
    /// </summary>
    public float groundCheckRaycastLength = 1f;

    [Header("Basic Movement")]

    public float movementSpeedNormal = 3.75f;

    /// <summary>
    /// No Header precedes this int array, so the inspector shows it in the Basic Movement group
    /// rather than under Fury. Its entries come only from the asset.
    /// </summary>
    public int[] furyFullStackAttacksBeforeBlast;

    [Header("Fury")]

    public float furyStackIdleReduceMultiplier = 0.2f;
    public float furyMaxStacks = 99f;
    /// <summary>
    /// With the defaults, two missed attacks add 66.8 stacks and three add 100.2, which is just
    /// over the 99 set in furyMaxStacks.
    /// </summary>
    public float furyStacksPerMissedAttack = 33.4f;
    public float furyDamageTakenToFuryMultiplier = 0.5f;
    public GameObject rageBlastObj;
    public int rageAttackDamage = 1; // Not the explosion damage.
    public GameObject rageBlastAntecipationObj;
    public float rageBlastKnockbackSpeed = 7f;
    public float rageBlastKnockbackDuration = 1f;
    public Vector2 rageBlastStartShakeIntensityAndDuration = new Vector2(0.07f, 1f);
    public Vector2 rageBlastReleaseShakeIntensityAndDuration = new Vector2(0.2f, 0.7f);

    /// <summary>
    /// This field sits after the Fury fields and before the Lv 1 Header, so this prefab slot
    /// appears at the end of the Fury group in the inspector.
    /// </summary>
    public GameObject slamObj;

    [Header("Lv 1: Slam")]

    public int slamDamage = 1;
    public float slamObjSpawnHeight = 0.888f;
    public float minDistanceFromWall = 3f;
    public float slamJumpDurationNormal = 0.6f;
    public float slamJumpHeight = 3f;
    public float slamJumpMaxDistance = 4f;
    public float slamJumpPredictDistance = 0.5f;
    public float slamCounterMinTargetHeight = 3f;
    public float slamCounterMaxXDistance = 2f;
    public float slamFirstShakeIntensity = 0.1f;
    public float slamFirstShakeDuration = 0.3f;
    public float slamSecondShakeIntensity = 0.2f;
    public float slamSecondShakeDuration = 0.3f;

    [Header("Lv 2: Quick Kick")]

    public float[] bossBrownAtk4CooldownArray;
    public int quickKickDamage = 1;
    public int quickKickWallHitDamage = 1;
    public float quickKickPushDuration = 0.2f;
    public float quickKickPushSpeed = 13f;
    public int playerPushedToWallDamage = 1;
    public float quickKickNearWallCheckLength = 5f;
    public float quickKickShakeIntensity = 0.1f;
    public float quickKickShakeDuration = 0.2f;

    [Header("Lv 3: Crushing Claw")]

    public float[] bossBrownAtk1CooldownArray;
    public int crushingClawDamage = 2;
    public float crushingClawPushDuration = 0.2f;
    public float crushingClawPushSpeed = 13f;
    public float crushingClawYPushMultiplier = 0.3f;
    public float crushingClawShakeIntensity = 0.2f;
    public float crushingClawShakeDuration = 0.3f;
    public AnimationCurve crushingClawCurve;

    /// <summary>
    /// No Header precedes this field, so the inspector lists this monolith pair in the Lv 3
    /// Crushing Claw group, away from the Lv 6 Monolith fields.
    /// </summary>
    public Vector2 monolithRubbleScreenShakeIntensityAndDuration = new Vector2(0.1f, 0.5f);

    [Header("Lv 4: Pushing Stone")]

    public float[] bossBrownAtk3CooldownArray;
    public float pushingStoneMonolithMinDelay = 4f;
    public float pushingStoneMaxTravel = 3f;
    public float pushingStoneTravelSpeed = 15f;
    public float pushingStoneStunDuration = 1f;
    public float pushingStoneMinDistanceFromWalls = 3f;
    public float pushingStoneMinDistanceFromOthers = 5f;
    public float pushingStoneSpawnHeight = -0.5f;
    public float pushingStoneBehindBossDistance = 2f;
    public float pushingStoneBehindTargetDistance = 2f;
    public float pushingStoneBehindTargetMinWallDistance = 3f;
    public float pushingStoneShakeIntensity = 0.2f;
    public float pushingStoneShakeDuration = 0.2f;
    public GameObject pushingStoneObj;
    public AnimationCurve pushingStonePushCurve;

    [Header("Lv 5: Seismic Impact")]

    public float[] bossBrownAtk2CooldownArray;
    public int seismicImpactDamage = 1;
    public float seismicImpactMaxTargetHeight = 3f;
    public float seismicImpactMinReleaseDelay = 0.6f;
    public float seismicImpactMaxReleaseDelay = 2f;
    public float seismicFirstShakeIntensity = 0.2f;
    public float seismicFirstShakeDuration = 0.3f;
    public float seismicSecondShakeIntensity = 0.2f;
    public float seismicSecondShakeDuration = 0.3f;

    public float castAttacksSharedDelay = 2f;

    [Header("Lv 6: Monolith")]

    public float[] bossBrownAtk5CooldownArray;
    public float monolithReleaseDelay = 0.7f;
    public int monolithSurgeDamage = 2;
    public int monolithRubbleDamage = 1;
    public float monolithSurgePushDuration = 0.3f; // player push duration + speed
    public float monolithSurgePushSpeed = 10f;
    public int monolithMaxNumber = 2;
    public float monolithMinDistanceFromWallOrBoss = 2f; 
    public float monolithSpawnBackwardsOffsetX = 1.5f;
    public float monolithSpawnHeight= 0.75f;
    public float monolithMaxRandomDistanceX = 1f; // Between monoliths
    public float monolithHealth = 100f;
    public float monolithMaxDistanceForBossFocus = 4f;
    /// <summary>
    /// Only this type has this field. BossBrownAttacksData's Monolith group lacks it.
    /// </summary>
    public float monolithMaxDistanceForSuperSlam = 5.5f;
    public float monolithDestroyPushingStoneMinDistance = 2f;
    public float monolithFirstShakeIntensity = 0.2f;
    public float monolithFirstShakeDuration = 0.3f;
    public float monolithSecondShakeIntensity = 0.2f;
    public float monolithSecondShakeDuration = 0.3f;
    public GameObject monolithObj;

    [Header("Lv 7: Dust Cloud")]

    public float[] dustCloudCooldownArray;
    public GameObject dustCloudObj;

    [Header("Lv 8: Dive")]

    public float[] diveCooldownArray;
    public float diveUndergroundHeight = -4f;
    public float diveFolllowMaxSpeed = 8f;
    public float diveBurrowDuration = 0.5f; // Movement enter ground
    public float diveRiseDuration = 0.3f; // Movement rise
    public float diveMinTargetDistanceToFollow = 0.5f;
    public float diveMinTargetDistanceToRise = 2f;
    public float diveWallCheckBaseLength = 0.4f;
    public float diveWallCheckMinLength = 1.5f;
    public int diveDamage = 1;
    public Vector2 diveMinMaxFollowTime = new Vector2(2f, 4f);
    public float diveAfterimageSpawnDelay = 0.2f;
    public float diveTargetMaxCompensationDistance = 5f;
    public float diveTargetMaxCompensationAmount = 1.5f;
    public Vector2 arenaLimits = new Vector2(-8f, 8f);
    public Vector2 diveRiseShakeIntensityAndDuration = new Vector2(0.15f, 0.4f);
    public float diveRiseMaxRockBreakDistance = 2f;
    /// <summary>
    /// These two shake pairs and the three effect prefabs below exist only in this type, not in
    /// BossBrownAttacksData's Dive group.
    /// </summary>
    public Vector2 diveEnterGroundShakeIntensityAndDuration = new Vector2(0.1f, 0.3f);
    public Vector2 diveExitGroundShakeIntensityAndDuration = new Vector2(0.15f, 0.5f);

    public AnimationCurve diveAccelerationCurve;
    public AnimationCurve diveDecelerationCurve;
    public GameObject diveAfterimageObj; // Prefab for the after image (dust cloud that rises from the ground)
    public GameObject diveEffectsStart;
    public GameObject diveEffectsLoop;
    public GameObject diveEffectsFinish;

    [Header("Lv 9: Pillar Wave")]

    public float[] pillarWaveCooldownArray;
    public float pillarWaveSpawnHeight = 1f;
    public float pillarWaveSpawnMaxRotationZ = 3f; // For the spawned pillar going left or right from its starting position
    public float pillarWaveSpawnDistanceFromBoss = 2f;
    public float pillarWaveSpawnDistanceFromPillar = 2f; // Between pillars
    public float pillarWaveSpawnDelay = 0.2f;
    public float pillarWaveBuildReleaseDelay = 1f;
    public int pillarWaveMaxNumber = 5;
    public float pillarWaveMinDistanceFromWall = 4f;
    public float pillarWaveMinDistanceFromTarget = 3f;
    public float pillarWaveAddedDistanceToWall = 1.5f;
    public GameObject superSlamPillarObj;
    
    [Header("Lv 10: Super Slam")]

    public float superSlamCooldown = 14f;
    public float superSlamAntecipationRocksCameraOffsetY = 4.6f;
    public int superSlamDamage = 2;
    public float superSlamMinX = -5f;
    public float superSlamMaxX = 5f;
    public float superSlamPushSpeed = 15f;
    public float superSlamPushDuration = 0.1f;
    public float superSlamClimbHeight = 4.3f;
    public float superSlamClimbOffsetX = -0.3f;
    public float superSlamOutScreenPositionY = 10f; // For the animation
    public float superSlamOutScreenJumpDuration = 0.2f;
    public float superSlamDropMaxOffsetX = 2f;
    public float superSlamTrackMinTime = 2f;
    public float superSlamTrackMaxTime = 4f;
    public float superSlamWarningDelay = 0.3f;
    public float superSlamDropDuration = 0.2f;
    public int superSlamPillarDamage = 1;
    public float superSlamPillarFirstAngle = 17f;
    public float superSlamPillarSecondAngle = 70f;
    public float superSlamPillarFirstDelay = 0.3f;
    public float superSlamPillarSecondDelay = 0.3f;
    public Vector2 superSlamPillarFirstOffsets = new Vector2(0f, 0f);
    public Vector2 superSlamPillarSecondOffsets = new Vector2(0f, 0f);
    /// <summary>
    /// Here the super slam shakes are separate intensity and duration floats with non-zero
    /// defaults. BossBrownAttacksData packs them into Vector2 fields that default to zero.
    /// </summary>
    public float superSlamFirstShakeIntensity = 0.2f;
    public float superSlamFirstShakeDuration = 0.3f;
    public float superSlamSecondShakeIntensity = 0.3f;
    public float superSlamSecondShakeDuration = 0.6f;
    public float superSlamPillarShakeIntensity = 0.2f;
    public float superSlamPillarShakeDuration = 0.3f;
}
