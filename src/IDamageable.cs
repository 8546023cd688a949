using UnityEngine;

/// <summary>
/// Anything an attack can hit. Callers may leave out the hit effect and the attacker's collider.
/// </summary>
public interface IDamageable
{
    bool CanTakeHit { get; set; }
    bool HasTakenHit { get; set; }

    void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect = HitEffectsScript.HitEffect.None, Collider2D attackerCollider = null);
}
