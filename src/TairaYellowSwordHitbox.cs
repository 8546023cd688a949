/*
 * Deals the sword's contact damage, once per physics step while overlapping, to IDamageable
 * objects on the character layer. The player is hit at most once per thrust: AlreadyHit is cleared
 * by TairaYellowSword.AttackThrust and set here or in its TakeHit. The sword's aux point decides
 * both whether the player counts as hit from above and the knockback direction.
 */
using UnityEngine;

public class TairaYellowSwordHitbox : MonoBehaviour
{
    private Collider2D hitbox;

    public bool AlreadyHit { get; set; }

    private TairaYellowSword tairaYellowSword;

    private void Awake()
    {
        // The sword is found by type in the scene, and its aux point is used for every hit.
        tairaYellowSword = FindObjectOfType<TairaYellowSword>();

        hitbox = GetComponent<Collider2D>();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageable = collision.GetComponent<IDamageable>();

        if (damageable != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
        {
            if (!collision.CompareTag("PlayerTag") || !AlreadyHit)
            {
                if (collision.gameObject.CompareTag("PlayerTag"))
                {
                    // The hit counts as downward when the player's collider point closest to aux
                    // lies within 0.01 of the top of its bounds.
                    if (collision.ClosestPoint(tairaYellowSword.aux.position).y >= (collision.bounds.center.y + collision.bounds.extents.y - 0.01f))
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }

                int direction;

                // The direction is -1 when aux is at or to the right of the target's position, and
                // 1 otherwise.
                if(tairaYellowSword.aux.position.x >= collision.transform.position.x)
                {
                    direction = -1;
                }
                else
                {
                    direction = 1;
                }

                damageable.TakeHit(1f, direction, HitEffectsScript.HitEffect.None, hitbox);

                // AlreadyHit is set only if the player actually took the hit, so a hit that was
                // ignored leaves the blade able to hit later.
                if (collision.gameObject.CompareTag("PlayerTag") && damageable.HasTakenHit)
                {
                    AlreadyHit = true;
                }
            }
        }
    }
}
