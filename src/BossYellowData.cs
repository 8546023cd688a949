/*
 * Holds tuning numbers, curves, colors and prefab references for one boss as a ScriptableObject
 * asset, with no logic of its own. The field initializers only fill a newly created or reset
 * asset. After that, the values saved in the asset are used. Header attributes group fields in the
 * inspector and have no effect on data.
 */
using UnityEngine;

/// <summary>
/// Adds a Data/BossYellow Data/Base Data entry to the asset creation menu. New assets get the
/// default name newBossYellowData.
/// </summary>
[CreateAssetMenu(fileName = "newBossYellowData", menuName = "Data/BossYellow Data/Base Data")]
public class BossYellowData : ScriptableObject
{
	[Header("General Stats")]
	public float bossBaseHP = 1000;
	public float bossHPIncreaseByLevel = 100;

	public float healthTimeToReduceSecondaryFill = 1;
	public float healthDelayToReduceSecondaryFill = 1;

	public float timeOfWhiteFlashWhenHit = 1.5f;
	/// <summary>
	/// Has no initializer, so a new asset starts at level 0.
	/// </summary>
	public int bossYellowCurrentLevel;

	public float baseMovementDistance = 2;
	public float baseCooldownBetweenMovements = 1;
	public float cooldownBetweenMovementsRandomMultiplier = 0.1f;

	public float randomAngleToAddOrSubtractWhenPersecuting = 15;

	public float playerAddedDistanceToFollowOnY = 2f;

	/// <summary>
	/// Both bounds default to (0, 0), which gives a zero-width range on each axis until they are
	/// set in the inspector.
	/// </summary>
	public Vector2 movementBoundsX = new Vector2(0f, 0f);
	public Vector2 movementBoundsY = new Vector2(0f, 0f);

	/// <summary>
	/// Arrays without an initializer are empty in a new asset until entries are added in the
	/// inspector.
	/// </summary>
	public Vector2[] bossYellowIdleArray;

	/// <summary>
	/// Fields without an initializer, such as these, start at 0.
	/// </summary>
	public float baseGravityScale;
	public float timeForMovement;

	public float maxHoverDistanceY;
	public float maxHoverDistanceX;

	//Levitate stuff
	public float levitateSpeed = 2f;
	/// <summary>
	/// The F suffix is the same as f, so this is an ordinary float of 0.6.
	/// </summary>
	public float levitateHeight = 0.6F;
	public float levitateReturnToZeroDuration = 0.5F;

	//Color
	public Color hitFlashColor = new Color(1, 1, 1, 1);
	public Color energyBallColor = new Color(1, 1, 1, 1);

	//Other animation curve
	public AnimationCurve hitFlashAnimationCurve;

	//VFX references
	public GameObject lightMirrorObj;
	public GameObject energyBallPrefab;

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
	/// A Header labels the field directly after it, so this heading appears above
	/// redExecutionOffsets, below the VFX objects listed earlier.
	/// </summary>
	[Header("VFX References")]
	public Vector2 redExecutionOffsets = new Vector2(0, 0f);

	public float bossIntroFinalPositionY = 2;
	public float bossIntroMoveDuration = 3;
	public float bossIntroDelayToSetRelics = 2;

	public float targetMinDistanceToFace = 1f;

	/// <summary>
	/// A LayerMask defaults to 0, which selects no layers until set.
	/// </summary>
	[Header("Others")]
	public LayerMask whatIsGround;

	[Header("Attack 0: Blink Dash")]
	public float[] blinkCooldownArray;

	public float blinkDamage = 1;

	public float dashBaseDuration = 0.5f;
	public float dashDurationDistanceMultiplier = 0.5f;

	public float dashDurationMultiplierToTrigger = 0.8f;

	public float dashShakeIntensity = 0.3f;
	public float dashShakeDuration = 0.3f;
	public float dashScreenFreezeDuration = 0.1f;

	public float dashReducedDistanceFromTarget = 1f;

	public GameObject dashObj;

