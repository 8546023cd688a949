/*
 * Holds the player's tuning as a ScriptableObject asset whose values Unity loads from the asset,
 * so the numbers are edited in the inspector rather than in code. Fields are grouped under
 * inspector headers, and each skill's values sit in a nested serializable class reached through
 * one field of the Skills group. Callers read the values through a reference to the asset;
 * PlayerInAirState, for example, reads coyoteTime, runSpeedMultiplier and
 * playerSlamData.slamMinDelayFromLastJump. Every field is public and writable, so a change made at
 * run time is seen by every object holding the same asset, and in the editor it stays in the asset
 * after play mode ends.
 */
using UnityEngine;

/// <summary>
/// The player's tuning, read by Player, its states and the HUD. Speeds are in units per second and
/// times in seconds. The per-level arrays are indexed by the number of defeated kami (10 kami), and
/// the jade arrays by lost health (0 to 6).
/// </summary>
[CreateAssetMenu(fileName = "newPlayerData", menuName = "Data/Player Data/Base Data")]
public class PlayerData : ScriptableObject
{
    /// <summary>
    /// Headers only group fields in the inspector and change nothing at run time. A field left
    /// unset in the asset keeps the C# default: zero for numbers and vectors, null for object
    /// references.
    /// </summary>
    [Header("Health and Damage Feedback")]
    public int playerMaxHealth;
    public float afterHurtAddedInvulnerability;
    public float damageFreezeTime;
    public Sprite playerHurtSprite;
    public float playerTook1DamageShakeIntensity;
    public float playerTook1DamageShakeDuration;
    public Vector2 playerTook1DamageRumbleIntensity;
    public float playerTook1DamageRumbleDuration;
    public float playerTookMoreDamageShakeIntensity;
    public float playerTookMoreDamageShakeDuration;
    public Vector2 playerTookMoreDamageRumbleIntensity;
    public float playerTookMoreDamageRumbleDuration;
    public float playerFullHpVignetteIntensity;
    public float player2HpVignetteIntensity;
    public float player1HpVignetteIntensity;
    public float playerLowHpVignetteChangeDuration;
    public float playerDeathScreenFreezeAmount;
    public float playerDeathScreenFreezeDuration;
    public Vector2 playerDeathScreenShakeIntensityAndDuration;
    public AnimationCurve variableKnockbackDefaultCurve;

    [Header("Checks")]
    public LayerMask whatIsGround;
    public LayerMask whatIsBoss;
    public LayerMask whatIsBossPlayerCollider;
    public float minimumSpeedYtoTransitionToAirState;
    public float wallCheckLength;
    public float wallJumpCheckLength;
    public float nearBossCheckLength;
    public float headStompDistanceFromTop;
    public Vector2 insideCheckAddedSize;
    public Vector2 insideEnemyPushVector;
    public float globalPushMinSpeedForAnimation;

    [Header("Basic Movement")]
    public float baseGravityScale;
    public float basicMovementSpeed;
    public AnimationCurve basicMovementAccelerationCurve;
    public AnimationCurve basicMovementDecelerationCurve;
    public float basicMovementBoostActivationMultiplierHigh;
    /// <summary>
    /// PlayerInAirState passes this multiplier to BasicMovementPsychicsUpdate on every physics step
    /// while airborne, unless a variable knockback or a boss-collider push is active, so it also
    /// sets how fast the player steers in the air.
    /// </summary>
    public float runSpeedMultiplier;
    public float defaultCameraYOffset;

    [Header("Jump, Wall and Ledge")]
    public float jumpVelocity;
    /// <summary>
    /// Compared against the in-air state's startTime: a jump press is accepted while Time.time is
    /// at most startTime plus this value and JustJumped is false. With 0.1 and a startTime of 5.0,
    /// a press at 5.1 still jumps and one at 5.11 does not.
    /// </summary>
    public float coyoteTime;
    public float wallSlideVelocity;
    public float wallJumpVelocityX;
    public float wallJumpVelocityY;
    public float wallJumpTime;
    public AnimationCurve wallJumpCurve;
    public Vector2 startOffset;
    public Vector2 stopOffset;
    public float dropDownOnPlatformVelocityY;
    public float dropDownOnPlatformDuration;

    [Header("Dodge Roll")]
    public float dodgeRollSpeed;
    /// <summary>
    /// Unity saves each value under its field name, so renaming this or any field here drops the
    /// value stored in existing assets unless the old name is kept with FormerlySerializedAs.
    /// </summary>
    public AnimationCurve NEWdodgeRollCurve;
    public float dodgeRollGravity;

