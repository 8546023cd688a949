/*
 * Stores the tuning for the purple boss as a ScriptableObject asset: general stats, effect prefabs
 * and colors, arena bounds and mechanism timings, then one group of values per attack. It has no
 * methods; other code only reads these values. CreateAssetMenu lets designers create an instance
 * from the editor's Assets create menu. The field initializers only seed a newly created asset.
 * Once an asset is saved, its serialized Inspector values are what runs.
 */
using UnityEngine;


/// <summary>
/// newBossPurpleData is the file name the editor proposes when an asset is created from this menu
/// entry.
/// </summary>
[CreateAssetMenu(fileName = "newBossPurpleData", menuName = "Data/BossPurple Data/Base Data")]
public class BossPurpleData : ScriptableObject
{
    /// <summary>
    /// Header and Space attributes, like the region directives below, only lay out the Inspector
    /// and change no runtime value. This class stores the base HP, the per-level increase and the
    /// current level, which defaults to 4, but never combines them itself.
    /// </summary>
    [Header("General Stats")]
    //General
    public float bossBaseHP = 1000;
    public float bossHPIncreaseByLevel = 100;
    public int bossPurpleCurrentLevel = 4;
    public float baseGravityScale = 1;
    public float healthTimeToReduceSecondaryFill = 1;
    public float healthDelayToReduceSecondaryFill = 1;
    #region Min/Max Array
    /// <summary>
    /// These min and max arrays have no initializer, so a new asset starts with both empty. Nothing
    /// here keeps their lengths equal.
    /// </summary>
    public float[] bossPurpleMinIdleArray;
    public float[] bossPurpleMaxIdleArray;
    #endregion
    

    //VFX
    public AnimationCurve hitFlashAnimationCurve = null;
    /// <summary>
    /// An explicit null is the same as the default; the prefab must be assigned in the asset.
    /// </summary>
    public GameObject energyBallPrefab = null;
    public Gradient energyBallFlamesGradient;
    /// <summary>
    /// Colors given (1, 1, 1, 1) start as opaque white. Color fields with no initializer, such as
    /// energyBallOutGlareColor, start at (0, 0, 0, 0), which is fully transparent black until set.
    /// </summary>
    public Color energyBallColor = new Color(1, 1, 1, 1);
    public Color energyBallOutGlareColor;
    public Color energyBallPulseColor;
    public Color hitFlashColor = new Color(1, 1, 1, 1);
    public Color decoyHitFlashColor = new Color(1, 1, 1, 1);
    public GameObject deathChargingParticles = null;
    public GameObject deathExplosionPrefab = null;
    public Gradient deathExplosionColoredParticlesGradient;
    public Gradient deathExplosionFlamesGradient;
    public Color deathExplosionActionLinesColor;
    public Color deathExplosionRetractingBallColor;
    public Color deathExplosionBallColoredColor;
    public Color deathExplosionRingColoredColor;
    public GameObject bossDeathAfterImage = null;
    public GameObject groundHitEffect = null;
    public GameObject cloudPlatformObj = null;

    /// <summary>
    /// A zero vector by default, so no offset applies until the asset sets one.
    /// </summary>
    [Header("VFX References")]
    //References
    public Vector2 redExecutionOffsets = new Vector2(0, 0);


    [Header("Others")]
    public LayerMask whatIsPlayer;
    public LayerMask layerOnlyBlocksBoss;
    public float groundCheckRaycastLength = 1;
    public float groundChecksDistanceFromCenter = 0.2f;
    public Vector2 platformsToJumpPositionOffset = new Vector2(0, 0);
    public float platformsToJumpXMaxVariation = 1; //Randomize X position some distance based on this variation

    //Arena
    public float purpleArenaMaxHeightForBossMovement = 10f;
    public float purpleArenaMaxWidthForBossMovement = 5f;
    public float purpleArenaMinWidthForBossMovement = -5f;
    public float purpleArenaMinHeightForBossMovement;

    //First Attack Sequence
    public GameObject yellParticles;

    [Header("Purple Arena")]
    //Platform Mechanisms
    public float arenaFirstMechanismsChangeDuration = 2;
    /// <summary>
    /// Empty until filled in the Inspector, like every array in this asset.
    /// </summary>
    public float[] purplePlatformsDropCooldownArray;
    public float arenaDefaultMechanismSpeed = 2;
    public Vector2 arenaFirstPlatformDropDelay = new Vector2(1, 3); //Random Value
    public float purplePlatformsDroppedDuration = 3; //How much time platforms will stay dropped

