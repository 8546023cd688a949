/*
 * Applies the yellow boss's current damage and effect to anything damageable on the character
 * layer that stays inside this trigger, reading the values from the parent BossYellow. The player
 * is hit at most once per attack, because NewAttackWithHitbox gates the hit and is cleared as soon
 * as the player reports HasTakenHit.
 */
using UnityEngine;

public class BossYellowHitboxScript : MonoBehaviour
{
    private BossYellow bossYellow;
    private Collider2D hitbox;

    private void Awake()
    {
        bossYellow = GetComponentInParent<BossYellow>();
        hitbox = GetComponent<Collider2D>();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageable = collision.GetComponent<IDamageable>();
        if (damageable != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer) //Check if can be hit and is player layer
        {
            // Non-player targets are hit on every physics step they stay inside.
            if (!collision.CompareTag("PlayerTag") || bossYellow.NewAttackWithHitbox) //Player can only take 1 hit
            {
                if (collision.gameObject.CompareTag("PlayerTag"))
                {
                    // True when the player's closest point to the hitbox centre is on their top
                    // edge, within 0.01, meaning the hit lands from above.
                    if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }

                int direction;
                // Example: aux at x 5 and the target at x 3 gives -1; equal x also gives -1.
                if (bossYellow.aux.transform.position.x >= collision.transform.position.x)
                {
                    direction = -1;
                }
                else
                {
                    direction = 1;
                }

                damageable.TakeHit(bossYellow.BossCurrentDamage, direction, bossYellow.BossCurrentEffect, null);

                if (collision.gameObject.CompareTag("PlayerTag"))
                {
                    if (damageable.HasTakenHit)
                    {
                        bossYellow.NewAttackWithHitbox = false; //For single hit attack abilities (deactivated by Impulse)
                    }
                }
            }
        }
    }
}
