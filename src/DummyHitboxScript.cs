using UnityEngine;

public class DummyHitboxScript : MonoBehaviour
{
    private DummyScript dummyScript;
    private Collider2D hitbox;

    /// <summary>
    /// Not read or written in this class.
    /// </summary>
    public static bool spinKnockbackHit;

    private void Awake()
    {
        dummyScript = GetComponentInParent<DummyScript>();
        hitbox = GetComponent<Collider2D>();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageable = collision.GetComponent<IDamageable>();

        // If currently targetting a damageable enemy layer
        if (damageable != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
        {
            // Only apply damage if hitting anything that is not the player, because damaging phantom is already done by attack hit manager with the knockback hand swipe
            // Or only apply damage if phantom hasn't been hit by a player yet in the current attack (like with a casted swipe)
            if (collision.gameObject.CompareTag("PlayerTag") == false || dummyScript.NewAttackWithHitbox == true)
            {
                // If player is hit from the top
                if (collision.gameObject.CompareTag("PlayerTag") == true)
                {
                    // If effect point is on top it means the hit came from top
                    if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }

                int attackDirection;

                // Check the direction of attack
                if (dummyScript.transform.position.x >= collision.transform.position.x)
                {
                    attackDirection = -1;
                }
                else
                {
                    attackDirection = 1;
                }

                // Deal damage
                damageable.TakeHit(dummyScript.dummyAttackDamage, attackDirection, HitEffectsScript.HitEffect.None, null);

                // If we did hit something
                if (collision.gameObject.CompareTag("PlayerTag") == true
                    && damageable.HasTakenHit == true)
                {
                    // Update variable that will prevent the projectile to deal any more damage to the player with any future colliders in the current attack
                    dummyScript.NewAttackWithHitbox = false;

                    // If the player has been hit, then he has been knocked back
                    // So the attack can't sucessfully grab the player which will be in the air sandwiched between the phantom and the golden hand
                    // This is done to avoid the instant grab attack the golden hand does when it hits the center of the phantom after it has been knocked back, since it is in the same position as the player
                    // This is done in a way that doesn't use amount of knockbacks, since the player has other ways of escapting the attack, which wasn't as intuitative and didn't keep the phantom
                    // taking knockbacks
                    // So this way it allows the player to just escape the attacks that happen in hit knockback animations
                    dummyScript.ResetLastGrabAttemptTime();
                }
            }
        }
    }
}