    //Platform Drop Mechanism
    public float arenaPlatformDropMechanismsMultiplier = 24;
    public float arenaPlatformDropMechanismsTimeToChange = 0.3f; //How many time to change multiplier when during PlatformDrop Mechanisms
    public float arenaPlatformDropMechanismsDuration = 3; //How long will PlatformDrop Mechanisms last

    //Arena Trap
    public Vector2 arenaTrapBossPosition = new Vector2(0, 0);
    public Vector2 arenaTrapSpringPositionOffsets = new Vector2(0, 0);
    public float arenaTrapJumpBaseDuration = 1.5f;
    public float arenaTrapJumpAddedDistanceMultiplier = 0.1f; //Added duration based on distance for the spring jump
    public float arenaTrapSpringJumpDuration = 0.3f;
    public float arenaTrapSpringJumpHeight = 1;
    public float arenaTrapSpringShakeIntensity;
    public float arenaTrapSpringShakeDuration;
  

    /// <summary>
    /// The decoy section starts with its cooldown array, which is also empty on a new asset.
    /// </summary>
    [Space(8)]
    [Header("Attack 0: Decoy")]
    //Cooldown
    public float[] bossPurpleAtk0CooldownArray;
    public GameObject bossPurpleDecoyPrefab = null;


    //VFX
    public GameObject decoySummonSmoke;
    public GameObject decoyDeathSmoke;

    //Behaviour
    public float decoyFirstIdleDuration = 0.5f;
    public float decoyFirstDelayToTakeHit = 0.3f;

    //Stats
    public float decoyHealth = 51;
    /// <summary>
    /// The decoy's health and resistance are floats, while its intro attack damage is an int.
    /// decoyLifeDuration holds two numbers, 14 and 16 by default, in one Vector2.
    /// </summary>
    public float decoyBowDamageResistance = 14;
    /// <summary>
    /// An int count, 2 by default.
    /// </summary>
    public int bossPurpleDecoyMaxNumber = 2;
    public float decoyIdleLockTimeMultiplier = 1.5f;
    public int decoyIntroAttackDamage = 1;
    public Vector2 decoyLifeDuration = new Vector2(14, 16);

    //Decoy Jump
    public float decoyJumpMinTargetDistance = 3;
    public float decoyJumpPower = 1;
    public float decoyJumpBaseDuration = 1;
    public float decoyJumpDurationMultiplier = 1;


    #region FileS for attack Files

    /// <summary>
    /// The surrounding region groups the attack sections from Attack 1 through Attack 10; it has no
    /// effect on serialization.
    /// </summary>
    [Space(8)]
    [Header("Attack 1: Dung Throw")]
    //VFX    
    public GameObject dungProjectileObj = null;
    public GameObject dungProjectileTrail = null;
    public GameObject dungGroundEffect = null;
    /// <summary>
    /// Sprite array, empty until sprites are dragged in.
    /// </summary>
    public Sprite[] dungGroundEffectSpriteArray;

    //Behaviour
    public float dungProjectileAddedCooldown = 1.5f;
    public float dungProjectileSpawnDistanceFromAux = 1;
    /// <summary>
    /// The default angle limits are symmetric around zero, from -70 to 70.
    /// </summary>
    public float dungProjectileMaxAngle = 70;
    public float dungProjectileMinAngle = -70;
    public float dungProjectileSpeed = 15;
    public float dungTrailSpeed = 10;
    public float dungTrailDuration = 0.5f;
    public float dungProjectileMaxDuration = 2;

    //Stats
    public float dungProjectileScreenShakeIntensity = 1;
    public float dungProjectileScreenShakeDuration = 0.1f;
    public int dungProjectileDamage = 1;



    /// <summary>
    /// Bamboo Strike keeps no cooldown array of its own, only an added cooldown value.
    /// </summary>
    [Space(8)]
    [Header("Attack 2: Bamboo Strike")]
   
    //Addded to regularCooldown
    public float bambooStrikeAddedCooldown = 0.5f;



    //Behaviour
    public float bambooStrikeTargetMinimumXDistanceFromLast = 1f;

