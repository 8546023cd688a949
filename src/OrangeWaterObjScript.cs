/*
 * Each activation copies the static staticState left by the spawning boss state and sets exactly
 * one of four animator bools, or none for NoDamageWave, to choose the animation. StartToMove and
 * StopMoving set the rigidbody velocity along transform.right. While a collider overlaps,
 * OnTriggerStay2D damages damageables on the character layer, limiting player hits with a
 * per-object flag and a static flag shared by all instances. Wall contact spawns splash particles,
 * snaps the object against the wall, switches to the no-damage animation and stops it.
 * ReturnToPool hands the object back to the boss's pool list.
 */
using UnityEngine;

/// <summary>
/// Script that controls the fake side-scrolling water waves shockwave projectile. This class manages
/// the projectile's direction and behavior, including collision with walls, damage, and adjusting the
/// projectile's movement. It also uses an object pool for efficient reuse of the projectile.
/// Also controls the falling attack shield press shockwave of water.
/// </summary>
public class OrangeWaterObjScript : MonoBehaviour
{
    [SerializeField]
    private Animator anim;

    [SerializeField]
    private SpriteRenderer spriteRenderer;

    [SerializeField]
    private Transform auxTransform;

    /// <summary>
    /// Boss attack states write this before activating a pooled object, because OnEnable reads it
    /// once.
    /// </summary>
    public static OrangeWaterObjScript.States staticState;

    private BossOrange bossOrange;

    private Rigidbody2D rb;

    private int projectileDirection;

    private OrangeWaterObjScript.States currentState;

    private bool collidedWithWall;

    /// <summary>
    /// Per-activation lock: it is set true in OnEnable and false after this object lands a player
    /// hit, so each activation hits the player at most once.
    /// </summary>
    private bool newHitWithHitbox;

    /// <summary>
    /// Static and shared by every water object. It is cleared by attack states, not by OnEnable, so
    /// one hit can block the player for other waves of the same attack.
    /// </summary>
    public static bool waterObjAlreadyHit = false;

    private void Awake()
    {
        this.rb = base.GetComponent<Rigidbody2D>();
        // The boss is looked up once in Awake; its data, pool and audio are used by all later
        // calls.
        this.bossOrange = UnityEngine.Object.FindObjectOfType<BossOrange>();
    }

    private void OnEnable()
    {
        // The state is copied at enable time, so later writes to staticState do not affect an
        // object already active.
        this.currentState = OrangeWaterObjScript.staticState;
        // Clearing these triggers stops a trigger set during an earlier use from firing on this
        // reuse.
        this.anim.ResetTrigger("collapseFeetWaterSpikeTrigger");
        this.anim.ResetTrigger("collapseFeetWaterOutTrigger");
        this.anim.ResetTrigger("noDamageWaveTrigger");

        newHitWithHitbox = true;

        if (this.currentState == States.Shockwave)
        {
            AdjustAnimBooleans("shockwave");
            this.collidedWithWall = false;
            return;
        }
        else if (currentState == States.AttackShieldPress)
        {
            AdjustAnimBooleans("shieldPress");
            // Marking the wall as already hit means this landing wave never runs the wall-splash
            // branch.
            this.collidedWithWall = true;
            return;
        }
        else if (currentState == States.JumpShieldPress)
        {
            AdjustAnimBooleans("jumpShieldPress");
            return;
        }
        else
        {
            // NoDamageWave passes an empty string, which matches none of the names, so all four
            // bools are cleared.
            AdjustAnimBooleans(currentState == States.FeetWater ? "collapseFeetWater" : "");
            return;
        }
    }

    private void AdjustAnimBooleans(string activeBool)
    {
        // Each listed bool is set, true only for the matching name. For example, "shieldPress"
        // makes shieldPress true and the other three false.
        string[] boolArray = { "shockwave", "shieldPress", "jumpShieldPress", "collapseFeetWater" };

        for (int i = 0; i < boolArray.Length; i++)
        {
            if (boolArray[i] != activeBool)
            {
                anim.SetBool(boolArray[i], false);
            }
            else
            {
                anim.SetBool(boolArray[i], true);
            }
        }
    }

