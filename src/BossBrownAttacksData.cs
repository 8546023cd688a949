/*
 * Defines a ScriptableObject asset type that only stores tuning values for the boss's attacks,
 * grouped under inspector headers from "Lv 1: Slam" to "Lv 10: Super Slam", with no methods or
 * logic of its own. The values live in the saved asset. Field initializers only seed newly created
 * assets and newly added fields, so changing a default here does not alter assets already saved.
 * Most of these fields also appear, with the same names and defaults, in BossBrownData. The two
 * are separate asset types, so editing one never updates the other.
 */
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Adds an entry under the editor's Create menu at the given path, and fileName is only the
/// suggested name for the new asset. Unity serializes each public field below by its name. Renaming
/// one drops the value saved in existing assets unless a FormerlySerializedAs attribute from
/// UnityEngine.Serialization keeps the old name.
/// </summary>
[CreateAssetMenu(fileName = "BossBrownAttacksData", menuName = "Data/BossBrown Data/Attacks Data")]
public class BossBrownAttacksData : ScriptableObject
{
    /// <summary>
    /// This field is declared before the first Header attribute, so the inspector shows this prefab
    /// slot above the "Lv 1: Slam" label rather than inside that group. It holds no prefab until
    /// one is assigned in the asset.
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
    /// <summary>
    /// AnimationCurve fields have no initializer, so their keys are set in the inspector and saved
    /// with the asset.
    /// </summary>
    public AnimationCurve crushingClawCurve;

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

    /// <summary>
    /// No Header precedes this field, so the inspector lists it at the end of the Lv 5 group.
    /// </summary>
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
    /// <summary>
    /// BossBrownData's Monolith group also has a monolithMaxDistanceForSuperSlam field, which this
    /// type lacks.
    /// </summary>
    public float monolithMaxDistanceForBossFocus = 4f;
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
    /// <summary>
    /// A Vector2 packs two numbers into one inspector entry. This default keeps the first component
    /// (2) below the second (4), as the default min/max float pairs for the seismic release delays
    /// and the super slam track times also do. Nothing in this type enforces that order.
    /// </summary>
    public Vector2 diveMinMaxFollowTime = new Vector2(2f, 4f);
    public float diveAfterimageSpawnDelay = 0.2f;
    public float diveTargetMaxCompensationDistance = 5f;
    public float diveTargetMaxCompensationAmount = 1.5f;
    /// <summary>
    /// The default pair is symmetric, -8 and 8, and the type does not check which component is
    /// larger.
    /// </summary>
    public Vector2 arenaLimits = new Vector2(-8f, 8f);
    public Vector2 diveRiseShakeIntensityAndDuration = new Vector2(0.15f, 0.4f);
    public float diveRiseMaxRockBreakDistance = 2f;
    public AnimationCurve diveAccelerationCurve;
    /// <summary>
    /// BossBrownData's Dive group adds two shake pairs and three effect prefabs that this type does
    /// not have.
    /// </summary>
    public AnimationCurve diveDecelerationCurve;
    public GameObject diveAfterimageObj; // Prefab for the after image (dust cloud that rises from the ground)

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
    /// These three shake entries pack two values into one Vector2 and default to zero in both
    /// components, so a new asset starts with them at zero until they are set. BossBrownData
    /// instead stores its super slam shakes as separate floats with non-zero defaults.
    /// </summary>
    public Vector2 superSlamFirstShakeIntensityAndDuration = new Vector2(0f, 0f);
    public Vector2 superSlamSecondShakeIntensityAndDuration = new Vector2(0f, 0f);
    public Vector2 superSlamPillarShakeIntensityAndDuration = new Vector2(0f, 0f);
}