    //Boss Jump
    public float bambooStrikeJumpPower = 1;
    public float bambooStrikeJumpDuration = 0.6f;
    public float bambooStrikeJumpDurationMultiplier = 0.15f;
    public float bambooStrikeJumpDurationMultiplierForAttack = 0.9f;

    //Stats
    public int bambooStrikeDamage = 1;
    public Vector2 bambooStrikeOffsetsFromPlayer = new Vector2(1.5f, 0.3f);
    /// <summary>
    /// A list of candidate X offsets with no default entries.
    /// </summary>
    public float[] bambooStrikePossibleXOffsetsArray;


    [Space(8)]
    [Header("Attack 3: Decoy Attack - Barrel")]
    //VFX
    public GameObject purpleBarrelObj = null;


    //Behaviour
    public float purpleBarrelAddedCooldown = 10;
    public float barrelSpeed = 10;
    

    //Stats
    public int barrelNumberOfCollisionsToBreak = 3;
    /// <summary>
    /// Barrel damage and the collision count are ints; the minimum height is a float.
    /// </summary>
    public int barrelDamage = 1;
    public float barrelMinHeightFromTarget = 2;

    //ScreenShake
    public float barrelShakeIntensity;
    public float barrelShakeDuration;


    /// <summary>
    /// The cooldown array in this section carries Atk5 in its name, and the one under Attack 5
    /// carries Atk4. Headers are only Inspector labels, so other code refers to the field name.
    /// </summary>
    [Space(8)]
    [Header("Attack 4: Little Bombs")]

    //Cooldown
    public float[] bossPurpleAtk5CooldownArray;

    //VFX
    public float[] bombsAnimationSpeedPerLv;
    /// <summary>
    /// Per-level speeds, with no entries by default.
    /// </summary>
    public GameObject bombsObj = null;

    //Behaviour
    public float bombsBoundsMaxHeight = 10;
    public float bombsBoundsMinHeight = 0;
    public float bombsBoundsMaxWidth = 5;
    public float bombsBoundsMinWidth = -5;
    public float bombsPlatformsLength = 3;
    /// <summary>
    /// These four platform heights have no initializer and stay 0 until set.
    /// </summary>
    public float bombsFloorHeight;
    public float bombsLowerPlatformsHeight;
    public float bombsMiddlePlatformHeight;
    public float bombsUpperPlatformsHeight;
    public float bombsRotationSpeedDuringAir = 10;
    public float bombsRotationSpeedBeforeExploding = 20;
    public float bombsMaxRandomDistanceMultiplierFromTargetX = 0.2f;
    public float bombsBaseAirTimeDuration = 1;

    //Bombs Air Tween
    public float bombsBaseAirTweenPower = 1;
    public float bombsAirTimeDistanceAddedTimeMultiplier = 0.1f;

    //Bombs Antecipation
    public float bombsAntecipationMovementAddedHeight = 1;
    public float bombsAntecipationMovementTweenPower = 1;
    public float bombsAntecipationMovementDuration = 0.5f;

    //Stats
    public int bombsMinimumNumber = 3;
    /// <summary>
    /// The defaults give a range of 3 to 5 bombs. The class does not enforce that the minimum stays
    /// at or below the maximum.
    /// </summary>
    public int bombsMaximumNumber = 5;
    public int bombsDamage = 1;

    //Screen Shake
    public float bombsShakeIntensity;
    /// <summary>
    /// Both shake values default to 0.
    /// </summary>
    public float bombsShakeDuration;


    [Space(8)]
    [Header("Attack 5: Arena Trap - Stakes")]
    //Cooldown
    public float[] bossPurpleAtk4CooldownArray;
    public float[] arenaTrapStakesActivationCooldownArray;

    //Behaviour
    public float arenaTrapStakesHealthMultiplierToUse = 0.3f;
    /// <summary>
    /// The delays are floats in the same units as the other durations in this asset.
    /// </summary>
    public float arenaTrapStakesAttackBaseDelay = 0.5f;
    public float arenaTrapStakesDelayForStakesStart = 1;
    public float arenaTrapStakesMaxNearDistance;

