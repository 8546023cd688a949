/*
 * Holds Boss Blue base tuning as a ScriptableObject asset, made from the Data/BossBlue Data/Base
 * Data asset menu. It stores per-entry arrays, curves, gradients and colors, prefab and particle
 * references, layer masks, and numeric stats with inspector defaults. It has no methods, so code
 * holding a reference reads the public fields directly. Every field of BossBlueAttacksData also
 * appears here with the same name and default, plus wind draft, afterimage and extra Loyal Army
 * fields. The two assets are edited separately.
 */
using UnityEngine;

// WHY HAVE THIS SCRIPT?
// This way, I can select the actual data file in the inspector without needing to remove it from the gameObject
// in the inspector and drag the new BossBlueData object to the gameObject

[CreateAssetMenu(fileName = "newBossBlueData", menuName = "Data/BossBlue Data/Base Data")]
public class BossBlueData : ScriptableObject
{
    /// <summary>
    /// Array lengths come from the asset, not from code here. An index read past the end throws
    /// IndexOutOfRangeException, so keep each array long enough for every index its readers use.
    /// </summary>
    public float[] bossMaxPosturePerLevel;

    public float[] bossBlueIdleArray;

    public int[] numberOfAttackInComboPerLevel;

    public AnimationCurve hitFlashAnimationCurve;

    /// <summary>
    /// Prefab and particle references stay null until they are set in the asset.
    /// </summary>
    public GameObject energyBallPrefab;
    /// <summary>
    /// A Gradient holds a color ramp over a 0 to 1 range, unlike the single Color fields beside it.
    /// </summary>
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

    public GameObject tornadoWindTrailParticles;
    public GameObject tornadoWaveParticles;

    public GameObject superDashBreakParticles;
    public GameObject superDashDashParticles;

    public GameObject sudokuParticles;

    public GameObject spearThrustParticles;

    public GameObject dashWaveParticles;

    /// <summary>
    /// LayerMask fields are bit masks of the layers ticked in the inspector, so several layers can
    /// be chosen at once.
    /// </summary>
    [Header("Others")]
    public LayerMask whatIsPlayer;
    public LayerMask whatIsGround;

    /// <summary>
    /// Header numbers and array numbers do not line up: Attack 1 holds bossBlueAtk0CooldownArray,
    /// Dive holds Atk4 and Spear - Tornado holds Atk3, so pick arrays by field name.
    /// </summary>
    [Header("Attack 1: Spear - Simple")]

    public float[] bossBlueAtk0CooldownArray;

    public AnimationCurve spearSimpleDashCurve;
    public GameObject spearSimpleParticles;

    [Header("Attack 2: Low Cut")]

    public float[] bossBlueAtk1CooldownArray;

    public AnimationCurve lowCutCurve;

    [Header("Attack 3: High Cut")]

    public float[] bossBlueAtk2CooldownArray;

    public AnimationCurve highCutCurve;

    [Header("Attack 4: Dive")]

    public float[] bossBlueAtk4CooldownArray;

    [Header("Attack 5: Spear - Tornado")]

    public float[] bossBlueAtk3CooldownArray;

    public AnimationCurve spearTornadoPullCurve;
    public GameObject spearTornadoSlashParticles;

    /// <summary>
    /// Wind Draft and Dash Cut carry attack numbers 6 and 7 here, the reverse of
    /// BossBlueAttacksData. In both assets Atk6 still sits with Wind Draft and Atk5 with Dash Cut.
    /// </summary>
    [Header("Attack 6: Wind Draft")]

    public float[] bossBlueAtk6CooldownArray;

    public AnimationCurve windDraftCurve;

    public GameObject windDraftObj;

    [Header("Attack 7: Dash Cut")]

    public float[] bossBlueAtk5CooldownArray;

    public GameObject dashCutWorldParticles;

    public AnimationCurve dashCutCurve;

