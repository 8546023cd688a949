/*
 * Damages any IDamageable on the character layer that stays in this trigger, using the beetle's
 * current damage and a direction taken from which side of the beetle it is on. Non-player targets
 * are hit on every stay callback. The player is hit only while NewAttack is set, which is cleared
 * once the player registers the hit.
 */
using UnityEngine;

public class BossGreenBigBeetleHitboxScript : MonoBehaviour
{
    [SerializeField] BossGreenBigBeetle greenBigBeetle;
    [SerializeField] private Collider2D hitbox;

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable target = collision.GetComponent<IDamageable>();

        if (target != null)
        {
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && (!collision.gameObject.CompareTag("PlayerTag") || greenBigBeetle.NewAttack))
            {
                if (collision.CompareTag("PlayerTag"))
                {
                    // If the closest point to the hitbox center lies on the player's top edge, the
                    // hit is flagged as coming from above.
                    if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }

                int damage = greenBigBeetle.CurrentDamage;
                int direction;

                if (greenBigBeetle.transform.position.x < collision.transform.position.x)
                {
                    direction = 1;
                }
                else
                {
                    direction = -1;
                }

                target.TakeHit(damage, direction, HitEffectsScript.HitEffect.GuardBreakOnPlayer, hitbox);

                if (collision.CompareTag("PlayerTag") && target.HasTakenHit)
                {
                    greenBigBeetle.NewAttack = false;
                }
            }
        }
    }
}