    //Stakes to attack
    public int arenaTrapStakesTotalNumberOfStakesFirstActivation = 10;
    /// <summary>
    /// The first activation and later activations have separate totals, both 10 by default.
    /// </summary>
    public int arenaTrapStakesTotalNumberOfStakes = 10;
    public int arenaTrapStakesTotalNumberOfStakesNearTarget = 2;

    
    //Stats
    public int arenaTrapStakesDamageToDecoy = 50;
    public int arenaTrapStakesDamageToBoss = 50;
    /// <summary>
    /// A per-level count list, empty on a new asset.
    /// </summary>
    public int[] arenaTrapStakesCountByLv;
    /// <summary>
    /// Unlike the other damage ints in this asset, which start at 1 or more, this one has no
    /// initializer and starts at 0.
    /// </summary>
    public int arenaTrapStakesDamage;

    //Stakes Movement
    public float arenaTrapStakesMechanismsMultiplier = 15;
    public float arenaTrapStakesMechanismsTimeToChange = 2; //How many Seconds to change multiplier when during ArenaTrap Mechanisms
    public float arenaTrapStakesShakeDelay = 0.7f;

    //Screen Shake
    public float arenaTrapStakesShakeIntensity;
    public float arenaTrapStakesShakeDuration;


    /// <summary>
    /// Acrobatics has two cooldown arrays: one for the whole attack and one for its spin attacks.
    /// </summary>
    [Space(8)]
    [Header("Attack 6: Acrobatics")]
    //Cooldown
    public float[] bossPurpleAtk6CooldownArray;
    public float[] acrobaticsSpinAttackCooldownArray;
    public float acrobaticsDelayForFirstSpinAttack = 1.5f;
    public float acrobaticsDelayAfterLastSpinkAttack = 1.5f;

    //Behaviour
    public int acrobaticsNumberOfAttacks = 4;

    public float acrobaticsHeightOffsetFromTarget = -1;
    /// <summary>
    /// No initializer, so the minimum Y target starts at 0, while the maximum defaults to 10.
    /// </summary>
    public float acrobaticsMinYTarget;

    public float acrobaticsBaseHeight = 5;
    public float acrobaticsBaseDistanceX = 10;
    public float acrobaticsBaseDuration = 2;
    public float acrobaticsDurationIncreaseMultiplier = 0.3f;
    

    public float acrobaticsMaxYTarget = 10;
    public float acrobaticsMaxYTargetRandomVariation = 1;
    public float acrobaticsMaxYTargetCurrentPosVariation = 4;
    public float acrobaticsSpinAttackFollowPlayerDuration = 1;

    //VFX
    public GameObject acrobaticsSpinAttackObj;

    //Stats
    public int acrobaticsSpinAttackDamage;

    //Screen Shake
    public float acrobaticsBounceScreenShakeIntensity = 1;
    public float acrobaticsBounceScreenShakeDuration = 0.1f;


    [Space(8)]
    [Header("Attack 7: Decoy Attack - Jet Pistol")]
    //Cooldown
    public float[] bossPurpleAtk7CooldownArray;

    //VFX
    public GameObject jetPistolDisappearParticles;
    public GameObject jetPistolAppearParticles;
    public GameObject jetPistolWindParticles;

    //Behaviour
    public int jetPistolDamage = 1;
    /// <summary>
    /// A Vector2 of offsets, 3 and 3 by default.
    /// </summary>
    public Vector2 jetPistolOffsetsFromTarget = new Vector2(3, 3);
    public float purpleDisruptingSmokeMinHeightToActivate = 1;
    public float purpleDisruptingSmokeMinCenterDistance = 5.4f;
    public float purpleDisruptingSmokeCooldown = 2;
    public float purpleDisruptingSmokePushSpeed = 5;
    public float purpleDisruptingSmokePushDuration = 0.3f;
    public float purpleDisruptingSmokeSpawnX = 4.7f;
    public float purpleDisruptingSmokeYOffsetFromPlayer;
    public GameObject purpleDisruptingSmokeObj;


    //Screen Shake
    public Vector2 jetPistolScreenShakeIntensityAndDuration = new Vector2(0.1f, 0.2f);


    /// <summary>
    /// This section's cooldown array is named with Atk9, and Attack 9's section uses Atk8.
    /// </summary>
    [Space(8)]
    [Header("Attack 8: Arena Trap - Mega Crusher")]
    //Cooldown
    public float[] bossPurpleAtk9CooldownArray;

    //VFX
    public GameObject megaCrusherObj;

