/*
 * Applies a vengeful spirit's attack to whatever it overlaps. On each physics step of overlap with
 * a damageable object on the character layer, it calls TakeHit with the spirit's damage. The
 * direction points away from the hitbox centre. Non-player targets are hit on every overlap step;
 * the player is hit only until one hit registers per enable.
 */
using UnityEngine;

public class VengefulSpiritHitbox : MonoBehaviour
{
    /// <summary>
    /// Reset on each enable, so each activation of the hitbox can hurt the player once.
    /// </summary>
    private bool newAttack;

    [SerializeField] private Collider2D hitbox;
    [SerializeField] private VengefulSpiritScript vengefulSpirit;

    private void OnEnable()
    {
        newAttack = true;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable victim = collision.GetComponent<IDamageable>();

        if (victim != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && (!collision.gameObject.CompareTag("PlayerTag") || newAttack))
        {
            if (collision.gameObject.CompareTag("PlayerTag"))
            {
                // If the point on the player nearest the hitbox centre lies on the player's top
                // edge (within 0.01), the hit is flagged as coming from above.
                if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                {
                    GameMaster.EnemyDownwardsHitOnPlayer = true;
                }
            }

            int direction;
            // Example: a nearest point at x 2.0 and a player centre at x 3.0 give direction 1,
            // pushing the target right, away from the hitbox.
            if (collision.ClosestPoint(hitbox.bounds.center).x < collision.bounds.center.x)
            {
                direction = 1;
            }
            else
            {
                direction = -1;
            }

            victim.TakeHit(vengefulSpirit.damage, direction, HitEffectsScript.HitEffect.None, null);

            // The player lock is set only when the player reports HasTakenHit, so a hit that does
            // not register is tried again on the next step.
            if (collision.gameObject.CompareTag("PlayerTag") && victim.HasTakenHit)
            {
                newAttack = false;
            }
        }
    }

}
