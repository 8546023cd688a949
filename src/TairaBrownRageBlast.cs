/*
 * Damages characters inside the blast's trigger with a guard-break effect, hitting the player at
 * most once per enabling and then stunning and knocking them back if damage landed. Damageable
 * objects on the ground or miniboss layers are passed 999 damage instead. The boss is found once
 * in Awake, and ReturnToPool hands the object back to the boss's pool, so OnEnable resets the
 * player gate each time it is reused.
 */
using UnityEngine;

public class TairaBrownRageBlast : MonoBehaviour
{
    TairaBossScript tairaBoss;
    [SerializeField] private Collider2D hitbox;

    /// <summary>
    /// Reset on enable and set after the first player contact, even if that hit did not register.
    /// </summary>
    bool alreadyPassedThroughPlayer;

    private void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();
    }

    private void OnEnable()
    {
        alreadyPassedThroughPlayer = false;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable charToDamage = collision.GetComponent<IDamageable>();
        if (charToDamage != null)
        {
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
            {
                if (!collision.CompareTag("PlayerTag") || !alreadyPassedThroughPlayer)
                {
                    int blastDirection;
                    // Points away from the blast, e.g. blast x = 2 and target x = 6 gives +1;
                    // equal x gives -1.
                    if (transform.position.x >= collision.transform.position.x)
                    {
                        blastDirection = -1;
                    }
                    else
                    {
                        blastDirection = 1;
                    }

                    charToDamage.TakeHit(2, blastDirection, HitEffectsScript.HitEffect.GuardBreakOnPlayer, hitbox);
                    if (collision.CompareTag("PlayerTag"))
                    {
                        alreadyPassedThroughPlayer = true;
                        // Knockback only follows actual damage; x is the push speed, y the stun
                        // and knockback duration, and the push uses the same side as the hit.
                        if(GameMaster.playerStaticRef.HasTakenDamage)
                        {
                            GameMaster.playerStaticRef.StartPlayerStun(tairaBoss.tairaData.brownSuperSmashBlastPushValues.y);
                            GameMaster.playerStaticRef.StartVariableKnockback(tairaBoss.tairaData.brownSuperSmashBlastPushValues.x, Vector2.right, blastDirection, tairaBoss.tairaData.brownSuperSmashBlastPushValues.y);
                        }
                    }
                }
            }
            else if(collision.gameObject.layer == (int)GameMaster.Layers.GroundLayer || collision.gameObject.layer == (int)GameMaster.Layers.MinibossLayer)
            {
                // Passes 999 with direction 0 to any damageable on these two layers, on every stay
                // callback.
                charToDamage.TakeHit(999, 0, HitEffectsScript.HitEffect.None, hitbox);
            }
        }
    }

    public void ReturnToPool()
    {
        // Hands the object back to the boss's pool so the next activation starts from OnEnable
        // again.
        tairaBoss.ReturnToPool(gameObject);
    }
}
