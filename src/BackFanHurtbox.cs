/*
 * Receives hits on the back-fan NPC and tells apart blows that land on the fan from blows
 * elsewhere on the body. TakeHit acts only while CanTakeHit is set: it plays the hit effects,
 * marks HasTakenHit and passes the fan-hit result to BackFanScript.TookHit.
 */
using UnityEngine;

public class BackFanHurtbox : MonoBehaviour, IDamageable
{
    #region VARIABLES

    [SerializeField] private BackFanScript backFan;
    [SerializeField] private Collider2D hurtBox;
    [SerializeField] private HitEffectsScript hitEffects;
    [SerializeField] private Collider2D fanHurtbox;

    public bool HasTakenHit { get; set; }

    public bool CanTakeHit { get; set; }

    #endregion VARIABLES

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (CanTakeHit)
        {
            hitEffects.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hurtBox, attackerCollider,
                HitEffectsScript.TargetType.NoEffectTarget);
            HasTakenHit = true;
            backFan.TookHit(CheckIfAttackWasBlocked(attackerCollider));
        }
    }

    /// <summary>
    /// Returns true when the point of hurtBox nearest the attacker collider's center lies inside
    /// fanHurtbox. A null attacker counts as not hitting the fan.
    /// </summary>
    public bool CheckIfAttackWasBlocked(Collider2D attackerCollider)
    {
        if (attackerCollider != null)
        {
            Vector2 closestPoint = hurtBox.ClosestPoint(attackerCollider.bounds.center);

            if (IsInside(fanHurtbox, closestPoint))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return false;
    }

    private bool IsInside(Collider2D c, Vector3 point)
    {
        return (Vector3)c.ClosestPoint(point) == point;
    }
}
