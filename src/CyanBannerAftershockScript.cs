/*
 * Deals the BossCyan banner aftershock damage to damageable objects on the character layer that
 * stay in this trigger during a boss fight. Other characters are hit on every stay call. The
 * player takes at most one landed hit per enable, and that hit also explodes the boss's current
 * mark if the player took damage.
 */
using UnityEngine;

public class CyanBannerAftershockScript : MonoBehaviour
{
    [SerializeField] public CyanBannerIndicatorScript CyanBannerIndicatorScript;

    private BossCyan bossCyan;
    private bool newAttack;

    private void Awake()
    {
        // The BossCyan is looked up once, so one must already exist in the scene when this object
        // wakes. The trigger reads its data, player and mark through this reference.
        bossCyan = FindObjectOfType<BossCyan>();
    }

    private void OnEnable()
    {
        newAttack = true;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable target = collision.GetComponent<IDamageable>();
        if (GameMaster.IsFightingBoss && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && target != null)
        {
            if (!collision.gameObject.CompareTag("PlayerTag") || newAttack)
            {
                int bannerDamage = bossCyan.bossCyanData.bannerAftershockDamage;
                target.TakeHit(bannerDamage, 3, HitEffectsScript.HitEffect.None, null);

                // newAttack is cleared only when the hit actually landed, so if the hit did not
                // land the player can be hit again on the next stay call.
                if (collision.gameObject.CompareTag("PlayerTag") && target.HasTakenHit)
                {
                    newAttack = false;
                    if (bossCyan.Player.HasTakenDamage && bossCyan.CurrentMark != null)
                    {
                        bossCyan.CurrentMark.ExplodeMark();
                    }
                }
            }
        }
    }
}
