/*
 * An arena stake trap, animated by its Animator, that damages whatever it overlaps on every
 * physics step while the overlap lasts. Players share one half-second cooldown across all stakes,
 * decoys are hit on every step, and the boss is hit only while it is idle in its hub state with no
 * tween running. Activate turns the object off and back on shortly after, so OnEnable runs again
 * and clears any stale trigger.
 */
using UnityEngine;

public class PurpleArenaStakeScript : MonoBehaviour
{
    /// <summary>
    /// This is static, so a player hit from any stake starts the cooldown for every stake.
    /// </summary>
    public static float lastStakeHitTime;

    [SerializeField] private Collider2D hitbox; 
    [SerializeField] private Animator anim; 
    
    public void OverclockAttack(int modifier)
    {
        gameObject.SetActive(true); 
        anim.SetInteger("modifier", modifier);
    }

    public void SetTrigger()
    {
        anim.SetTrigger("trigger");
    }

    private void OnEnable()
    {
        // This stops a trigger left set from an earlier activation from firing as soon as the
        // object is enabled.
        anim.ResetTrigger("trigger");
    }

    public void Activate()
    {
        if(gameObject.activeSelf)
            gameObject.SetActive(false);    
        
        // Invoke finds the method by its name string, so renaming ActuallyActivate silently stops
        // the re-enable.
        Invoke("ActuallyActivate", 0.01f);
    }

    private void ActuallyActivate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageable = collision.GetComponent<IDamageable>(); 

        if (damageable != null)
        {
            if (collision.CompareTag("PlayerTag"))
            {
                // For example, after a hit at t=10.0, the next player damage can land at t=10.5 or
                // later.
                if (Time.time >= lastStakeHitTime + 0.5f)
                {
                    int playerDamage = BossPurple.mainBossPurple.bossPurpleData.arenaTrapStakesDamage;

                    if (collision.CompareTag("PlayerTag"))
                    {
                        // A player who is in the impact state gets hits re-enabled, so the stake
                        // still damages them during knockback.
                        if (BossPurple.mainBossPurple.Player.CanTakeHit)
                        {
                            BossPurple.mainBossPurple.Player.EndPlayerVariableKnockback(); 
                        }
                        else if (GameMaster.playerStaticRef.StateMachine.CurrentState == GameMaster.playerStaticRef.ImpactState)
                        {
                            GameMaster.playerStaticRef.SetCanTakeHitTo(true);
                        }
                    }

                    damageable.TakeHit(playerDamage, 3, HitEffectsScript.HitEffect.None, null);

                    if (collision.CompareTag("PlayerTag"))
                    {
                        // The cooldown only starts when the hit registers, so a hit that did not
                        // land is retried on the next step.
                        if (BossPurple.mainBossPurple.Player.HasTakenHit)
                        {
                            lastStakeHitTime = Time.time;
                        }
                    }
                }
            }
            else if (collision.CompareTag("PurpleDecoyTag"))
            {
                // Decoys have no cooldown and take damage on every physics step while they
                // overlap.
                damageable.TakeHit(BossPurple.mainBossPurple.bossPurpleData.arenaTrapStakesDamageToDecoy, 3, HitEffectsScript.HitEffect.None, hitbox);
            }
            else if (collision.CompareTag("BossTag"))
            {
                if (BossPurple.mainBossPurple.CurrentTween == null)
                {
                    if (BossPurple.mainBossPurple.BossPurpleSM.CurrentState == BossPurple.mainBossPurple.BossPurpleHubState)
                    {
                        damageable.TakeHit(BossPurple.mainBossPurple.bossPurpleData.arenaTrapStakesDamageToBoss, 3, HitEffectsScript.HitEffect.None, hitbox);
                        // The jump moves the boss off the stake, and the tween check above keeps
                        // it from being hit again mid-move.
                        BossPurple.mainBossPurple.JumpToPlatform();
                        BossPurple.mainBossPurple.Anim.SetTrigger("jumpTrigger");
                    }
                }
            }
        }
    }

    public void PlayStakeAntecipationSound()
    {
        PurpleArenaStakesManager.PlayStakeAntecipationSound(); 
    }

    public void PlayStakeRiseSound()
    {
        PurpleArenaStakesManager.PlayStakeRiseSound();
    }

    public void PlayStakeRetractSound()
    {
        PurpleArenaStakesManager.PlayStakeRetractSound();
    }
}