    [Header("Basic Attack")]
    public float basicAttackDamageNeutral;
    public float basicAttackDashSpeed;
    public AnimationCurve basicAttackDashCurve;
    public float basicAttackAirSpeedMultiplier;
    public float basicAttackAirAfterAccelerationTime;
    public float basicAttackCoyoteTimeMultiplier;
    public float basicAttackShakeIntensity;
    public float basicAttackShakeDuration;
    public Vector2 basicAttackHitRumbleIntensity;
    public float basicAttackHitRumbleDuration;

    /// <summary>
    /// In the air, HeadStompState starts when the player's ShouldHeadStomp is true; this is checked
    /// after the slam and before the coyote jump, and it does not need gameplay inputs to be
    /// active.
    /// </summary>
    [Header("Head Stomp")]
    public float headStompVelocityY;
    public AnimationCurve headStompCurve;
    public float headStompStunTime;
    public float headStompAfterHurtSpeedMultiplier;
    public float headStompPurpleStakesSpeedMultiplier;
    public float headStompShakeIntensity;
    public float headStompShakeDuration;
    public Vector2 headStompRumbleIntensity;
    public float headStompRumbleDuration;

    [Header("Fox State and Inbetween")]
    public float foxStateMovementSpeedMultiplier;
    public float foxStateFastRunSpeedMultiplier;
    public float foxStateRunTimeToStartExiting;
    public float[] inbetweenPointsOfInterestPositions;
    public float inbetweenStartDistanceFromPointOfInterest;
    public GameObject inbetweenRippleStep;
    public GameObject inbetweenRippleIdle;
    public Vector2 inbetweenRipplesOffset;

    [Header("Intro Clap and Npc Summon")]
    public float firstClapChargeTime;
    public float firstClapShakeIntensity;
    public float firstClapShakeDuration;
    public GameObject clapParticlesObj;
    public int npcCurrencyToSummon;

    [Header("Fight Levels")]
    public int[] bossFightLevelSequenceArray;
    public int[] demoFightLevelSequenceArray;
    public float[] hardModeBossHealthMultipliers;

    /// <summary>
    /// An unset Color is (0, 0, 0, 0), fully transparent black, so these colors show nothing until
    /// they are set in the asset.
    /// </summary>
    [Header("Colors")]
    public Color whiteColor;
    public Color[] skillColorArray;

    /// <summary>
    /// An asset can keep references only to other assets, so the GameObject fields here and in the
    /// skill classes point to prefabs rather than to objects in a scene.
    /// </summary>
    [Header("VFX")]
    public GameObject skillNotAvailableObj;
    public GameObject vFXplayerChargedSkillsObj;
    public GameObject vFXplayerScytheSkillObj;
    public GameObject vFXplayerSpearSkillObj;
    public GameObject vFXplayerEnterArenaStarEffect;
    public GameObject vFXplayerGameOverParticles;
    public GameObject vFXplayerTookHitPulses;
    public Vector2 vFXplayerTookHitSplashSpawnPointOffset;
    public GameObject vFXbasicAttackHitCircle;
    public GameObject vFXbasicAttackHitCut;
    public GameObject vFXbossTookHitBlackParticlesObj;
    public GameObject vFXbossTookHitBlackRingsObj;
    public GameObject vFXbossTookHitPurpleParticlesObj;
    public GameObject vFXbossTookHitPurpleRingsObj;
    public GameObject vFXheadStompStandart;
    public GameObject vFXdodgeSmoke;
    public Vector2 vFXdodgeSmokeOffset;
    public GameObject vFXdodgeWater;
    public GameObject vFXdodgeRing;
    public Vector2 vFXdodgeRingOffset;
    public GameObject vFXsmokeRun;
    public Vector2 vFXsmokeRunOffset;
    public GameObject vFXsmokeJumpUp;
    public Vector2 vFXsmokeJumpUpOffset;
    public float vFXsmokeJumpUpAddedAngleIfMoving;
    public GameObject vFXsmokeLanding;
    public Vector2 vFXsmokeLandingOffset;
    public GameObject vFXsmokeWallSlide;
    public Vector2 vFXsmokeWallOffset;
    public GameObject vFXsmokeWallJump;
    public Vector2 vFXsmokeWallJumpOffset;
    public GameObject waterSplashRun;
    public Vector2 waterSplashRunOffset;
    public GameObject waterSplashJump;
    public Vector2 waterSplashJumpOffset;

    /// <summary>
    /// Unity creates an instance for each of these serializable class fields when it loads the
    /// asset, so they are not null even if never edited, though their own fields start at zero or
    /// null.
    /// </summary>
    [Header("Skills")]
    public PlayerScytheData playerScytheData;
    public PlayerBowData playerBowData;
    public PlayerShieldData playerShieldData;
    public PlayerDecoyData playerDecoyData;
    public PlayerRetaliationData playerRetaliationData;
    public PlayerSpearData playerSpearData;
    public PlayerFlashData playerFlashData;
    public PlayerPetalsData playerPetalsData;
    public PlayerSlamData playerSlamData;
    public PlayerRegenerationData playerRegenerationData;