	[Header("Attack 1: Homing Shot")]
	public float homingShotDamage = 1;
	public GameObject homingShotProjectile;
	public Vector2 homingShotProjectileOffsets = new Vector2(0, 0);
	public GameObject homingShotAntecipationObj;
	public Vector2 homingShotAntecipationOffsets = new Vector2(0, 0);
	public float homingShotSpeed = 10f;
	public float homingShotRotationSpeed = 50;
	/// <summary>
	/// Has no initializer, so it starts at 0, as does swordSlashRotationIncreaseInRadians.
	/// </summary>
	public float homingShotSpriteRotationIncreaseInRadians;

	[Header("Mirror Atk 1: Reflect")]
	public AnimationCurve mirrorReflectSpeedBoostCurve;
	public float[] mirrorReflectCooldownArray;
	public float mirrorRotateSpeed = 20f;
	public float mirrorInDistanceFromHomingProjectile = 2f;
	public float mirrorDistanceToCheckForProjectileCollisionWalls = 2f;
	public float mirrorHomingProjectileMinAngleToRedirect = 25f;
	public float mirrorHomingProjectileMinDistanceToRedirect = 1.5f;
	public float mirrorReflectTravelDuration = 0.2f;
	public float mirrorReflectMinProjectileMirrorDistToRotate = 0.1f;

	public float mirrorReflectKnockbackDuration = 0.5f;
	public float mirrorReflectKnockbackDistance = 0.5f;
	public float mirrorReflectIgnoreGroundAddedTime = 0.5f;

	[Header("Mirror Atk 2: Laser Beam")]
	public float[] mirrorLaserCooldownArray;
	public float mirrorLaserDamage = 1f;
	public float mirrorLaserAnimationDuration = 1f;
	public float mirrorLaserAimAddedAngle = 0f;
	public float mirrorLaserUpTweenDistance = 1f;
	public float mirrorLaserUpTweenDuration = 1f;
	public AnimationCurve mirrorLaserAimSpeedCurve;

	[Header("Mirror Atk 3: Radiate")]
	public float[] mirrorRadiateCooldownArray;
	public float mirrorRadiateTotalDuration = 4;
	public float mirrorRadiateDelayBetweenDamages = 1;
	public float mirrorRadiateRotationSpeed = 50;
	public float mirrorRadiateIdleTimeMultiplier = 2;

	public Vector2 mirrorRadiatePosition = new Vector2(0, 4.5f);
	public float mirrorRadiateMoveTimeMultiplier = 0.05f;

	[Header("Sword Atk 1: Slash")]
	public float swordHurtMoveDuration = 0.3f;
	public float swordGetAwayFromGroundSpeed = 5f;
	public float swordDamage = 1f;
	public Vector2 swordAfterIntroPosition = new Vector2(0, 0);
	public float swordGetAwayGroundTimeMultiplier = 0.4f;
	public float swordGetAwayAddedDistance = 0.1f;
	public AnimationCurve swordHurtCurve;
	public float[] swordSlashCooldownArray;
	public float swordSlashTravelAddedYDistance = 0.5f;
	public float swordSlashTravelBaseDuration = 0.1f;
	public float swordSlashTravelDistanceMultiplier = 0.01f;
	public float swordSlashRotationSpeed = 100f;
	public float swordSlashRotationIncreaseInRadians;
	public Vector2 swordSlashDistanceFromPlayerToAtk = new Vector2(2.5f, 2f);
	public float swordSlashMinVelocityToAttack = 1f;
	public float swordSlashMaxTravelTime = 3f;
	public AnimationCurve swordSlashTravelCurve;
	public AnimationCurve swordSlashSlowdownCurve;

	[Header("Sword Atk 2: Thrust")]
	public float[] swordThrustCooldownArray;
	public float swordThrustMinDistance = 7f;
	public float swordThrustAimSpeed = 200;
	public float swordThrustAimAddedAngle = 180;
	public float swordThrustTimeMultiplier = 0.05f;
	public GameObject swordThrustHitGroundParticles;

	[Header("Sword Atk 3: Flurry")]
	public float[] swordFlurryCooldownArray;
	public float swordFlurryMinDistance = 5;
	public Vector2 swordFlurrySwordOffsetsFromTarget = new Vector2(0, 0f);
	public GameObject swordFlurryCutObj;

