/*
 * Lets a piece of armor on an animated statue break once each time it is enabled, either when
 * struck through IDamageable or when the boss bumps into it. Either path marks it broken and calls
 * Break on the statue with a direction.
 */
using UnityEngine;

public class BossBlueAnimatedArmorHurtbox : MonoBehaviour, IDamageable
{
    [SerializeField] private BossBlueAnimatedStatue animatedStatue;
    [SerializeField] private HitEffectsScript hitEffectsScript;
    [SerializeField] private Collider2D hurtbox;
    /// <summary>
    /// Cleared on every enable, so a reused object can break again.
    /// </summary>
    private bool isBroken;
    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    private void OnEnable()
    {
        isBroken = false;
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (!isBroken)
        {
            isBroken = true;
            // The hit effect plays only for the first hit; later hits are ignored.
            hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hurtbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);
            animatedStatue.Break(direction);
        }
    }

    /// <summary>
    /// A bump uses the boss's facing direction for the break, and no hit effect is played.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision) //In case of being bumped from the sides
    {
        if (!isBroken && collision.CompareTag("BossTag"))
        {
            isBroken = true;
            animatedStatue.Break(animatedStatue.bossBlue.FacingDirection);
        }
    }
}
