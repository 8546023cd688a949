/*
 * Deals mantis damage to anything damageable on the character layer that stays inside this
 * trigger. Non-player targets are hit on every stay callback, while the player is hit only while
 * NewAttack is set, and a landed hit clears it until the boss sets it again.
 */
using UnityEngine;

public class BossGreenMantisHitboxScript : MonoBehaviour
{
    [SerializeField] private BossGreenMantisScript greenMantis;
    [SerializeField] private Collider2D hitbox;

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable collisionHit = collision.GetComponent<IDamageable>();

        if (collisionHit != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
        {
            if(!collision.CompareTag("PlayerTag") || greenMantis.NewAttack)
            {
                if(collision.CompareTag("PlayerTag"))
                {
                    // Counts as a downward hit when the player's point nearest the hitbox centre
                    // is at the player's top edge, within 0.01.
                    if(collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }

                int direction;
                // Direction is +1 when the contact point is right of aux, otherwise -1, including
                // when equal.
                if(collision.ClosestPoint(hitbox.bounds.center).x > greenMantis.aux.position.x)
                {
                    direction = 1;
                }
                else
                {
                    direction = -1;
                }

                collisionHit.TakeHit(greenMantis.BossGreen.bossGreenData.mantisDamage, direction, HitEffectsScript.HitEffect.None, hitbox);

                if(collision.CompareTag("PlayerTag") && collisionHit.HasTakenHit)
                {
                    greenMantis.NewAttack = false;
                }
            }
        }
    }
    
}
