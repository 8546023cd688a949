/*
 * Drives a pooled dung projectile for the purple boss. It flies along its local right axis at the
 * speed set in the boss data, damages characters it overlaps, and explodes on a hit or when it
 * touches ground or a wall. An explosion stops it, gives it a random rotation and fires the
 * animator's explosion trigger. The ground-or-wall version also places a splat from the pool. The
 * projectile returns to the pool when its flight time runs out or no boss fight is running.
 */
using System;
using UnityEngine;



public class BossPurpleDungProjectileScript : MonoBehaviour
{
    private Rigidbody2D rb;
    private Collider2D hitbox;
    private int projectileDirection;
    private bool isExploding;
    private bool alreadyHit;
    private float startTime;

    [SerializeField] private Transform aux;
    [SerializeField] private Animator anim;


    
    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        hitbox = GetComponent<Collider2D>();
        isExploding = false;
        alreadyHit = false;
    }

    /// <summary>
    /// Pooled objects are re-enabled rather than created again, so the flags, the lifetime start
    /// and any leftover trigger are reset on each launch.
    /// </summary>
    private void OnEnable()
    {
        isExploding = false;
        alreadyHit = false;
        startTime = Time.time;
        anim.ResetTrigger("explosion");
    }

    private void Update()
    {
        if (!GameMaster.IsFightingBoss)
        {
            ReturnToPool();
        }
    }

    private void FixedUpdate()
    {
        if (!isExploding)
        {
            // Velocity is set again on every physics step from the current facing. Once the
            // projectile is exploding this branch is skipped, so the random rotation from Explode
            // never steers it.
            rb.velocity = transform.right * BossPurple.mainBossPurple.bossPurpleData.dungProjectileSpeed;

            if (Time.time >= startTime + BossPurple.mainBossPurple.bossPurpleData.dungProjectileMaxDuration)
            {
                ReturnToPool();
            }
        }
        else
        {
            rb.velocity = Vector2.zero;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageable = collision.GetComponent<IDamageable>();

        if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && damageable != null)
        {
            // The player is hit at most once per launch, through alreadyHit. Other damageable
            // characters get TakeHit on every physics step they overlap, including while the
            // projectile is exploding.
            if (!collision.CompareTag("PlayerTag") || !alreadyHit)
            {
                if (collision.CompareTag("PlayerTag"))
                {
                    if (collision.ClosestPoint(hitbox.bounds.center).y < aux.position.y)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }

                int damage = BossPurple.mainBossPurple.bossPurpleData.dungProjectileDamage;

                // The hit direction is -1 when aux is to the right of the target's center, and 1
                // otherwise, including when the two are equal.
                if (aux.position.x > collision.bounds.center.x)
                {
                    projectileDirection = -1;
                }
                else
                {
                    projectileDirection = 1;
                }

                damageable.TakeHit(damage, projectileDirection);

                if (damageable.HasTakenHit)
                {
                    if (collision.CompareTag("PlayerTag"))
                    {
                        alreadyHit = true;
                    }

                    if (!isExploding)
                    {
                        Explode();
                    }
                }

                // Returning here skips the ground and wall check for a character handled above. A
                // player who was already hit falls through, but carries PlayerTag, so neither
                // ground nor wall matches.
                return;
            }
        }
        if (!isExploding)
        {
            if (collision.CompareTag("GroundTag") || collision.CompareTag("WallTag"))
            {
                Explode(collision);
            }
        }
    }

    public void Explode()
    {
        AudioSingletonScript.Instance.PlayOneShot(BossPurple.mainBossPurple.fmodEventsData.fmodBossData.purpleDungObj_Explode, transform.position);
        BossPurple.mainBossPurple.gameMaster.QueueShakeCamera(BossPurple.mainBossPurple.bossPurpleData.dungProjectileScreenShakeIntensity, BossPurple.mainBossPurple.bossPurpleData.dungProjectileScreenShakeDuration);

        rb.velocity = Vector2.zero;
        alreadyHit = true;
        isExploding = true;
        this.gameObject.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));
        anim.SetTrigger("explosion");
    }

    public void Explode(Collider2D otherCollider)
    {
        AudioSingletonScript.Instance.PlayOneShot(BossPurple.mainBossPurple.fmodEventsData.fmodBossData.purpleDungObj_Explode, transform.position);
        BossPurple.mainBossPurple.gameMaster.QueueShakeCamera(BossPurple.mainBossPurple.bossPurpleData.dungProjectileScreenShakeIntensity, BossPurple.mainBossPurple.bossPurpleData.dungProjectileScreenShakeDuration);
        
        rb.velocity = Vector2.zero;
        alreadyHit = true;
        isExploding = true;
        this.gameObject.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));
        anim.SetTrigger("explosion");

        float zRotationValue;
        // Chooses the splat's Z rotation from the collider that was struck: left wall -90, floor
        // 0, right wall 90, and anything else 180.
        if (otherCollider == BossPurple.mainBossPurple.leftWallCollider)
        {
            zRotationValue = -90f;
        }
        else if (otherCollider == BossPurple.mainBossPurple.floorCollider)
        {
            zRotationValue = 0f;
        }
        else if (otherCollider == BossPurple.mainBossPurple.rightWallCollider)
        {
            zRotationValue = 90f;
        }
        else
        {
            zRotationValue = 180f;
        }
        // The splat is placed at the closest point on the struck collider to this hitbox's center.
        // The integer Random.Range(0, 2) gives 0 or 1, so the Y rotation is 0 or 180 and the splat
        // is mirrored about half the time.
        var obj = BossPurple.mainBossPurple.ActivateObjectFromPool(BossPurple.mainBossPurple.bossPurpleData.dungGroundEffect, otherCollider.ClosestPoint(hitbox.bounds.center), Quaternion.Euler(0, 180 * UnityEngine.Random.Range(0, 2), zRotationValue));
        
        if (obj != null)
        {
            // Integer Random.Range excludes its upper bound, so every index it returns is valid,
            // but the array must hold at least one sprite.
            obj.GetComponent<SpriteRenderer>().sprite = BossPurple.mainBossPurple.bossPurpleData.dungGroundEffectSpriteArray[UnityEngine.Random.Range(0, BossPurple.mainBossPurple.bossPurpleData.dungGroundEffectSpriteArray.Length)];
        }
    }

    private void ReturnToPool()
    {
        BossPurple.mainBossPurple.ReturnObjectToPool(this.gameObject);
    }
}
