/*
 * Deals the boss sword's damage to anything damageable on the character layer that stays in this
 * trigger, checked every physics step. Against the player it lands at most once per attack,
 * because it clears the sword's NewAttackWithHitbox after a landed hit. It also flags hits that
 * come from above.
 */
using UnityEngine;

public class YellowSwordHitboxScript : MonoBehaviour
{
    private BossYellow bossYellow;
    private Collider2D hitbox;

    private void Awake()
    {
        this.bossYellow = FindObjectOfType<BossYellow>();
        this.hitbox = GetComponent<Collider2D>();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageable = collision.GetComponent<IDamageable>();
        if (damageable != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
        {
            // Only hit the player once per attack
            if (collision.CompareTag("PlayerTag") && !bossYellow.yellowSword.NewAttackWithHitbox)
            {
                return;
            }

            //Check if the sword hits the player from above
            if (collision.gameObject.CompareTag("PlayerTag"))
            {
                // If the point on the player's collider nearest the sword's aux point lies on that
                // collider's top edge (within 0.01), the sword is above the player.
                if (collision.ClosestPoint(bossYellow.yellowSword.auxTransform.position).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                {
                    GameMaster.EnemyDownwardsHitOnPlayer = true;
                }
            }

            //Send correct direction depending on which direction the player is
            int direction;
            // Knockback points away from the sword: an aux x of 3 and a player x of 1 gives -1.
            if (bossYellow.yellowSword.auxTransform.position.x >= collision.transform.position.x)
            {
                direction = -1;
            }
            else
            {
                direction = 1;
            }
            damageable.TakeHit(bossYellow.bossYellowData.swordDamage, direction, HitEffectsScript.HitEffect.None, this.hitbox);

            // Cleared only when the hit actually landed, so an ignored hit leaves the attack able
            // to hit on later steps.
            if (collision.gameObject.CompareTag("PlayerTag") && damageable.HasTakenHit)
            {
                bossYellow.yellowSword.NewAttackWithHitbox = false;
            }
        }
    }
}