    public void StartToMove()
    {
        // Because velocity follows transform.right, a spawn rotation of y 180 sends the object
        // left at the configured speed.
        this.rb.velocity = this.transform.right * this.bossOrange.bossOrangeData.orangeShockwaveProjectileSpeed;
    }

    public void StopMoving()
    {
        this.rb.velocity = Vector2.zero;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // This runs on every physics step while the colliders overlap, which is why the hit flags
        // are needed.
        IDamageable hitIdamageable = collision.GetComponent<IDamageable>();

        if (hitIdamageable != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
        {
            // Non-player damageables are hit on every stay step; the player is hit only while
            // neither the local nor the shared flag blocks it.
            if (!collision.CompareTag("PlayerTag") || (newHitWithHitbox && !waterObjAlreadyHit))
            {
                // The hit direction depends on which side of aux the target is. It is also kept
                // for the wall-splash offsets.
                if (collision.transform.position.x > this.auxTransform.position.x)
                {
                    this.projectileDirection = 1;
                }
                else
                {
                    this.projectileDirection = -1;
                }

                hitIdamageable.TakeHit(this.bossOrange.bossOrangeData.orangeShockwaveProjectileDamage, this.projectileDirection, HitEffectsScript.HitEffect.None, null);

                // The flags are set only when the player reports HasTakenHit, so a hit that did
                // not register leaves the player hittable on the next step.
                if (collision.CompareTag("PlayerTag") && hitIdamageable.HasTakenHit)
                {
                    newHitWithHitbox = false;
                    waterObjAlreadyHit = true;
                }

                // Returning skips the wall check on a step where a damageable was hit.
                return;
            }
        }

        if (collision.CompareTag("WallTag") && !this.collidedWithWall)
        {
            Vector2 position = new Vector2(this.transform.position.x + bossOrange.bossOrangeData.wallParticlesOffsets.x * this.projectileDirection, this.transform.position.y + bossOrange.bossOrangeData.wallParticlesOffsets.y);
            BossOrangeParticlesObjScript.currentParticleType = BossOrangeParticlesObjScript.OrangeParticleType.wall;
            this.bossOrange.ActivateObjectFromPool(bossOrange.bossOrangeData.particlesParentObj, position, Quaternion.Euler(0f, this.transform.rotation.eulerAngles.y, 0f));

            AudioSingletonScript.Instance.PlayOneShot(this.bossOrange.fmodEventsData.fmodBossData.orangeWaterSplash, this.transform.position);

            this.collidedWithWall = true;
            // The x position snaps to the wall point closest to aux, plus an offset mirrored by
            // direction. For example, point 20, offset x -1 and direction 1 give 19; y keeps its
            // value plus the y offset.
            this.transform.position = new Vector2(collision.ClosestPoint(this.auxTransform.position).x + bossOrange.bossOrangeData.orangeShockwaveAfterWaveAuxOffsets.x * this.projectileDirection, this.transform.position.y + bossOrange.bossOrangeData.orangeShockwaveAfterWaveAuxOffsets.y);
            this.anim.SetTrigger("noDamageWaveTrigger");
            this.StopMoving();
        }

    }

    public void ActivateCollapseWaterObjSpikeTrigger()
    {
        this.anim.SetTrigger("collapseFeetWaterSpikeTrigger");
    }

    public void ActivateCollapseWaterObjOutTrigger()
    {
        this.anim.SetTrigger("collapseFeetWaterOutTrigger");
    }

    private void ReturnToPool()
    {
        // The activeSelf check stops a second call from adding the same object to the pool list
        // twice.
        if (gameObject.activeSelf && this.bossOrange != null)
        {
            this.StopMoving();
            this.spriteRenderer.sprite = null;

            this.bossOrange.gameObjectPoolBossOrange.Add(this.gameObject);
            this.gameObject.SetActive(false);

            // The transform is reset after deactivation, so the next spawner sets position and
            // rotation from a clean state.
            this.gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
        }
    }

    public enum States
    {
        NoDamageWave,
        Shockwave,
        AttackShieldPress,
        JumpShieldPress,
        FeetWater,
    }
}
