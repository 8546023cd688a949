/*
 * Acts as the boss's contact hitbox. On each physics step that it touches a damageable character,
 * it chooses a hit direction, applies BossCurrentDamage and handles the attack-specific
 * follow-ups. NewAttackWithHitbox gates player hits, and a successful player hit clears it, so the
 * player takes at most one hit until it is set again. While the boss is in the devour state,
 * touching the player swallows them instead of damaging them.
 */
using UnityEngine;

public class BossOrangeHitboxScript : MonoBehaviour
{
    private BossOrange bossOrange;
    private Collider2D hitbox;

    private void Awake()
    {
        // GetComponentInParent also checks this object itself, not only its parents.
        bossOrange = GetComponentInParent<BossOrange>();
        hitbox = GetComponent<Collider2D>();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable targetDamageable = collision.GetComponent(typeof(IDamageable)) as IDamageable;

        if (targetDamageable != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
        {
            if (!collision.CompareTag("PlayerTag") || bossOrange.NewAttackWithHitbox)
            {
                if (collision.gameObject.CompareTag("PlayerTag"))
                {
                    // Marks the hit as downward during attack 2, or when the player collider's
                    // closest point to the hitbox centre lies within 0.01 of the player's top
                    // edge.
                    if (bossOrange.BossOrangeSM.CurrentState == bossOrange.BossOrangeAttack2 || collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }

                    // When the boss hits with its shield and the player is not dashing, a
                    // dodge-rolling or head-stomping player is made hittable.
                    if (bossOrange.HittingWithShield && bossOrange.Player.StateMachine.CurrentState != bossOrange.Player.DashState)
                    {
                        if (PlayerDodgeRollState.playerIsMoving || bossOrange.Player.StateMachine.CurrentState == bossOrange.Player.HeadStompState) bossOrange.Player.SetCanTakeHitTo(true);
                    }
                }

                int num;
                if (bossOrange.BossOrangeSM.CurrentState == bossOrange.BossOrangeAttackExtra)
                {
                    // During the extra attack, direction 3 is passed instead of a left or right
                    // side.
                    num = 3;
                }
                else
                {
                    // Gives -1 when aux is at or to the right of the target and 1 otherwise.
                    num = ((bossOrange.aux.transform.position.x >= collision.transform.position.x) ? -1 : 1);
                }

                if (bossOrange.BossOrangeSM.CurrentState != bossOrange.BossOrangeDevour)
                {
                    targetDamageable.TakeHit(bossOrange.BossCurrentDamage, num, HitEffectsScript.HitEffect.None);

                    if (collision.gameObject.CompareTag("PlayerTag") && targetDamageable.HasTakenHit)
                    {
                        bossOrange.NewAttackWithHitbox = false;

                        if (bossOrange.BossOrangeSM.CurrentState == bossOrange.BossOrangeAttack2)
                        {
                            OrangeWaterObjScript.waterObjAlreadyHit = true;
                        }

                        else if (!bossOrange.BossOrangeSM.CurrentState.isExitingState && bossOrange.BossOrangeSM.CurrentState == bossOrange.BossOrangeAttack7)
                        {
                            // A player hit during attack 7 switches the boss to the shield break
                            // state, unless that state is already exiting.
                            bossOrange.BossOrangeSM.ChangeState(bossOrange.BossOrangeShieldBreakState);
                        }

                        // The stun and the knockback both use CurrentPushDuration, and they run
                        // only if the player actually lost health.
                        if (bossOrange.ShouldPushPlayer && bossOrange.Player.HasTakenDamage)
                        {
                            bossOrange.Player.StartPlayerStun(bossOrange.CurrentPushDuration);
                            bossOrange.Player.StartVariableKnockback(bossOrange.CurrentPushSpeed, Vector2.right, num, bossOrange.CurrentPushDuration);
                        }
                    }
                }
                else
                {
                    // In the devour state, a decoy simply takes damage, and the early return skips
                    // the swallow logic.
                    if (collision.gameObject.CompareTag("PlayerDecoyTag"))
                    {
                        targetDamageable.TakeHit(bossOrange.BossCurrentDamage, num, HitEffectsScript.HitEffect.None);
                        return;
                    }

                    // Dashing players are not swallowed, and neither is anyone while invincibility
                    // mode is on.
                    if (collision.gameObject.CompareTag("PlayerTag") && bossOrange.Player.StateMachine.CurrentState != bossOrange.Player.DashState && !GameMaster.InvencibilityMode)
                    {
                        // Flips the player when both face the same way, which leaves them facing
                        // the boss.
                        if (bossOrange.Player.FacingDirection == bossOrange.FacingDirection)
                        {
                            bossOrange.Player.Flip();
                        }

                        bossOrange.Player.BossOrangeDevour = true;
                        bossOrange.Player.HidePlayer();
                        bossOrange.Player.rb.gravityScale = 0f;
                        GameMaster.GameplayInputsAreActive = false;
                        bossOrange.Anim.SetBool("devourSucceed", true);
                        bossOrange.Anim.SetTrigger("trigger");
                        // Parenting the player to aux at local zero makes them move with the boss,
                        // and turning off all three colliders stops further contacts while they
                        // are hidden.
                        bossOrange.Player.transform.parent = bossOrange.aux.transform;
                        bossOrange.Player.transform.localPosition = Vector2.zero;
                        bossOrange.Player.playerBossCollider.enabled = false;
                        bossOrange.Player.playerGroundCollider.enabled = false;
                        bossOrange.Player.playerCollider.enabled = false;
                    }
                }
            }
        }
    }
}
