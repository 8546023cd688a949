/*
 * The eruption hitbox of a cyan trap, enabled by the trap when it erupts. When enabled it copies
 * CanDamage into its player gate, so the player can be hit at most once and only if CanDamage was
 * true at that moment, while other characters are hit on every stay callback. ReturnToPool waits 2
 * seconds, then returns the parent trap through the trap's own ReturnToPool.
 */
using UnityEngine;

public class TairaCyanTrapActivation : MonoBehaviour
{
    bool newAttack;

    public bool CanDamage { get; set; }

    private void OnEnable()
    {
        newAttack = CanDamage;
        // Cancels a delayed return left from a previous eruption so a reused trap is not pulled
        // back into the pool shortly after re-enabling.
        CancelInvoke("ActuallyReturnToPool");
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageableComp = collision.GetComponent<IDamageable>();
        if (damageableComp != null)
        {
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
            {
                if (!collision.gameObject.CompareTag("PlayerTag") || newAttack)
                {
                    damageableComp.TakeHit(1, 3, HitEffectsScript.HitEffect.None);
                    if (collision.gameObject.CompareTag("PlayerTag") && damageableComp.HasTakenHit)
                    {
                        // The gate closes only on a registered hit, so an unregistered contact can
                        // still hit later.
                        newAttack = false;
                    }
                }
            }
        }
    }

    public void ReturnToPool()
    {
        // Invoke is looked up by method name, so the string must match ActuallyReturnToPool
        // exactly.
        Invoke("ActuallyReturnToPool", 2);
    }

    private void ActuallyReturnToPool()
    {
        // Skips the return if the trap was deactivated during the 2-second delay.
        if (gameObject.activeInHierarchy)
        {
            GetComponentInParent<TairaCyanTrap>().ReturnToPool();
        }
    }
}
