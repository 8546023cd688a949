/*
 * Rolls a pooled barrel horizontally at a fixed speed while gravity still pulls it down. It
 * damages characters it touches and breaks when a hit lands, either on a character or on the
 * barrel itself. BreakBarrel is the single way to stop it: it stops the roll sound, plays the
 * break animation and freezes the body, and the isBroken flag turns off the rolling, the damage
 * and the wall check. While GameMaster.BossCanDie is false, Update breaks the barrel every frame.
 * A wall on layer 21 sends an unbroken barrel straight back to the pool.
 */
using Rewired;
using UnityEngine;

public class TairaPurpleBarrel : MonoBehaviour, IDamageable
{
    [SerializeField] private Collider2D hitbox;
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private Animator anim;
    [SerializeField] private HitEffectsScript hitEffects;

    private bool isBroken;
    private bool alreadyHit;
    private Vector2 workspaceVector;
    private int direction;
    private TairaBossScript tairaBoss;
    private FMOD.Studio.EventInstance loopSound;

    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }
    public bool IsGrounded { get; set; }

    private void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();
    }

    private void OnEnable()
    {
        // A Y rotation of about 0 rolls the barrel right (+1). Any other Y angle, such as a 180°
        // flip, rolls it left (-1).
        if (Mathf.Abs(transform.rotation.eulerAngles.y) < 0.1f)
        {
            direction = 1;
        }
        else
        {
            direction = -1;
        }

        rb.gravityScale = 1f;
        alreadyHit = false;
        isBroken = false;
        // The break trigger is cleared so a trigger left set from the last pooled use cannot fire
        // right away.
        anim.ResetTrigger("break");

        if (!loopSound.isValid())
        {
            loopSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_purple_barrel_roll);
        }
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(loopSound, gameObject, false);
        loopSound.start();
    }

    private void Update()
    {
        if (!GameMaster.BossCanDie)
        {
            BreakBarrel();
        }
    }

    private void FixedUpdate()
    {
        if (!isBroken)
        {
            // Only X is overwritten on each physics step, so the vertical velocity keeps whatever
            // gravity adds to it.
            workspaceVector.Set(direction * tairaBoss.tairaData.purpleBarrelSpeed, rb.velocity.y);
            rb.velocity = workspaceVector;
        }
    }

    private void BreakBarrel()
    {
        // The guard keeps the sound and the animation from repeating when BreakBarrel is called
        // every frame from Update.
        if (!isBroken)
        {
            loopSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

            anim.SetTrigger("break");
            isBroken = true;
            rb.gravityScale = 0f;
            rb.velocity = Vector2.zero;

            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_purple_barrel_explode, transform.position);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!isBroken)
        {
            IDamageable damageTarget = collision.GetComponent<IDamageable>();
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && damageTarget != null)
            {
                if (!collision.CompareTag("PlayerTag") || !alreadyHit)
                {
                    if (collision.CompareTag("PlayerTag"))
                    {
                        // Flags a downward hit when the point on the player's collider closest to
                        // the barrel's centre sits at the player's top edge, within 0.01. That
                        // happens when the barrel's centre is above the player.
                        if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                        {
                            GameMaster.EnemyDownwardsHitOnPlayer = true;
                        }
                    }

                    // The direction is 1 when the target is to the right of the barrel, so the
                    // target is pushed away from it.
                    damageTarget.TakeHit(1f, collision.transform.position.x > transform.position.x ? 1 : -1, HitEffectsScript.HitEffect.None);

                    if (damageTarget.HasTakenHit)
                    {
                        BreakBarrel();
                        if (collision.CompareTag("PlayerTag"))
                        {
                            alreadyHit = true;
                        }
                    }
                }
            }

            // isBroken is checked again because a hit earlier in this same call may already have
            // broken the barrel, and a broken barrel must not be pooled here.
            if (!isBroken && collision.gameObject.layer == 21 && collision.CompareTag("WallTag"))
            {
                loopSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                ReturnToPool();
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (alreadyHit && collision.CompareTag("PlayerTag"))
        {
            // Clearing alreadyHit when the player leaves lets an unbroken barrel hit the player
            // again if they re-enter.
            alreadyHit = false;
        }
    }

    public void ReturnToPool()
    {
        tairaBoss.ReturnToPool(gameObject);
    }

    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        if (!isBroken)
        {
            hitEffects.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hitbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);

            HasTakenHit = true;

            // This relies on the enum order: any effect outside the Charged1 to Charged3 range
            // breaks the barrel. A charged hit only breaks it when the attacker is on the miniboss
            // layer, but HasTakenHit is set either way.
            if (hitEffect < HitEffectsScript.HitEffect.Charged1 || hitEffect > HitEffectsScript.HitEffect.Charged3 || attackerCollider.gameObject.layer == (int)GameMaster.Layers.MinibossLayer)
            {
                BreakBarrel();
            }
        }
    }
}
