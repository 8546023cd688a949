/*
 * Applies the boss's melee hitbox to anything it overlaps, on each physics step while they touch.
 * Targets on the character layer take the boss's current damage, and the knockback side comes from
 * the boss's aux transform. The player is hit once per attack through the NewAttackWithHitbox
 * flag. During BossRedAttack7 the hitbox instead stuns and pushes the player, or deals 1 damage to
 * decoys. Targets on the miniboss layer take a fixed 4444 hit outside that attack.
 */
using UnityEngine;

public class BossRedHitboxScript : MonoBehaviour
{
    private BossRed bossRed;
    private Collider2D hitbox;

    private void Awake()
    {
        bossRed = GetComponentInParent<BossRed>();
        hitbox = GetComponent<Collider2D>();
    }

    /// <summary>
    /// Runs on every physics step while overlapping, so the player gate below is what stops repeat
    /// hits.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable iDamageableComponent = collision.GetComponent<IDamageable>();

        if (iDamageableComponent != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer) //La capa hit
        {
            // Non-player targets are hit on every call. The player is hit only while
            // NewAttackWithHitbox is set, and it is cleared once a hit lands.
            if (!collision.CompareTag("PlayerTag") || bossRed.NewAttackWithHitbox)
            {
                Vector2 point = collision.ClosestPoint(hitbox.bounds.center);

                if (collision.gameObject.CompareTag("PlayerTag"))
                {
                    // When the blow comes from above, the closest point to the hitbox centre lies
                    // on the top edge of the player's bounds, within 0.01.
                    if (point.y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }

                int knockbackDir;
                // Pushes the target away from the aux transform: aux at x 5 and target at x 3
                // gives -1.
                if (bossRed.aux.transform.position.x >= collision.transform.position.x)
                {
                    knockbackDir = -1;
                }
                else
                {
                    knockbackDir = +1;
                }

                if (bossRed.BossRedSM.CurrentState != bossRed.BossRedAttack7)
                {
                    if (bossRed.LostSoulsBuffActive)
                    {
                        iDamageableComponent.TakeHit(bossRed.BossCurrentDamage, knockbackDir, HitEffectsScript.HitEffect.GuardBreakOnPlayer);
                    }
                    else
                    {
                        iDamageableComponent.TakeHit(bossRed.BossCurrentDamage, knockbackDir, HitEffectsScript.HitEffect.None);
                    }

                    // If the hit was refused, HasTakenHit leaves the flag set, so a later step can
                    // still land it.
                    if (collision.CompareTag("PlayerTag") && iDamageableComponent.HasTakenHit)
                    {
                        bossRed.NewAttackWithHitbox = false;

                        if (bossRed.Player.HasTakenDamage)
                        {
                            BossRedHubState.playerJustTookDamage = true;
                            bossRed.Anim.SetBool("doubleSlash", false);
                        }
                    }
                }
                else
                {
                    if (collision.CompareTag("PlayerTag") && bossRed.Player.CanTakeHit)
                    {
                        bossRed.Player.StartPlayerStun(bossRed.bossRedData.shadowPushKnockbackDuration);
                        // The player is pushed opposite to the boss's facing direction for the
                        // configured duration.
                        bossRed.Player.StartVariableKnockback(bossRed.bossRedData.shadowPushKnockbackSpeed, Vector2.right, bossRed.FacingDirection * -1, bossRed.bossRedData.shadowPushKnockbackDuration);
                        bossRed.NewAttackWithHitbox = false;
                        bossRed.Anim.SetTrigger("trigger");
                    }
                    else if (collision.CompareTag("PlayerDecoyTag"))
                    {
                        iDamageableComponent.TakeHit(1f, bossRed.FacingDirection, HitEffectsScript.HitEffect.None);
                    }
                }  
            } 
        } 

        else if (iDamageableComponent != null && collision.gameObject.layer == (int)GameMaster.Layers.MinibossLayer) //La capa execute
        {
            if (bossRed.BossRedSM.CurrentState != bossRed.BossRedAttack7)
            {
                iDamageableComponent.TakeHit(4444f, bossRed.FacingDirection, HitEffectsScript.HitEffect.None, hitbox);
            }
        }         
    }
}
