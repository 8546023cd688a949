/*
 * Deals contact damage from the pink boss's own body hitbox to anything on the character layer
 * that has IDamageable. Non-player targets are hit on every stay frame, but the player is hit only
 * while BossPink.NewAttackWithHitbox is set, and a hit the player accepts clears that flag, so
 * each attack lands once until the boss sets it again. In SecondDeathRage the hit uses guard
 * break, and the boss's RageStompsToUse drops when the player takes damage.
 */
using UnityEngine;

public class BossPinkHitboxScript : MonoBehaviour
{
    BossPink bossPink;
    Collider2D hitbox;

    private void Awake()
    {
        bossPink = GetComponentInParent<BossPink>();
        hitbox = GetComponent<Collider2D>();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageableComponent = collision.GetComponent<IDamageable>();

        if (damageableComponent != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
        {
            if (!collision.CompareTag("PlayerTag") || bossPink.NewAttackWithHitbox)
            {
                if (collision.gameObject.CompareTag("PlayerTag"))
                {
                    // Counted as a downward hit when the contact is at the player's top edge, or
                    // whenever the boss is in its Attack3 state.
                    if (collision.ClosestPoint(hitbox.bounds.center).y >= (collision.bounds.center.y + collision.bounds.extents.y - 0.01f) || bossPink.BossPinkSM.CurrentState == bossPink.BossPinkAttack3) //Inside area is centermax.y - 0.01f or so. We check if touching or above. (The last bit is for the backflip, only)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }

                int directionToHit;
                // Side comes from the boss's aux transform: a target at or left of it is hit with
                // -1, a target to its right with 1.
                if (bossPink.aux.transform.position.x >= collision.transform.position.x) //Negative is left.
                {
                    directionToHit = -1;
                }
                else
                {
                    directionToHit = 1;
                }

                if (bossPink.SecondDeathRage)
                {
                    damageableComponent.TakeHit(bossPink.BossCurrentDamage, directionToHit, HitEffectsScript.HitEffect.GuardBreakOnPlayer, null);
                }
                else
                {
                    damageableComponent.TakeHit(bossPink.BossCurrentDamage, directionToHit, HitEffectsScript.HitEffect.None, null);
                }

                if (collision.gameObject.CompareTag("PlayerTag") && damageableComponent.HasTakenHit)
                {
                    bossPink.NewAttackWithHitbox = false;

                    if (bossPink.SecondDeathRage)
                    {
                        if (bossPink.Player.HasTakenDamage)
                        {
                            bossPink.RageStompsToUse--;
                        }
                    }
                }
            }
        }
    }
}
