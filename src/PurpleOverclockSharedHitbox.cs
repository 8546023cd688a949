/*
 * Trigger hitbox that damages any IDamageable staying inside it, with a different rule for each
 * target. The player takes stake damage at most once per after-hurt invulnerability window, a
 * window shared with PurpleArenaStakeScript. Decoys take their own damage on every physics step
 * they stay inside. The boss is damaged only while idle in the hub state with no tween, and then
 * jumps to a platform.
 */
using UnityEngine;

public class PurpleOverclockSharedHitbox : MonoBehaviour
{
    [SerializeField] private Collider2D hitbox;

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageable = collision.GetComponent<IDamageable>();

        if (damageable != null)
        {
            // lastStakeHitTime is shared, so a hit from either the stakes or this hitbox starts
            // the same window.
            if (collision.CompareTag("PlayerTag") && Time.time >= PurpleArenaStakeScript.lastStakeHitTime + GameMaster.playerStaticRef.playerData.afterHurtAddedInvulnerability)
            {
                int currentStakeDamage = BossPurple.mainBossPurple.bossPurpleData.arenaTrapStakesDamage;
                if (collision.CompareTag("PlayerTag"))
                {
                    if (GameMaster.playerStaticRef.StateMachine.CurrentState == GameMaster.playerStaticRef.ImpactState)
                    {
                        // A player in ImpactState is made hittable first, so the hit can land.
                        GameMaster.playerStaticRef.SetCanTakeHitTo(true);
                    }
                }
                // The flag is raised before TakeHit and stays set only if the player registers the
                // hit.
                PlayerHeadStompState.purpleStakesHurt = true;
                damageable.TakeHit(currentStakeDamage, 3);
                if (collision.CompareTag("PlayerTag") && BossPurple.mainBossPurple.Player.HasTakenHit)
                {
                    PurpleArenaStakeScript.lastStakeHitTime = Time.time;
                }
                else
                {
                    PlayerHeadStompState.purpleStakesHurt = false;
                }
            }
            else if (collision.CompareTag("PurpleDecoyTag"))
            {
                damageable.TakeHit(BossPurple.mainBossPurple.bossPurpleData.arenaTrapStakesDamageToDecoy, 3, HitEffectsScript.HitEffect.None, hitbox);
            }
            else if (collision.CompareTag("BossTag") && BossPurple.mainBossPurple.CurrentTween == null && BossPurple.mainBossPurple.BossPurpleSM.CurrentState == BossPurple.mainBossPurple.BossPurpleHubState)
            {
                damageable.TakeHit(BossPurple.mainBossPurple.bossPurpleData.arenaTrapStakesDamageToBoss, 3, HitEffectsScript.HitEffect.None, hitbox);
                BossPurple.mainBossPurple.JumpToPlatform();
                BossPurple.mainBossPurple.Anim.SetTrigger("jumpTrigger");
            }
        }
    }
}
