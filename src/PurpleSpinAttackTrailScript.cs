/*
 * Damaging trail of the boss's spin attack: on each physics step it hits IDamageables on the
 * character layer and pushes them away from the trail's X. The player is hit once per enable,
 * while other targets are hit on every step they overlap. ReturnToPool fires the main boss's
 * animator trigger and sends the object back to the pool.
 */
using UnityEngine;

public class PurpleSpinAttackTrailScript : MonoBehaviour
{
    private bool newAttack;

    private void OnEnable()
    {
        newAttack = true;
    }

    public void ReturnToPool()
    {
        BossPurple.mainBossPurple.Anim.SetTrigger("trigger");
        BossPurple.mainBossPurple.ReturnObjectToPool(gameObject);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageable = collision.GetComponent<IDamageable>();

        if (damageable != null)
        {
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
            {
                if (!collision.CompareTag("PlayerTag") || newAttack)
                {
                    if (collision.CompareTag("PlayerTag"))
                    {
                        // Contact at the top of the player's bounds, within a 0.01 tolerance,
                        // flags the hit as downward.
                        if (collision.ClosestPoint(transform.position).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                        {
                            GameMaster.EnemyDownwardsHitOnPlayer = true;
                        }
                    }

                    int hitDirection;

                    // A trail at or to the right of the target pushes it left (-1).
                    if (transform.position.x >= collision.transform.position.x)
                    {
                        hitDirection = -1;
                    }
                    else
                    {
                        hitDirection = 1;
                    }

                    damageable.TakeHit(BossPurple.mainBossPurple.bossPurpleData.acrobaticsSpinAttackDamage, hitDirection);

                    if (collision.CompareTag("PlayerTag") && damageable.HasTakenHit)
                    {
                        newAttack = false;
                    }
                }
            }
        }
    }
}
