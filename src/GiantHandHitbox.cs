/*
 * Hand hitbox of the giant. It damages any IDamageable on the character layer it overlaps.
 * Non-player targets are hit on every stay frame, while the player is hit only once per enable.
 * Damage comes from GiantScript's current state, and a hit that lands on the player also stuns it
 * and knocks it back.
 */
using UnityEngine;

public class GiantHandHitbox : MonoBehaviour
{
    /// <summary>
    /// Set again in OnEnable; cleared only after the player actually takes a hit, so a blocked or
    /// ignored hit can still land later in the same attack.
    /// </summary>
    private bool newAttack;
    
    [SerializeField] private Collider2D hitbox;

    [SerializeField] private GiantScript giantScript;

    private void OnEnable()
    {
        newAttack = true;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable collisionDamageableComponent = collision.GetComponent<IDamageable>();

        if (collisionDamageableComponent != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
        {
            if (collision.gameObject.CompareTag("PlayerTag") == false || newAttack == true)
            {
                int hitDirection;

                // If the point of the target nearest the hitbox center lies left of the target's
                // center, the hand is on the left, so the direction is +1, away from the hand.
                if (collision.ClosestPoint(hitbox.bounds.center).x < collision.bounds.center.x)
                {
                    hitDirection = 1;
                }

                else
                {
                    hitDirection = -1;
                }

                GameMaster.EnemyDownwardsHitOnPlayer = true;

                float hitDamage;

                // A blinded giant uses handLeaveDamage; every other state uses handSmashDamage.
                if (giantScript.currentState == GiantScript.GiantState.blinded)
                {
                    hitDamage = giantScript.handLeaveDamage;
                }

                else
                {
                    hitDamage = giantScript.handSmashDamage;
                }

                collisionDamageableComponent.TakeHit(hitDamage, hitDirection, HitEffectsScript.HitEffect.GuardBreakOnPlayer);

                if (collision.gameObject.CompareTag("PlayerTag") && collisionDamageableComponent.HasTakenHit == true)
                {
                    //launch player

                    newAttack = false;

                    // The y component of handSmashPushSpeedAndDuration is the stun and knockback
                    // duration, and x is the knockback speed.
                    GameMaster.playerStaticRef.StartPlayerStun(giantScript.handSmashPushSpeedAndDuration.y);

                    GameMaster.playerStaticRef.StartVariableKnockback(giantScript.handSmashPushSpeedAndDuration.x, Vector2.right, hitDirection, giantScript.handSmashPushSpeedAndDuration.y);
                }
            }
        }
    }
}
