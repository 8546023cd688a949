/*
 * Holds Boss Blue attack tuning as a ScriptableObject asset edited in the inspector: cooldown
 * arrays, animation curves, particle and object prefabs, and damage, timing, distance, shake,
 * sorting order and color values. It has no methods, so code holding a reference reads the public
 * fields straight from whichever asset is assigned. Every field here also exists in BossBlueData
 * with the same name and default. The two are separate assets, so a value edited in one is not
 * seen through the other.
 */
using UnityEngine;

// WHY HAVE THIS SCRIPT?
// This way, I can select the actual data file in the inspector without needing to remove it from the gameObject
// in the inspector and drag the new BossBlueData object to the gameObject

[CreateAssetMenu(fileName = "BossBlueAttacksData", menuName = "Data/BossBlue Data/Attacks Data")]
public class BossBlueAttacksData : ScriptableObject
{
    /// <summary>
    /// Header only draws a label above the next field in the inspector and changes nothing in the
    /// saved data. Cooldown array lengths come from the asset, and nothing here checks them, so
    /// reading past the end throws IndexOutOfRangeException.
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

    /// <summary>
    /// Match cooldown arrays by field name, not by header number: the Dive section holds
    /// bossBlueAtk4CooldownArray and the Spear - Tornado section below holds
    /// bossBlueAtk3CooldownArray.
    /// </summary>
    [Header("Attack 4: Dive")]

    public float[] bossBlueAtk4CooldownArray;

    [Header("Attack 5: Spear - Tornado")]

    public float[] bossBlueAtk3CooldownArray;

    public AnimationCurve spearTornadoPullCurve;
    public GameObject spearTornadoSlashParticles;

    /// <summary>
    /// Dash Cut comes before Wind Draft here, while BossBlueData swaps their attack numbers. The
    /// field names still match one to one.
    /// </summary>
    [Header("Attack 6: Dash Cut")]

    public float[] bossBlueAtk5CooldownArray;

    public GameObject dashCutWorldParticles;

    public AnimationCurve dashCutCurve;

    [Header("Attack 7: Wind Draft")]

    public float[] bossBlueAtk6CooldownArray;

    public AnimationCurve windDraftCurve;

    /// <summary>
    /// The phantom cut and Loyal Army object references show under the Wind Draft heading only
    /// because no new header comes before them.
    /// </summary>
    public GameObject phantomCutsMarkObj;
    public GameObject phantomCutObj;

    public GameObject loyalArmyStatueObj;

    #region Stats
    /// <summary>
    /// Initializers only fill a newly created or reset asset. Existing assets keep their saved
    /// values, so changing a number here leaves them as they are. Every stat down to the Phantom
    /// Cuts heading is drawn under this Sword Draw label.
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

    public int dashCutDamage = 1;

    public float windDraftSpeedY = 10f;
    public float windDraftSpeedXMultiplier = 0.1f;
    public float windDraftDuration = 0.2f;
    public float windDraftShakeIntensity = 0.1f;
    public float windDraftShakeDuration = 0.3f;

    [Header("Attack 8: Phantom Cuts")]
    public int phantomCutsMarkDamage = 1;

    public int phantomCutsMinLvToUse = 8;
    public float phantomCutsDelayBetweenDamages = 0.1f;
    public int phantomCutsMaxStacks = 4;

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

    public float loyalArmyPredictDistance = 1f;

    public float loyalArmySwordShakeIntensity = 0.1f;
    public float loyalArmySwordShakeDuration = 0.3f;

    public float loyalArmyStatueShakeIntensity = 0.1f;
    public float loyalArmyStatueShakeDuration = 0.3f;

    public int loyalArmyFirstRowOrder = 10;
    public int loyalArmySecondRowOrder = 10;
    public int loyalArmyThirdRowOrder = 10;

    /// <summary>
    /// All three layer colors default to opaque white, with every channel at 1.
    /// </summary>
    public Color loyalArmyFirstLayerColor = new Color(1f, 1f, 1f, 1f);
    public Color loyalArmySecondLayerColor = new Color(1f, 1f, 1f, 1f);
    public Color loyalArmyThirdLayerColor = new Color(1f, 1f, 1f, 1f);

    #endregion
}