    /// <summary>
    /// The phantom cut objects and the Loyal Army statue show under the Dash Cut heading only
    /// because no new header comes before them.
    /// </summary>
    public GameObject phantomCutsMarkObj;
    public GameObject phantomCutObj;
    public GameObject phantomCutsAfterimageObj;

    public GameObject loyalArmyStatueObj;

    #region Stats
    /// <summary>
    /// Initializers below are defaults for a newly created or reset asset. Existing assets keep
    /// their saved values, so editing a number here leaves current assets unchanged.
    /// </summary>
    [Header("General Stats")]
    public float bossBaseHP = 1000f;
    public float bossHPIncreaseByLevel = 100f;
    public float hardmodeMaxPostureAddedMultiplier = 1.5f;
    public float playerParryPostureDamage = 100f;
    public float playerHurtMaxPostureRecoverMultiplier = 0.05f;
    public float postureRegenerationTickCooldown = 0.1f;
    public float postureRegenerationDelay = 1f;
    public float postureRegenerationTickPercentage = 0.5f;
    /// <summary>
    /// Because this level lives in a ScriptableObject, everything referencing the asset shares it.
    /// A change made to it during play mode in the editor stays in the asset after play stops.
    /// </summary>
    public int bossBlueCurrentLevel = 4;
    public float baseGravityScale = 1f;
    public Color energyBallColor = new Color(1f, 1f, 1f, 1f);
    public Color hitFlashColor = new Color(1f, 1f, 1f, 1f);
    public float firstIdleDuration = 0.5f;

    /// <summary>
    /// Offsets are 2D x,y pairs. swordDrawWaveParticleOffsets is the only one whose default is not
    /// zero, at 3 on x.
    /// </summary>
    [Header("VFX References")]
    public Vector2 redExecutionOffsets = new Vector2(0f, 0f);
    public Vector2 tornadoWindTrailParticlesOffsets = new Vector2(0f, 0f);
    public Vector2 tornadoWaveParticlesOffsets = new Vector2(0f, 0f);
    public Vector2 superDashBreakParticlesOffsets = new Vector2(0f, 0f);
    public Vector2 superDashDashParticlesOffsets = new Vector2(0f, 0f);
    public Vector2 sudokuParticlesOffsets = new Vector2(0f, 0f);
    public Vector2 spearThrustParticlesOffsets = new Vector2(0f, 0f);
    public Vector2 dashWaveParticlesOffsets = new Vector2(0f, 0f);
    public Vector2 diveWaveParticlesOffsets = new Vector2(0f, 0f);
    public Vector2 swordDrawWaveParticleOffsets = new Vector2(3f, 0f);
    public float bossDefaultY = 0.95f;
    public float groundCheckRaycastLength = 1.0f;
    public float minCameraDistanceToTeleport = 9f;
    public float teleportDistanceFromCamera = 8f;
    public float postureBreakEnterShakeIntensity = 0.4f;
    public float postureBreakEnterShakeDuration = 1f;
    public float postureBreakEnterFreezeMultiplier = 0.15f;
    public float postureBreakEnterFreezeDuration = 0.15f;
    public float postureBreakSudokuShakeIntensity = 0.2f;
    public float postureBreakSudokuShakeDuration = 0.3f;

    [Header("Basic Movement")]

    public float movementSpeed = 3f;

    [Header("Stepback")]

    public float stepBackMaxDistance = 5.5f;
    public float stepBackBaseDuration = 0.1f;
    public float stepBackDurationDistanceMultiplier = 0.1f;

    /// <summary>
    /// Every stat from here down to the Phantom Cuts heading is drawn under this Sword Draw label,
    /// although most of them belong to other attacks.
    /// </summary>
    [Header("Attack 0: Sword Draw")]
    public int swordDrawDamage = 1;

    public int spearSimpleDamage = 2;
    public float spearSimpleStepbackDistance = 3f;

    public int lowCutDamage = 1;

    public int highCutDamage = 1;