    /// <summary>
    /// [System.Serializable] is what lets Unity save these values inside the PlayerData asset and
    /// show them as a foldout; without it playerScytheData would not be saved. In the air, the
    /// scythe attack replaces the basic attack when PlayerHasScytheReady is true.
    /// </summary>
    [System.Serializable]
    public class PlayerScytheData // RED
    {
        public float scytheDamage;
        public float[] scytheExecutionThresholdPerLv;
        public float scytheGroundSpeed;
        public AnimationCurve scytheGroundDashCurve;
        public Vector2 scytheAirSpeedVector;
        public AnimationCurve scytheAirDashCurve;
        public Color playerMaterialColorScytheReady;
        public GameObject scytheHitEffectObj;
        public GameObject scytheExecutionPrefabObj;
        public Vector2 scytheExecutionMarkOffsetsOnPlayer;
        public float scytheShakeIntensity;
        public float scytheShakeDuration;
        public Vector2 scytheCastRumbleIntensity;
        public float scytheCastRumbleDuration;
        public Vector2 scytheHitRumbleIntensity;
        public float scytheHitRumbleDuration;
        public Vector2 scytheReadyRumbleIntensity;
        public float scytheReadyRumbleDuration;
        public int scytheUsagePointsExecute;
    }

    /// <summary>
    /// In the air, with CYAN unlocked, BowState starts once the current charged skill is cyan and
    /// the basic attack input is no longer held; the charge time is reset first.
    /// </summary>
    [System.Serializable]
    public class PlayerBowData // CYAN
    {
        public float bowSkillChargeTime;
        public float bowDamage;
        public GameObject bowProjectile;
        public float bowProjectileSpeed;
        public AnimationCurve bowRecoilCurve;
        public float bowShakeIntensity;
        public float bowShakeDuration;
        public Vector2 bowShootRumbleIntensity;
        public float bowShootRumbleDuration;
        public int bowUsagePointsHit;
    }

    [System.Serializable]
    public class PlayerShieldData // ORANGE
    {
        public int shieldMaxEnergy;
        public int shieldMediumBrokenEnergy;
        public int shieldAlmostBrokenEnergy;
        public float shieldBreakRechargeDelay;
        public float shieldParryWindowTime;
        public int shieldDirectionWithoutBlock;
        public GameObject shieldHitObject;
        public GameObject shieldGuardBreakObject;
        public Vector2 shieldEffectOffsetsNeutral;
        public Vector2 shieldEffectOffsetsUp;
        public float shieldBlockKnockbackSpeed;
        public float shieldBlockKnockbackDuration;
        public float shieldBlockFreezeIntensity;
        public float shieldBlockFreezeDuration;
        public float shieldBlockShakeIntensity;
        public float shieldBlockShakeDuration;
        public Vector2 shieldBlockRumbleIntensity;
        public float shieldBlockRumbleDuration;
        public float shieldParryKnockbackSpeed;
        public float shieldParryKnockbackDuration;
        public float shieldParryFreezeIntensity;
        public float shieldParryFreezeDuration;
        public float shieldParryShakeIntensity;
        public float shieldParryShakeDuration;
        public float guardBreakKnockbackSpeed;
        public float guardBreakKnockbackDuration;
        public float shieldBreakStunTime;
        public float shieldBreakShakeIntensity;
        public float shieldBreakShakeDuration;
        public Vector2 shieldBreakRumbleIntensity;
        public float shieldBreakRumbleDuration;
        public int shieldUsagePointsDefend;
    }

    /// <summary>
    /// The decoy is chosen the same way as the bow but is checked ahead of it: a purple charged
    /// skill, PURPLE unlocked and the basic attack input released start DecoyState.
    /// </summary>
    [System.Serializable]
    public class PlayerDecoyData // PURPLE
    {
        public float decoySkillChargeTime;
        public GameObject decoyObj;
        public float decoyFullDuration;
        public float decoyRollDuration;
        public float decoyJumpSpeed;
        public AnimationCurve decoyBallMovementCurveX;
        public float decoyBallMovementStartSpeedY;
        public float decoyDamageTick;
        public GameObject purpleDecoyVfxObj;
        public Vector2 purpleDecoyVfxSpawnOffsets;
        public GameObject purpleHitEffectObj;
        public float decoySpawnShakeIntensity;
        public float decoySpawnShakeDuration;
        public float decoyAttackShakeIntensity;
        public float decoyAttackShakeDuration;
        public Vector2 decoyRumbleIntensity;
        public float decoyRumbleDuration;
        public int decoyUsagePointsCast;
        public int decoyUsagePointsHit;
    }

