/*
 * Deals monolith damage in two modes chosen by the owning monolith's isBroken flag. While intact
 * it deals surge damage with direction 3, and a landed player hit stuns the player and pushes them
 * away from the hitbox center. Once broken it deals rubble damage directed away from the boss.
 * Non-player characters are hit on every overlap step. The player is hit once per enable, and only
 * while the static monolithRubbleCanDealDamageToPlayer is true.
 */
using UnityEngine;

public class BossBrownMonolithHitboxScript : MonoBehaviour
{
    [SerializeField] private BossBrownMonolithScript bossBrownMonolithScript;
    [SerializeField] private Collider2D hitbox;

    /// <summary>
    /// Static, so every monolith shares one value. BossBrownMonolithScript sets it true on enable,
    /// and BossBrownHitboxScript clears it on a crushing claw hit.
    /// </summary>
    public static bool monolithRubbleCanDealDamageToPlayer;

    private bool newAttack;

    /// <summary>
    /// Re-arms the single player hit each time a pooled monolith is enabled.
    /// </summary>
    private void OnEnable()
    {
        newAttack = true;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable hit = collision.GetComponent<IDamageable>();

        if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && hit != null)
        { 
            if (!collision.CompareTag("PlayerTag") || (newAttack && monolithRubbleCanDealDamageToPlayer))
            {
                float damage;

                if (bossBrownMonolithScript.isBroken)
                {
                    damage = bossBrownMonolithScript.bossBrown.bossBrownData.monolithRubbleDamage;

                    int direction;

                    // Rubble pushes away from the boss: boss x 5 and target x 3 give -1.
                    if (bossBrownMonolithScript.bossBrown.transform.position.x >= collision.transform.position.x)
                    {
                        direction = -1;
                    }
                    else
                    {
                        direction = 1;
                    }

                    hit.TakeHit(damage, direction, HitEffectsScript.HitEffect.None, hitbox);
                }
                else
                {
                    damage = bossBrownMonolithScript.bossBrown.bossBrownData.monolithSurgeDamage;

                    hit.TakeHit(damage, 3, HitEffectsScript.HitEffect.None, hitbox);
                }

                if (collision.gameObject.CompareTag("PlayerTag") && hit.HasTakenHit)
                {
                    newAttack = false;

                    if (bossBrownMonolithScript.bossBrown.Player.HasTakenDamage && !bossBrownMonolithScript.isBroken)
                    {
                        int direction;

                        // The surge push goes away from the hitbox center, so a player right of
                        // the center gets 1.
                        if (collision.gameObject.transform.position.x > hitbox.bounds.center.x)
                        {
                            direction = 1;
                        }
                        else
                        {
                            direction = -1;
                        }

                        bossBrownMonolithScript.bossBrown.Player.StartPlayerStun(bossBrownMonolithScript.bossBrown.bossBrownData.monolithSurgePushDuration);
                        bossBrownMonolithScript.bossBrown.Player.StartVariableKnockback(bossBrownMonolithScript.bossBrown.bossBrownData.monolithSurgePushSpeed, Vector2.right, direction, bossBrownMonolithScript.bossBrown.bossBrownData.monolithSurgePushDuration, null);
                    }
                }   
            }
        }
    }
}
