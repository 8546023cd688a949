/*
 * Holds tuning values and asset references for the orange boss as one Unity ScriptableObject
 * asset, created from the Data/BossOrange Data/Base Data menu. It has no methods; every value is a
 * public serialized field, read by whatever holds a reference to the asset. Field initializers
 * only seed a newly created or reset asset, after which the values saved in the asset win, so
 * editing a default here does not change assets that already exist. The Inspector groups fields
 * under the nearest Header declared above them, so grouping follows declaration order rather than
 * the region names.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "newBossOrangeData", menuName = "Data/BossOrange Data/Base Data")]
public class BossOrangeData : ScriptableObject
{
    /// <summary>
    /// Has no initializer, so a new asset starts at level 0; as a plain field on a shared asset, a
    /// value written to it in Play mode inside the Editor stays in the asset after play stops.
    /// </summary>
    public int bossOrangeCurrentLevel;
    [Header("General Stats")]
    public float bossBaseHP = 1000;
    public float bossHPIncreaseByLevel = 100;
    public float shieldBaseHealth = 50;
    public float shieldHealthIncreaseByLevel = 50;
    /// <summary>
    /// The idle arrays have no initializer and start empty on a new asset, so their lengths and
    /// entries come entirely from what is set in the Inspector.
    /// </summary>
    public float[] bossOrangeMinIdleArray;
    public float[] bossOrangeMaxIdleArray;
    public float bossOrangeIdleAfterBreakMultiplier = .1f;
    public float baseGravityScale = 1;
    public float healthTimeToReduceSecondaryFill = 1;
    public float healthDelayToReduceSecondaryFill = 1;
    /// <summary>
    /// new Color(1f, 1f, 1f, 1f) is opaque white; the two hit flash colors below use the same
    /// default.
    /// </summary>
    public Color energyBallColor = new Color(1f, 1f, 1f, 1f);
    public AnimationCurve hitFlashAnimationCurve;
    public Color hitFlashColor = new Color(1f, 1f, 1f, 1f);
    public Color shieldHitFlashColor = new Color(1f, 1f, 1f, 1f);
    /// <summary>
    /// Prefab and object references such as this start as null on a new asset and must be assigned
    /// in the Inspector.
    /// </summary>
    public GameObject deathChargingParticles;
    public GameObject energyBallPrefab;
    public Gradient energyBallFlamesGradient;
    /// <summary>
    /// Color fields without an initializer, like this one and the death explosion colors below,
    /// default to (0, 0, 0, 0), which is fully transparent black until set in the asset.
    /// </summary>
    public Color energyBallOutGlareColor;
    public Color energyBallPulseColor;
    public GameObject deathExplosionPrefab;
    public Gradient deathExplosionColoredParticlesGradient;
    public Gradient deathExplosionFlamesGradient;
    public Color deathExplosionActionLinesColor;
    public Color deathExplosionRetractingBallColor;
    public Color deathExplosionBallColoredColor;
    public Color deathExplosionRingColoredColor;
    public GameObject bossDeathAfterImage;
    public GameObject playerDodgeInterruptParticles;
    public GameObject bossShieldHitEffect;
    public GameObject bossShieldHitParticles;
    public GameObject vfxOrangeWaterObj;
    public GameObject orangeRockObjs;
    public GameObject bossShieldBreakParticles;
    public GameObject particlesParentObj;
    public float movementSpeed = 3;
    public float movementMaxDuration = 2;
    public float floorHeight = 1;
    public float orangeGuardBreakDamageOnBossMultiplier = 1.5f;
    public float bossOrangeShieldHitShakeIntensity = .1f;
    public float bossOrangeShieldHitShakeDuration = .1f;
    public float minDistanceFromWalls = 2;
    public float introSurgeShieldDelay = 1.5f;
    public float introLickDelayAfterShieldSurge = 1.0f;

    [Header("VFX References")]
    public Vector2 redExecutionOffsets = new Vector2(0f,0f);
    public Vector2 frenzyScreamParticlesOffsets = new Vector2(0f, 0f);
    public Vector2 frenzyJumpParticlesOffsets = new Vector2(0f, 0f);
    public Vector2 shieldPressParticlesOffsets = new Vector2(0f, 0f);
    public Vector2 shockwaveParticlesOffsets = new Vector2(0f, 0f);
    public Vector2 wallParticlesOffsets = new Vector2(0f, 0f);

    [Header("Others")]
    public LayerMask whatIsPlayer;
    public LayerMask whatIsGround;
    public float groundCheckRaycastLength = 1f;
    public float wallDistanceCheckRaycastLength = 5f;
    public float playerIsAboveBossMaxDistance = 1.5f;
    public float playerAboveBossHeightDifference = 1.7f;
    public float playerBelowBossHeightDifference = 1f;
    public int upBashDamage = 1;
    public float shieldBreakShakeIntensity = 1f;
    public float shieldBreakShakeDuration = 1f;
    public float playerDodgeOnShieldStunDuration = 0.3f;
    public float playerDodgeOnShieldPushSpeed = 5f;
    public float playerDecoyTouchShieldKnockbackSpeed = 5f;
    public float stepShakeIntensity = .2f;
    public float stepShakeDuration = .2f;

    #region Attack 0 - Up Bash
    [Header("Attack 0: Devastating Bash")]
    public float[] bossOrangeAtk0CooldownArray;
    /// <summary>
    /// The bool attack flags have no initializer and start false on a new asset.
    /// </summary>
    public bool bossOrangeAttack0;
    public float orangeBashPushSpeed = 1;
    public float orangeBashPushDuration = .5f;
    public float orangeBashScreenShakeIntensity = 1;
    public float orangeBashScreenShakeDuration = 1;
    /// <summary>
    /// Vector2 fields without an initializer, such as this one and the shockwave offsets below,
    /// start at (0, 0).
    /// </summary>
    public Vector2 orangeWaterVfxOffsets;
    #endregion

    #region Attack 1 - Shockwave
    [Header("Attack 1: Shockwave")]
    public float[] bossOrangeAtk1CooldownArray;
    public bool bossOrangeAttack1;
    public float orangeShockwaveProjectileSpeed = 5;
    public int orangeShockwaveProjectileDamage = 1;
    public float orangeShockwaveScreenShakeIntensity = 1;
    public float orangeShockwaveScreenShakeDuration = 1;
    public Vector2 orangeShockwaveAuxOffsets;
    public Vector2 orangeShockwaveRocksOffsets;
    public Vector2 orangeShockwaveAfterWaveAuxOffsets;
    public Vector2 orangeShockwaveVfxRockParticlesOffsets;
    #endregion

    #region Attack 2 - Shield Press
    [Header("Attack 2: Whiskers Pressure")]
    public int whiskersMinLvToUse = 3;
    public int shieldPressMinLvToUse = 2;
    public int shieldPressMissedUpBashsToUse = 2;
    public float shieldPressRiseTime = .5f;
    public float shieldPressRiseHeight = 2;
    public float shieldPressRiseMaxDistanceForward = 2;
    public float shieldPressMinDistanceFromWall = 1;
    public float shieldPressRiseArcHeight = .5f;
    public float shieldPressWaitTimeToFall = .3f;
    public float shieldPressFallTime = .3f;
    public float orangeShieldPressScreenShakeIntensity = .1f;
    public float orangeShieldPressScreenShakeDuration = 1f;
    public float shieldPressPushSpeed = 15f;
    public float shieldPressPushDuration = .1f;
    public Vector2 orangeShieldPressJumpWaterOffsets;
    public Vector2 orangeShieldPressWaveOffsets;
    /// <summary>
    /// Because the next Header is declared after these two fields, the Inspector shows
    /// bossOrangeAtk3CooldownArray and bossOrangeAttack3 under the Attack 2 heading, while the
    /// Attack 3 heading begins at bossOrangeAtk2CooldownArray.
    /// </summary>
    public float[] bossOrangeAtk3CooldownArray;
    public bool bossOrangeAttack3;
    [Header("Attack 3: Shield Press")]
    public float[] bossOrangeAtk2CooldownArray;
    public bool bossOrangeAttack2;
    #endregion

    #region Attack 4 - Collapse
    [Header("Attack 4: Collapse")]
    public int collapseMinLvToUse = 4;
    public float[] bossOrangeAtk4CooldownArray;
    /// <summary>
    /// Another array without an initializer, starting empty until sized in the Inspector, like the
    /// other cooldown arrays in this asset.
    /// </summary>
    public float[] collapseProjectileSpawnDelayArray;
    public bool bossOrangeAttack4;
    public GameObject orangeCollapseProjectile;
    public GameObject orangeCollapseClapWind;
    public Vector2 orangeFeetWaterOffsets;
    public float collapseClapStunDuration = .3f;
    public float collapseDuration = 6.3f;
    public float timeAfterCollapseEndsToLowerShield = 1;
    public float collapseBossHealthMultiplierToUse = .7f;
    /// <summary>
    /// The collapse area limits default to a span centred on zero, -5.2 to 5.2, which is 10.4 units
    /// wide; saltArenaLimitsX below defaults to -5 to 5.
    /// </summary>
    public float collapseSpawnAreaXmin = -5.2f;
    public float collapseSpawnAreaXmax = 5.2f;
    public float collapseProjectileMinDistanceFromLast = 3f;
    public float collapseProjectileTargetedDistanceFromPlayer = .7f;
    public float collapseObjStartSpeed = 8;
    public float collapseObjStartAngularVelocity = 70;
    public float orangeCollapseClapScreenShakeIntensity = .2f;
    public float orangeCollapseClapScreenShakeDuration = 1.5f;
    public float orangeCollapseScreenShakeIntensity = .1f;
    public float orangeCollapseScreenShakeDuration = 8f;
    public float orangeCollapseRockScreenShakeIntensity = .1f;
    public float orangeCollapseRockScreenShakeDuration = .15f;
    public float orangeCollapseFeetWaterPushVelocity = 5;
    public float orangeCollapseFeetWaterPushDuration = .1f;
    public int collapseProjectileMaxNumberOfMisses = 3;
    public int collapseObjDamageToPlayer = 1;
    public int collapseObjDamageToBoss = 30;
    /// <summary>
    /// No initializer, so this damage value is 0 until set in the asset, unlike the two damage
    /// values above.
    /// </summary>
    public int collapseObjDamageToBossShield;
    #endregion

    #region Attack 5 - Meteor
    [Header("Attack 5: Meteor")]
    public float[] bossOrangeAtk5CooldownArray;
    public bool bossOrangeAttack5;
    public GameObject meteorProjectile;
    public int meteorDamage = 2;
    public float meteorFallSpeed = 10;
    public float meteorMinDistanceFromWall = 6;
    public float bossOrangeMeteorShakeIntensity = .1f;
    public float bossOrangeMeteorShakeDuration = .1f;
    #endregion

    #region Attack 6 - Frenzy
    [Header("Attack 6: Frenzy")]
    public int frenzyMinLvToUse = 6;
    public Vector2 frenzyScreamShakeIntensityAndDuration = new Vector2(.1f, .5f);
    #endregion

    #region Attack 7 - Parry
    /// <summary>
    /// These six parry values are declared before the Attack 7 Header, so the Inspector lists them
    /// under the Attack 6: Frenzy heading.
    /// </summary>
    public float parryDefaultHoldDuration = 1;
    public float parryHoldRandomMultiplier = .2f;
    public float parryPushSpeed = 5;
    public float parryPushDuration = .7f;
    public float parryTimeSlowIntensity = .3f;
    public float parryTimeSlowDuration = .6f;
    [Header("Attack 7: Parry")]
    public float[] parryCooldownArray;
    public GameObject parryEffectsObj;
    public int parryMinLvToUse = 8;
    public float parryMinPlayerDistanceToUse = 2.5f;
    #endregion

    #region Attack 8 - Rush
    [Header("Attack 8: Rush")]
    public float[] bossOrangeAtk7CooldownArray;
    public int rushDamage = 2;
    public float rushSpeed = 6;
    public float rushPushSpeed = 6;
    public float rushPushDuration = .7f;
    #endregion

    #region Attack 9 - Passive Collapse
    [Header("Attack 9: Passive Collapse")]
    public int passiveCollapseMinLvToUse = 9;
    /// <summary>
    /// These MinAndMax Vector2 fields have no initializer and start at (0, 0) on a new asset, so
    /// both ends are zero until set.
    /// </summary>
    public Vector2 shockwaveCollapseMinAndMaxRocks;
    public Vector2 shieldPressCollapseMinAndMaxRocks;
    public Vector2 RushCollapseMinAndMaxRocks;
    public Vector2 meteorCollapseMinAndMaxRocks;
    public float shockwaveCollapseDelayBetweenRocks = .1f;
    public GameObject collapseWaveObj;
    public Vector2 shockwaveCollapseWaveOffsets;
    public Vector2 shieldPressCollapseWaveOffsets;
    public Vector2 rushCollapseWaveOffsets;
    public Vector2 meteorCollapseWaveOffsets;
    public int frenzyCollapseNumberOfRocks = 3;
    public Vector2 frenzyCollapseWaveOffsets;
    #endregion

    #region Attack 10 - Salt Throw / Devour
    /// <summary>
    /// Likewise, the salt fields declared before the Attack 10 Header appear under the Attack 9
    /// heading; saltNumberOfDivisions and saltFloorHeight have no initializer and start at 0.
    /// </summary>
    public float[] saltScaleArray;
    public int saltNumberOfDivisions;
    public float[] saltJumpHeightArray;
    public float[] saltJumpDistanceArray;
    public float[] saltJumpDurationArray;
    public GameObject saltObj;
    public GameObject saltHitPlayerObj;
    public float saltFloorHeight;
    [Header("Attack 10: Salt Throw / Devour")]
    public float saltThrowCooldown = 16;
    public float saltMinDistanceFromBoss = 4;
    public Vector2 saltArenaLimitsX = new Vector2(-5, 5);

    public GameObject devourOverlayObj;
    public GameObject devourHitObj;
    public GameObject devourBiteObj;
    public GameObject devourReadyMarkObj;
    public Vector2 devourOverlayPosition = new Vector2(0, 1.24f);
    public Vector2 devourDashShakeIntensityAndDuration = new Vector2(.2f, .5f);
    public Vector2 devourLandShakeIntensityAndDuration = new Vector2(.2f, .5f);
    public float devourDashMaxDistance = 4;
    public float devourDashDurationByDistance = .1f;
    public Vector2 devourDashSlideDistanceAndDuration = new Vector2(1, 2);
    public float devourReadyMarkMaxDistanceToLerp = 1;
    public float devourReadyMarkHeightFromPlayer = 1.5f;
    public float devourReadyMarkFollowSpeed = 3;
    public float devourCooldown = 8;
    public int devourStacksToReady = 3;
    public float devourMaxDistanceToMantainAttempt = 3;
    #endregion
}
