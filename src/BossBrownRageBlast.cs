/*
 * A pooled rage-blast hitbox that deals damage while it overlaps targets. Characters on the
 * character layer are hit on each stay callback, but the player only once per activation. If that
 * hit deals damage, the player is stunned and knocked away from the blast. Objects on the ground
 * or miniboss layers take pillar damage with no direction. ReturnToPool hands the object back
 * through the boss.
 */
using UnityEngine;

public class BossBrownRageBlast : MonoBehaviour
{
    BossBrown bossBrown;

    [SerializeField] Collider2D hitbox;

    /// <summary>
    /// Reset on each enable, so every activation can hit the player once.
    /// </summary>
    bool alreadyPassedThroughPlayer;

    void Awake()
    {
        bossBrown = FindObjectOfType<BossBrown>();
    }

    void OnEnable()
    {
        alreadyPassedThroughPlayer = false;
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageable = collision.GetComponent<IDamageable>();

        if (damageable != null)
        {
            // Non-player characters are hit on every stay callback for as long as they overlap.
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && (!collision.CompareTag("PlayerTag") || !alreadyPassedThroughPlayer))
            {
                int attackDirection;

                // Knockback points away from the blast centre. A target exactly at the centre gets
                // -1.
                if (transform.position.x < collision.transform.position.x)
                {
                    attackDirection = 1;
                }
                else
                {
                    attackDirection = -1;
                }

                damageable.TakeHit(bossBrown.bossBrownData.rageAttackDamage, attackDirection, HitEffectsScript.HitEffect.GuardBreakOnPlayer, hitbox);

                if (collision.CompareTag("PlayerTag"))
                {
                    // Set after the first contact even if the hit did not land, so the blast never
                    // retries on the player.
                    alreadyPassedThroughPlayer = true;

                    if (bossBrown.Player.HasTakenDamage)
                    {
                        bossBrown.Player.StartPlayerStun(bossBrown.bossBrownData.rageBlastKnockbackDuration);
                        bossBrown.Player.StartVariableKnockback(bossBrown.bossBrownData.rageBlastKnockbackSpeed, Vector2.right, attackDirection, bossBrown.bossBrownData.rageBlastKnockbackDuration, null);
                    }
                }
            }
            else if (collision.gameObject.layer == (int)GameMaster.Layers.GroundLayer || collision.gameObject.layer == (int)GameMaster.Layers.MinibossLayer)
            {
                // Ground and miniboss layer objects take superSlamPillarDamage with direction 0.
                damageable.TakeHit(bossBrown.bossBrownData.superSlamPillarDamage, 0, HitEffectsScript.HitEffect.None, hitbox);
            }
        }
    }

    public void ReturnToPool()
    {
        bossBrown.ReturnObjectToPool(gameObject);
    }
}