    public int diveDamage = 1;
    public float diveRiseHeight = 3.5f;
    public float diveRiseForwardDistance = 0.5f;
    public float diveRiseDuration = 1f;
    public float diveFallDuration = 0.2f;
    public float diveMinFallDistance = 1f;
    public float diveMaxFallDistance = 5f;

    public int spearTornadoDamage = 2;
    public float spearTornadoFloorParticlesSpeedX = 5f;
    public float spearTornadoBaseDuration = 1f;
    public float spearTornadoDurationByDistance = 0.05f;
    public float spearTornadoMaxDuration = 4f;
    public float spearTornadoKnockbackVelocity = 20f;
    public float spearTornadoKnockbackDuration = 0.1f;
    public float spearTornadoKnockbackShakeIntensity = 0.3f;
    public float spearTornadoKnockbackShakeDuration = 0.3f;

    public float windDraftSpeedY = 10f;
    public float windDraftSpeedXMultiplier = 0.1f;
    public float windDraftDuration = 0.2f;
    public float windDraftShakeIntensity = 0.1f;
    public float windDraftShakeDuration = 0.3f;

    public int dashCutDamage = 1;

    [Header("Attack 8: Phantom Cuts")]
    public int phantomCutsMarkDamage = 1;

    public int phantomCutsMinLvToUse = 8;
    public float phantomCutsDelayBetweenDamages = 0.1f;
    public int phantomCutsMaxStacks = 4;
    public float phantomCutsAfterimageTweenDistance = 4f;
    public float phantomCutsAfterimageTweenDuration = 2f;

    [Header("Attack 9: Spear Finisher")]
    public int spearFinisherDamage = 2;

    public float spearFinisherMinDistanceTarget = 4f;
    public int spearFinisherMinLvToUse = 7;

    [Header("Attack 10: Loyal Army")]
    public int loyalArmyMinLvToUse = 10;

    public float loyalArmyStatueMaxDistanceTarget = 6f;
    public float loyalArmyStatueMinDistanceFromBoss = 2f;

    public float loyalArmySwordDropTime = 0.2f;
    public float loyalArmyStatueDropTime = 0.4f;

    public float loyalArmyDelayForSwordDrop = 1f;
    public float loyalArmyDelayForStatueAfterSword = 1f;

    public int loyalArmyDamage = 1;

    public float loyalArmyOutOfScreenHeight = 15f;
    public float loyalArmyJumpTime = 0.7f;

    public float loyalArmySwordGroundHeight = -0.478f;
    public float loyalArmyStatueGroundHeight = 0.377f;

    public float loyalArmyCooldown = 5f;
    public float loyalArmyBossFirstIdleDuration = 4f;
    public float loyalArmyDelayForFirstUse = 1f;

    public float loyalArmyPredictDistance = 1f; // How much the first line of the army will predict the player's speed, to hit him

    /// <summary>
    /// One Vector2 packs two values. By its name, x is the intensity and y the duration, 0.8 and
    /// 0.3 by default.
    /// </summary>
    public Vector2 loyalArmyStatueBreakShakeIntensityAndDuration = new Vector2(0.8f, 0.3f);

    public float loyalArmySwordShakeIntensity = 0.1f;
    public float loyalArmySwordShakeDuration = 0.3f;

    public float loyalArmyStatueShakeIntensity = 0.1f;
    public float loyalArmyStatueShakeDuration = 0.3f;

    /// <summary>
    /// All three rows default to order 10 and all three layer colors below to opaque white, so they
    /// start identical until the asset is edited.
    /// </summary>
    public int loyalArmyFirstRowOrder = 10;
    public int loyalArmySecondRowOrder = 10;
    public int loyalArmyThirdRowOrder = 10;

    public Color loyalArmyFirstLayerColor = new Color(1f, 1f, 1f, 1f);
    public Color loyalArmySecondLayerColor = new Color(1f, 1f, 1f, 1f);
    public Color loyalArmyThirdLayerColor = new Color(1f, 1f, 1f, 1f);

    #endregion
}
