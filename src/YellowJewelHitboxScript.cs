/*
 * Hit and hurt box for one jewel: it accepts hits and forwards them to
 * YellowJewelChildScript.JewelHurt, and while the child's HitboxIsActive is set it damages
 * characters overlapping it. The static lastJewelHitPlayerTime is shared by every jewel, so damage
 * to the player is spaced by jewelsDelayBetweenDamages across the whole set rather than per jewel.
 */
using FMODUnity;
using UnityEngine;

public class YellowJewelHitboxScript : MonoBehaviour, IDamageable
{
    public Collider2D HitAndHurtbox { get; private set; }
    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    HitEffectsScript hitEffectsScript;
    float lastHurtTime;

    // Static
    public static float lastJewelHitPlayerTime;

    [SerializeField] YellowJewelChildScript childScript;

    private void Awake()
    {
        hitEffectsScript = GetComponent<HitEffectsScript>();
        HitAndHurtbox = GetComponent<Collider2D>();
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        // A hit counts only while relics are active, with a non-null attacker, and at least 0.1 s
        // after the last hit that moved the jewel.
        if (childScript.bossYellow.RelicsAreActive && attackerCollider != null && Time.time >= lastHurtTime + 0.1f)
        {
            HasTakenHit = true;
            hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, HitAndHurtbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);
            // Effects play for every accepted hit, but hit effect values 5 to 7 neither move the
            // jewel nor restart the 0.1 s window.
            if ((int)hitEffect < 5 || (int)hitEffect > 7)
            {
                lastHurtTime = Time.time;
                childScript.JewelHurt(attackerCollider);
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (childScript.HitboxIsActive)
        {
            IDamageable temp1 = collision.GetComponent<IDamageable>();

            if (temp1 != null)
            {
                if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
                {
                    // Characters other than the player are hit on every physics step while
                    // overlapping, and only the player waits for the shared delay.
                    if (!collision.CompareTag("PlayerTag") || Time.time >= lastJewelHitPlayerTime + childScript.bossYellow.bossYellowData.jewelsDelayBetweenDamages)
                    {
                        if (collision.gameObject.CompareTag("PlayerTag"))
                        {
                            // Marks a downward hit when the point on the player nearest the
                            // jewel's centre lies at the player's top edge, within 0.01.
                            if(collision.ClosestPoint(HitAndHurtbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                            {
                                GameMaster.EnemyDownwardsHitOnPlayer = true;
                            }
                        }

                        int direction;
                        // The direction is -1 when the jewel is at or right of the target, pushing
                        // the target away from the jewel.
                        if (transform.position.x >= collision.transform.position.x) direction = -1;
                        else direction = 1;

                        temp1.TakeHit(childScript.bossYellow.bossYellowData.jewelsOrbitDamage, direction, HitEffectsScript.HitEffect.None, HitAndHurtbox);

                        // The shared timer advances only when the player reports that the hit
                        // landed.
                        if (collision.gameObject.CompareTag("PlayerTag") && temp1.HasTakenHit) lastJewelHitPlayerTime = Time.time;
                    }
                }
            }
        }
    }

}
