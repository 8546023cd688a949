/*
 * Runs a wind hitbox that damages characters it overlaps and pushes them away from the boss's aux
 * x. Non-player targets are hit on every stay frame, and the player is hit until one hit registers
 * per activation. Damage to the player can stun, knock back and detonate the current mark. The
 * static teleport flag set before activation selects the animation.
 */
using UnityEngine;

public class CyanWindPrefabsScript : MonoBehaviour
{
    [SerializeField] private Animator anim;
    [SerializeField] private SpriteRenderer spriteRenderer;
    private BossCyan bossCyan;
    private Collider2D hitbox;

    public static bool  teleport;

    private bool newAttack;

    private void Awake()
    {
        bossCyan = FindObjectOfType<BossCyan>();
        hitbox = GetComponent<Collider2D>();
    }
    private void OnEnable()
    {
        // Each activation re-arms the one-registered-hit limit for the player.
        newAttack = true;
        if(teleport)
        {
            anim.SetBool("teleport",true);

        }else
        {
            anim.SetBool("teleport",false);
        }
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable collisionDamageable = collision.GetComponent<IDamageable>();
        if(collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && collisionDamageable != null)
        {
            if(!collision.gameObject.CompareTag("PlayerTag")||newAttack)
            {
                
                // The downward-hit flag is true only for the player on the lower level while the
                // boss is on the upper one.
                GameMaster.EnemyDownwardsHitOnPlayer = collision.gameObject.CompareTag("PlayerTag") && !bossCyan.CheckIfTargetOnUpperLevel() && bossCyan.BossOnUpperLevel;

                int pushDirection;
                // Example: with aux at x 5 and the target at x 3, the push direction is -1.
                if(bossCyan.aux.transform.position.x >= collision.transform.position.x)
                {
                    pushDirection = -1;
                }
                else
                {
                    pushDirection = 1;
                }


                int currentDamage = bossCyan.bossCyanData.windPushDamage;
                collisionDamageable.TakeHit(currentDamage,pushDirection,HitEffectsScript.HitEffect.None, hitbox);
                if(collision.gameObject.CompareTag("PlayerTag") )
                {
                    
                    // The limit clears only when the hit registers, so an ignored hit is retried
                    // on the next stay frame.
                    if(collisionDamageable.HasTakenHit)
                    {
                        newAttack = false;
                        if(bossCyan.Player.HasTakenDamage)
                        {
                          
                            // Knockback and stun apply only when the player should hurt or is
                            // already in the hurt state.
                            if(bossCyan.Player.ShouldHurt  || bossCyan.Player.StateMachine.CurrentState ==  bossCyan.Player.HurtState )
                            {
                                bossCyan.Player.StartPlayerStun(bossCyan.bossCyanData.windPushDuration);
                                bossCyan.Player.StartVariableKnockback(bossCyan.bossCyanData.windPushSpeed,Vector2.right,pushDirection,bossCyan.bossCyanData.windPushDuration);
                            }

                            if(bossCyan.CurrentMark != null)
                            {
                                bossCyan.CurrentMark.ExplodeMark();
                            }
                        }
                        
                    }
                }

            }
            
            
        }
    }

    private void ReturnToPool()
    {
        if (gameObject.activeSelf && bossCyan != null)
        {
            // The sprite is cleared so a reused object doesn't show the previous frame.
            spriteRenderer.sprite = null;
            bossCyan.gameObjectPoolBossCyan.Add(gameObject);
            gameObject.SetActive(false);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0,0,0));
        }
    }
}
