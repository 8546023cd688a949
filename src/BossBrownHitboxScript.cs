/*
 * Applies BossBrown's current damage and hit effect to any IDamageable that overlaps the boss's
 * attack hitbox, and picks a hit direction from the boss state. It then adds player stuns and
 * knockbacks that depend on which attack state BossBrownSM is in. Anything on the ground layer and
 * any non-player character is hit on every overlap step. The player is gated by
 * NewAttackWithHitbox and two static flags, and a landed player hit clears NewAttackWithHitbox, so
 * one attack lands only once.
 */
using UnityEngine;

public class BossBrownHitboxScript : MonoBehaviour
{
    private BossBrown bossBrown;

    private Collider2D hitbox;

    private void Awake()
    {
        bossBrown = GetComponentInParent<BossBrown>();
        hitbox = GetComponent<Collider2D>();
    }


    /// <summary>
    /// OnTriggerStay2D fires on every physics step while the colliders overlap, which is why the
    /// player needs the once-per-attack gating below.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {        
        IDamageable hit = collision.GetComponent<IDamageable>();

        if (hit != null)
        {
            // Passes for the ground layer and for non-player characters. The player passes only
            // while NewAttackWithHitbox is set and neither static slam flag is set. Example:
            // NewAttackWithHitbox is true but slamAlreadyHit is true, so the player is skipped.
            if ((collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && ((!collision.gameObject.CompareTag("PlayerTag") || (bossBrown.NewAttackWithHitbox && !BossBrownAttack6.playerAlreadyTookDamageToSuperSlam && !BossBrownSlamRockScript.slamAlreadyHit)))) || collision.gameObject.layer == (int)GameMaster.Layers.GroundLayer)
            {
                if (collision.gameObject.CompareTag("PlayerTag"))
                {
                    // Counts as a downward hit during Attack0, or when the point of the player's
                    // collider nearest the hitbox center is at its top edge. Example: center y 0
                    // and half height 0.5 give a threshold of 0.49, and a nearest point at y 0.5
                    // passes.
                    if ((bossBrown.BossBrownSM.CurrentState == bossBrown.BossBrownAttack0) || collision.ClosestPoint(hitbox.bounds.center).y >= (collision.bounds.center.y + collision.bounds.extents.y - 0.01f))
                    { 
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }

                int direction;

                // Attack7 passes 3 as the direction. Otherwise the direction is -1 when
                // bossBrown.aux is at or right of the target, else 1; for example, aux x 2 and
                // target x 1 give -1.
                if (bossBrown.BossBrownSM.CurrentState == bossBrown.BossBrownAttack7)
                {
                    direction = 3;
                }
                else if (bossBrown.aux.transform.position.x >= collision.transform.position.x)
                {
                    direction = -1;
                }
                else
                {
                    direction = 1;
                }

                hit.TakeHit(bossBrown.BossCurrentDamage, direction, bossBrown.BossCurrentEffect, hitbox);
                
                // HasTakenHit is read after TakeHit, so the attack is spent only if that call
                // registered the hit.
                if (collision.gameObject.CompareTag("PlayerTag") && hit.HasTakenHit)
                {
                    bossBrown.NewAttackWithHitbox = false;

                    if (bossBrown.BossBrownSM.CurrentState == bossBrown.BossBrownAttack0)
                    { 
                        BossBrownSlamRockScript.slamAlreadyHit = true;
                    }

                    if (bossBrown.Player.HasTakenDamage)
                    {
                        if (bossBrown.BossBrownSM.CurrentState == bossBrown.BossBrownAttack4)
                        {
                            // Stun and push share one duration. The constant curve keeps the push
                            // factor at 1 throughout, and wall push checking then starts.
                            bossBrown.Player.StartPlayerStun(bossBrown.bossBrownData.quickKickPushDuration);
                            bossBrown.Player.StartVariableKnockback(bossBrown.bossBrownData.quickKickPushSpeed, 
                                Vector2.right, 
                                direction, 
                                bossBrown.bossBrownData.quickKickPushDuration,
                                AnimationCurve.Constant(0, 1, 1));

                            bossBrown.IsCheckingForWallPush = true;
                        }
                        else if(bossBrown.BossBrownSM.CurrentState == bossBrown.BossBrownAttack1)
                        {
                            // Crushing claw pushes only a player on the side the boss faces. It
                            // also stops monolith rubble from damaging the player through that
                            // class's static flag.
                            if ((bossBrown.Player.playerPositionVirtual.position.x > bossBrown.transform.position.x && bossBrown.FacingDirection == 1) ||
                                (bossBrown.Player.playerPositionVirtual.position.x < bossBrown.transform.position.x && bossBrown.FacingDirection == -1))
                            { 
                                BossBrownMonolithHitboxScript.monolithRubbleCanDealDamageToPlayer = false;
                                bossBrown.Player.StartPlayerStun(bossBrown.bossBrownData.crushingClawPushDuration);
                                bossBrown.Player.StartVariableKnockback(bossBrown.bossBrownData.crushingClawPushSpeed,
                                    new Vector2(1, bossBrown.bossBrownData.crushingClawYPushMultiplier),
                                    direction,
                                    bossBrown.bossBrownData.crushingClawPushDuration,
                                    null);
                            }
                        }
                        else if (bossBrown.BossBrownSM.CurrentState == bossBrown.BossBrownAttack6)
                        {
                            // Setting this flag stops later overlap steps from hitting the player
                            // again with the same super slam.
                            BossBrownAttack6.playerAlreadyTookDamageToSuperSlam = true;
                            bossBrown.Player.StartPlayerStun(bossBrown.bossBrownData.superSlamPushDuration);
                            bossBrown.Player.StartVariableKnockback(bossBrown.bossBrownData.superSlamPushSpeed, Vector2.right, direction, bossBrown.bossBrownData.superSlamPushDuration, null);
                        }
                    }
                }
            }
        }
    }
}
