/*
 * Damages characters overlapping the monolith's hitbox, with the amount and direction chosen by
 * whether the linked monolith is broken. After a hit on an unbroken monolith that damaged the
 * player, it also stuns the player and pushes them sideways. The player can be hit at most once
 * per enabling, while other characters are hit on every trigger-stay callback. Push speed and
 * duration are read through the monolith's boss reference.
 */
using UnityEngine;

public class TairaBrownMonolithHitbox : MonoBehaviour
{
    [SerializeField] private TairaBrownMonolith bossBrownMonolithScript;
    [SerializeField] private Collider2D hitbox;
    /// <summary>
    /// Player-hit gate: set to true on each enable and cleared once the player registers a hit.
    /// </summary>
    bool newAttack;
    private void OnEnable()
    {
        newAttack = true;
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable charToDamage = collision.GetComponent<IDamageable>();
        if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && charToDamage != null)
        {
            // Non-player characters skip the gate entirely; the player passes only while newAttack
            // is still true.
            if (!collision.CompareTag("PlayerTag") || newAttack)
            {
                if (bossBrownMonolithScript.isBroken)
                {
                    // Points away from the monolith, e.g. monolith x = 5 and target x = 3 gives
                    // -1; equal x also gives -1.
                    int cannonballDirection;
                    if (transform.position.x >= collision.transform.position.x)
                    {
                        cannonballDirection = -1;
                    }
                    else
                    {
                        cannonballDirection = 1;
                    }
                    charToDamage.TakeHit(1, cannonballDirection, HitEffectsScript.HitEffect.None, hitbox);
                }
                else
                {
                    // An unbroken monolith deals 2 damage and passes the fixed value 3 as the
                    // direction instead of a computed side.
                    charToDamage.TakeHit(2, 3, HitEffectsScript.HitEffect.None, hitbox);
                }
                // Checking HasTakenHit means the gate closes only when the hit actually registered
                // on the player.
                if (collision.gameObject.CompareTag("PlayerTag") && charToDamage.HasTakenHit)
                {
                    newAttack = false;
                    // Push only after real damage from an unbroken monolith; the vector's x is the
                    // push speed and its y is used as both stun and knockback duration.
                    if(GameMaster.playerStaticRef.HasTakenDamage && !bossBrownMonolithScript.isBroken)
                    {
                        int directionToPushPlayer;
                        // Pushes away from the hitbox centre: a player to the right of it gets +1,
                        // directly above or to the left gets -1.
                        if (collision.gameObject.transform.position.x > hitbox.bounds.center.x)
                        {
                            directionToPushPlayer = 1;
                        }
                        else
                        {
                            directionToPushPlayer = -1;
                        }
                        GameMaster.playerStaticRef.StartPlayerStun(bossBrownMonolithScript.tairaBoss.tairaData.brownMonolithSurgePushSpeedAndDuration.y);
                        GameMaster.playerStaticRef.StartVariableKnockback(bossBrownMonolithScript.tairaBoss.tairaData.brownMonolithSurgePushSpeedAndDuration.x, Vector2.right, directionToPushPlayer, bossBrownMonolithScript.tairaBoss.tairaData.brownMonolithSurgePushSpeedAndDuration.y);
                    }
                }
            }
        }
    }
}