    //Behaviour
    public float megaCrusherDelayForFirstUse = 3;
    /// <summary>
    /// The two X limits default to -2 and 2.
    /// </summary>
    public float megaCrusherZone1LimitX = -2;
    public float megaCrusherZone2LimitX = 2;
    public float megaCrusherFallSpeed = 15;
    public float megaCrusherRiseSpeed = 5;
    public float megaCrusherDroppedDuration = 1;
    public float megaCrusherDroppedDurationBroken = 1;
    public float megaCrusherTimeToPlatformRiseAgain = 5;

    //Stats
    public int megaCrusherDamageFall = 2;
    public float megaCrusherPlayerDamageDelay = 1; //How long the player has to be on top of megaCrusher to take damage
    /// <summary>
    /// The default heights rise from the floor at -0.5 through the lower lateral platforms at 2.2,
    /// the central platform at 4.9 and the upper lateral platforms at 7.6, up to the spawn height
    /// of 16.
    /// </summary>
    public float megaCrusherLateralPlatformsHeightUpper = 7.6f;
    public float megaCrusherLateralPlatformsHeightLower = 2.2f;
    public float megaCrusherCentralPlatformHeight = 4.9f;
    public float megaCrusherFloorHeight = -0.5f;
    public float megaCrusherSpawnHeight = 16;
    public float megaCrusherHeightFromPlatformsToRiseDefault = 2.5f; //Addded to DroppedHeight variable
    public float megaCrusherHeightFromPlatformsToRiseOverclock = 2;  //Addded to DroppedHeight variable

    public float megaCrusherAntecipationHeight = 7;
    /// <summary>
    /// Spawn X positions, with no entries by default.
    /// </summary>
    public float[] megaCrusherSpawnsX;

    //ScreenShake
    public float megaCrusherDropPlatformShakeIntensity = 0.1f;
    public float megaCrusherDropPlatformShakeDuration = 0.15f;
    public float megaCrusherHitFloorShakeIntensity = 0.15f;
    public float megaCrusherHitFloorShakeDuration = 0.5f;

    //Predict
    public float megaCrusherMaxPredictDistance = 2;
    public float megaCrusherMaxPredictSpeed = 4.5f;

    //Mechanisms
    public float megaCrusherMechanismsAddedMultiplier = 30;
    public float megaCrusherMechanismsTimeToChange = 1;

    public GameObject megaCrusherAntecipationObj;
    public GameObject megaCrusherPlatformHitObj;
    /// <summary>
    /// Both level thresholds, 8 here and 10 for overclock, are above the default
    /// bossPurpleCurrentLevel of 4.
    /// </summary>
    public int megaCrusherMinLvToUse = 8;


    /// <summary>
    /// Holds the Atk8-named cooldown array.
    /// </summary>
    [Space(8)]
    [Header("Attack 9: Decoy Attack - Elephant Gun")]
    //Cooldown
    public float[] bossPurpleAtk8CooldownArray;

    //VFX
    public GameObject elephantGunPushParticles;
    public GameObject elephantGunHitWallParticles;
    public GameObject elephantGunWindParticles;

    //Behaviour
    public float elephantGunHitWallPosX = 5.83f;
    public float elephantGunInterruptedCooldown = 3;

    //Push
    public float elephantGunPushSpeed = 10;
    public float elephantGunPushDuration = 0.5f;
    

    //Stats
    public int elephantGunDamage = 2;
    public Vector2 elephantGunOffsetsFromTargetToUse = new Vector2(3, 0);

    //Screen Shake
    public Vector2 elephantGunScreenShakeIntensityAndDuration = new Vector2(0.15f, 0.3f);
    /// <summary>
    /// The second shake Vector2 defaults to 0.15 and 0.5.
    /// </summary>
    public Vector2 elephantGunHitWallShakeIntensityAndDuration = new Vector2(0.15f, 0.5f);


    /// <summary>
    /// This is the last section in the region.
    /// </summary>
    [Space(8)]
    [Header("Attack 10: Arena Trap - Overclock")]
    //OverclockZone
    public int overclockMinLvToUse = 10;
    public float overclockCameraHoverDuration = 3;
    public float overclockDelayToActivate = 1;
    public float overclockDefaultMechanismsMultiplier = 20;
    public float overclockDefaultMechanismsChangeTime = 1;
    #endregion
    
}