	[Header("Jewels Atk 1: Orbit")]
	public float jewelsOrbitDamage = 1;
	public float jewelsDelayBetweenDamages = 1.5f;
	public float jewelsOrbitRotationVelocity = 1f;
	public float jewelsReattachTimeMultiplier = 0.1f;
	public float jewelsMinDistanceToAttack = 1f;
	public float jewelsDefaultPositionDistanceCenter = 4f;

	public float jewelsHurtMovementDuration = 0.25f;
	public float jewelsHurtDelayToReturn = 0.2f;
	public float jewelsHurtMoveDistance = 2f;

	public AnimationCurve jewelsSawChargeCurve;

	[Header("Jewels Atk 2: Accelerate")]
	public float[] jewelsAccelerateCooldownArray;
	public float jewelsAccelerateOrbitVelocity = 200;
	public float jewelsAccelerateCurveDuration = 4;
	public float jewelsAccelerateTotalDuration = 10;
	public float jewelsAccelerateAfterCurveBounceDuration = 2;
	public float jewelsAccelerateOrbitReturnDuration = 2;
	public float jewelsAccelerateDistanceFromCenter = 1.5f;
	public float jewelsAccelerateMinDistanceToUse = 4;

	[Header("Jewels Atk 3: Ricochet")]
	public float[] jewelsRicochetCooldownArray;
	public float jewelsRicochetSpeed = 10f;
	public float jewelsRicochetTotalDuration = 15f;
	public float jewelsRicochetTimeReturnMultiplier = 0.3f;
	public float jewelsRicochetEndDelayToReturn = 1.5f;
	public float jewelsRicochetCastIdleIncrease = 1.5f;
	public AnimationCurve jewelsRicochetHurtSpeedCurve;

	[Header("Mandala Bombs")]
	public GameObject mandalaBombObj;

	/// <summary>
	/// This field and the count and damage fields below are ints, so the inspector accepts whole
	/// numbers only.
	/// </summary>
	public int mandalaBombMinLvToUse = 10;

	/// <summary>
	/// Each Vector2 here packs two numbers into x and y. The defaults put x below y for both
	/// limits: -8 to 8, and 1 to 5.
	/// </summary>
	public Vector2 mandalaBombArenaLimitsX = new Vector2(-8, 8);
	public Vector2 mandalaBombArenaLimitsY = new Vector2(1, 5);

	public float mandalaBombMinDistanceFromOthers = 2;

	public int mandalaBombsAfterDashCount = 10;
	public float mandalaBombsAfterDashAddedIdle = 1f;

	public float mandalaBombSpawnDelay = 0.1f;

	public int mandalaBombDamage = 1;

	/// <summary>
	/// The only negative scalar default in the asset.
	/// </summary>
	public float outOfScreenHeight = -4.18f;

	public float mandalaFrenzyDuration = 10f;
	public float mandalaFrenzyDelayForMoonExplosion = 1.1f;

	public Vector2 mandalaFrenzyReturnPosition = new Vector2(0, 2.5f);
	/// <summary>
	/// Two values share one Vector2 here, 0.15 in x and 0.7 in y.
	/// mandalaBombShakeIntensityAndDuration uses the same packing.
	/// </summary>
	public Vector2 mandalaFrenzyMoonExplosionShakeIntAndDur = new Vector2(0.15f, 0.7f);

	public float mandalaBigScale = 2f;
	public float mandalaDefaultScale = 1f;
	public float mandalaBigDelayForBossReturn = 1.8f;
	public float mandalaBigDelay = 2f;

	public float mandalaFrenzyDelayToEndIdle = 6f;

	/// <summary>
	/// Defaults to x = 1 and y = 0.15, so x is the larger value, in the order the name gives.
	/// </summary>
	public Vector2 mandalaFrenzyMaxAndMinCastDelay = new Vector2(1, 0.15f);
	public float mandalaFrenzyDelayToUse = 20f;
	public float mandalaFrenzyDelayReduceByLvUnder10 = 1f;

	public Vector2 mandalaBombShakeIntensityAndDuration = new Vector2(0.12f, 0.3f);
}
