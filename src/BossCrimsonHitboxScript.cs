/*
 * Body hitbox of the boss: it damages any damageable object on the enemy layer that it overlaps,
 * using the boss's current damage. The player is hit only while NewAttackWithHitbox is set. That
 * flag is cleared after a landed hit, so each attack damages the player at most once.
 */
using UnityEngine;

public class BossCrimsonHitboxScript : MonoBehaviour
{
    private const int enemyLayer = 10;

    private BossCrimson bossCrimson;
    private Collider2D hitbox;

    private void Awake()
    {
        bossCrimson = GetComponentInParent<BossCrimson>();
        hitbox = GetComponent<Collider2D>();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable obj = collision.GetComponent<IDamageable>();
        if (obj != null && collision.gameObject.layer == enemyLayer)
        {
            if (!collision.CompareTag("PlayerTag") || bossCrimson.NewAttackWithHitbox)
            {
                if (collision.gameObject.CompareTag("PlayerTag"))
                {
                    // The hit counts as coming from above when the player's point nearest the
                    // hitbox centre is within 0.01 of the player's top edge.
                    if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }

                // Knockback points away from the x of bossCrimson.aux's transform, not away from
                // this hitbox.
                int direction = (bossCrimson.aux.transform.position.x < collision.transform.position.x) ? 1 : -1;

                obj.TakeHit(bossCrimson.BossCurrentDamage, direction);

                if (collision.gameObject.CompareTag("PlayerTag") && obj.HasTakenHit)
                {
                    bossCrimson.NewAttackWithHitbox = false;
                }
            }
        }
    }
}