    [System.Serializable]
    public class PlayerRetaliationData // JADE
    {
        /// <summary>
        /// Each of these arrays is read by index, so it needs an entry for every index a caller can
        /// pass, which for the lost-health range 0 to 6 is seven; a shorter array throws
        /// IndexOutOfRangeException at the missing index.
        /// </summary>
        public float[] retaliateNewPlayerBasicAttackDamageArray;
        public GameObject retaliateProjectileObj;
        public AnimationCurve[] jadeProjectileMovementCurve;
        public AnimationCurve jadeProjectileFadeCurve;
        public float[] retaliateProjectileDamageArray;
        public int[] retaliateProjectileHitEffectArray;
        public float[] retaliateProjectileScaleArray;
        public Vector3[] retaliateShakeValuesArray;
        public GameObject jadeHitEffectObj;
        public GameObject jadeTookHitObj;
        public float retaliateSkillGemActivationDuration;
        public int retaliateUsagePointsHitPerStack;
    }

    [System.Serializable]
    public class PlayerSpearData // BLUE
    {
        public int spearMaxChargesAmount;
        public float spearDamage;
        public AnimationCurve spearDashCurve;
        public GameObject spearWindVfx;
        public GameObject spearHitEffectObj;
        public float spearFreezeTimeDuration;
        public float spearStartShakeIntensity;
        public float spearStartShakeDuration;
        public float spearHitShakeIntensity;
        public float spearHitShakeDuration;
    }

    /// <summary>
    /// With YELLOW unlocked and no petals borrowed time active, a dodge-roll press in the air
    /// starts DashState if PlayerHasBlinkReady is true; otherwise the skill-not-available effect
    /// plays, unless the player is falling close to the ground.
    /// </summary>
    [System.Serializable]
    public class PlayerFlashData // YELLOW
    {
        public float dashCooldown;
        public float dashDamage;
        public AnimationCurve dashCurve;
        public float blinkDuration;
        public float blinkMaxDistance;
        public float blinkNearGroundMaxDistance;
        public GameObject blinkOrbObj;
        public float blinkFreezeTimeDuration;
        public float blinkShakeIntensity;
        public float blinkShakeDuration;
        public float blinkAddedInvulnerabilityDuration;
        public int blinkUsagePointsDodge;
    }

    /// <summary>
    /// While PetalsBorrowedTimeIsActive is true, PlayerInAirState starts neither the air dash nor
    /// the slam.
    /// </summary>
    [System.Serializable]
    public class PlayerPetalsData // PINK
    {
        public float petalsBaseDuration;
        public float petalsLostDurationPerHit;
        public float petalsAddedInvulnerabilityTime;
        public float petalsEnterSlowIntensity;
        public float petalsEnterSlowDuration;
        public float petalsFirstShakeIntensity;
        public float petalsFirstShakeDuration;
        public float petalsSecondShakeIntensity;
        public float petalsSecondShakeDuration;
        public GameObject petalsParticlesAntecipationObj;
        public GameObject petalsParticlesBurstObj;
        public GameObject petalsParticlesObj;
        public GameObject petalsParticlesEndObj;
        public int petalsUsagePointsRevenge;
    }

    [System.Serializable]
    public class PlayerSlamData // BROWN
    {
        /// <summary>
        /// With BROWN unlocked, jump plus the down modifier starts ImpactState only once Time.time
        /// reaches TimeOfLastJump plus this delay; with 0.25 and a jump at 3.0, the slam is allowed
        /// from 3.25 on.
        /// </summary>
        public float slamMinDelayFromLastJump;
        public AnimationCurve slamCurve;
        public float slamMinDistanceYToDamage;
        public float slamDamage;
        public GameObject slamDamageObj;
        public Vector2 slamObjOffsets;
        public float slamWeakFreezeTimeDuration;
        public float slamWeakShakeIntensity;
        public float slamWeakShakeDuration;
        public float slamStrongFreezeTimeDuration;
        public float slamStrongShakeIntensity;
        public float slamStrongShakeDuration;
        public int slamUsagePointsHit;
        public int slamUsagePointsHyperArmor;
        public float hyperArmorInvulnerabilityTime;
        public GameObject hyperArmorEffects;
        public float hyperArmorAfterimageDuration;
        public float hyperArmorAfterimageStartAlpha;
        public Vector2 hyperArmorStartAndEndScale;
    }

    [System.Serializable]
    public class PlayerRegenerationData // GREEN
    {
        public GameObject regenerationObj;
        public Vector2 regenerationObjOffsets;
        public float regenerationCooldown;
        public float regenerationPrepareDuration;
        public float regenerationStartDelay;
        public float regenerationAfterPrepareDuration;
        public int regenerationHealAmount;
        public int regenerationUsagePointsHeal;
    }
}
