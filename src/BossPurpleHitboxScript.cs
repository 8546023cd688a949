/*
 * Lets the purple boss's body hitbox damage characters while the boss allows it, hitting the
 * player once per attack through NewAttackWithHitbox. During Attack8, a decoy pushes and stuns the
 * player when the push is active, and otherwise lands a guard-break hit. A player hit during
 * Attack8 sets the static hitElephantGun flag. Touching a wall during an interruptible Attack8
 * plays the impact once, with shake, particles and sound.
 */
using UnityEngine;

using Vector2 = UnityEngine.Vector2;



public class BossPurpleHitboxScript : MonoBehaviour
{
    private BossPurple bossPurple;
    private Collider2D hitbox;
    public static bool hitElephantGun;



    private void Awake()
    {
        bossPurple = GetComponentInParent<BossPurple>();
        hitbox = GetComponent<Collider2D>();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (bossPurple.HitboxCanDealDamage)
        {
            IDamageable damageable = collision.GetComponent<IDamageable>();

            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && damageable != null)
            {
                if (!collision.CompareTag("PlayerTag") || bossPurple.NewAttackWithHitbox)
                {
                    if (collision.CompareTag("PlayerTag"))
                    {
                        // The hit counts as coming from above when the contact point reaches the
                        // top of the player's bounds, with 0.01 units of slack for float error.
                        if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                        {
                            GameMaster.EnemyDownwardsHitOnPlayer = true;
                        }
                    }

                    int hitboxDirection;

                    // Ties give -1: a target at exactly the X of the boss's aux gets the negative
                    // direction.
                    if (bossPurple.aux.transform.position.x >= collision.transform.position.x)
                    {
                        hitboxDirection = -1;
                    }
                    else
                    {
                        hitboxDirection = 1;
                    }

                    if (bossPurple.isDecoy && bossPurple.BossPurpleSM.CurrentState == bossPurple.BossPurpleAttack8)
                    {
                        if (bossPurple.BossPurpleAttack8.ElephantGunPush && collision.CompareTag("PlayerTag"))
                        {
                            bossPurple.Player.StartPlayerStun(bossPurple.bossPurpleData.elephantGunPushDuration);
                            bossPurple.Player.StartVariableKnockback(bossPurple.bossPurpleData.elephantGunPushSpeed, Vector2.right, hitboxDirection, bossPurple.bossPurpleData.elephantGunPushDuration);
                            // This branch calls no TakeHit, so clearing the flag here is what
                            // limits the push to once per attack.
                            bossPurple.NewAttackWithHitbox = false;
                        }
                        else
                        {
                            damageable.TakeHit(bossPurple.BossCurrentDamage, hitboxDirection, HitEffectsScript.HitEffect.GuardBreakOnPlayer);
                        }
                    }
                    else
                    {
                        damageable.TakeHit(bossPurple.BossCurrentDamage, hitboxDirection);
                    }

                    // Only a hit that the damageable reports as taken uses up the attack. A hit it
                    // does not take leaves the player open to later physics steps.
                    if (collision.CompareTag("PlayerTag") && damageable.HasTakenHit)
                    {
                        bossPurple.NewAttackWithHitbox = false;

                        if (bossPurple.BossPurpleSM.CurrentState == bossPurple.BossPurpleAttack8)
                        {
                            hitElephantGun = true;
                        }
                    }
                }
            }
            // The wall check also runs after the character branch, but only while the hitbox can
            // deal damage.
            if (collision.gameObject.layer == (int)GameMaster.Layers.GroundLayer && collision.CompareTag("WallTag"))
            {
                if (bossPurple.BossPurpleSM.CurrentState == bossPurple.BossPurpleAttack8 && bossPurple.BossPurpleAttack8.ElephantGunCanBeInterrupted)
                {
                    // Cleared first so later physics steps against the same wall do not repeat the
                    // impact.
                    bossPurple.BossPurpleAttack8.ElephantGunCanBeInterrupted = false;
                    bossPurple.Anim.SetTrigger("trigger");

                    // The impact X is the set distance mirrored by facing, so 6 with
                    // FacingDirection -1 gives -6. Y stays at the boss's height.
                    var position = new Vector2((bossPurple.bossPurpleData.elephantGunHitWallPosX * bossPurple.FacingDirection),bossPurple.transform.position.y);

                    BossPurple.mainBossPurple.gameMaster.QueueShakeCamera(bossPurple.bossPurpleData.elephantGunHitWallShakeIntensityAndDuration.x, bossPurple.bossPurpleData.elephantGunHitWallShakeIntensityAndDuration.y, 2);
                    BossPurple.mainBossPurple.ActivateObjectFromPool(bossPurple.bossPurpleData.elephantGunHitWallParticles, position, Quaternion.Euler(0f, bossPurple.transform.rotation.eulerAngles.y, 0f));
                    AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.purpleElephantGun_WallImpact, position);
                }
            }
        }
    }
}
