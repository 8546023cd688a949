/*
 * Drives one pooled arcing projectile in the Taira fight. On enable it picks a landing x inside
 * one of three equal sectors across orangeRocksLimitsX, then DOTween jumps it there. It explodes
 * on landing or when a damageable character takes a hit from it, and it goes back to the boss pool
 * through ReturnToPool. The static projectileCount and lastTargetX are shared by all instances, so
 * each spawn is placed relative to the one before it.
 */
using DG.Tweening;
using UnityEngine;

public class TairaGreenProjectile : MonoBehaviour
{
    /// <summary>
    /// Found once in Awake, this is the first TairaBossScript in the scene. It supplies both the
    /// tuning data and the pool.
    /// </summary>
    private TairaBossScript tairaBoss;
    private bool alreadyHit;

    [SerializeField] private Collider2D hitbox;
    [SerializeField] private Animator anim;

    private bool isExploding;
    private Tween currentTween;
    private Vector2 workVector;
    private float startTime;

    /// <summary>
    /// Shared by every instance, this counter is the sector index for the next spawn. Nothing in
    /// this class decreases it.
    /// </summary>
    public static int projectileCount;
    public static float lastTargetX;

    private FMOD.Studio.EventInstance loopSound;

    private void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();
    }

    private void OnEnable()
    {
        // The loop sound instance is created only once and then reused each time the pooled object
        // is enabled again.
        if(!loopSound.isValid())
        {
            loopSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_green_projectile_loop);
        }

        FMODUnity.RuntimeManager.AttachInstanceToGameObject(loopSound, gameObject);
        loopSound.start();

        alreadyHit = false;
        isExploding = false;

        startTime = Time.time;

        // With no projectiles counted yet, minus infinity stops the minimum-gap rule from
        // affecting the first target.
        if(projectileCount == 0)
        {
            lastTargetX = -Mathf.Infinity;
        }

        // Worked example with limits (-7, 7): count 0 gives the range -7 to -2.333, and say it
        // picks -4. Count 1 gives -2.333 to 2.333, but the gap of 2 raises the minimum to -2.
        float rockSectorWidth = Mathf.Abs((tairaBoss.tairaData.orangeRocksLimitsX.x) - (tairaBoss.tairaData.orangeRocksLimitsX.y)) / 3f;

        float minValue = tairaBoss.tairaData.orangeRocksLimitsX.x + (rockSectorWidth * projectileCount);
        float maxValue = minValue + rockSectorWidth;

        float closestmin = Mathf.Max(minValue, lastTargetX + tairaBoss.tairaData.greenProjectileMinDistanceBetween);

        // A previous target within the gap of the sector's right edge would give Random.Range a
        // minimum above its maximum. The clamp makes the target land exactly on that edge instead.
        if(closestmin > maxValue)
        {
            closestmin = maxValue;
        }

        lastTargetX = UnityEngine.Random.Range(closestmin, maxValue);
        projectileCount++;

        workVector.Set(lastTargetX, tairaBoss.tairaData.greenProjectileGroundHeight);

        float duration = Random.Range(tairaBoss.tairaData.greenProjectileTweenDuration.x, tairaBoss.tairaData.greenProjectileTweenDuration.y);

        currentTween = transform.DOJump(workVector, tairaBoss.tairaData.greenProjectileJumpPower, 1, duration)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                Explode();
                currentTween = null;
            });
    }

    /// <summary>
    /// This runs on every physics step while the two colliders overlap. alreadyHit limits the
    /// player to one hit per activation; other damageable characters are not limited by it.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable iHited = collision.GetComponent<IDamageable>();
        if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && iHited != null)
        {
            if (!(collision.CompareTag("PlayerTag") && alreadyHit))
            {
                if (collision.CompareTag("PlayerTag"))
                {

                    Vector2 closestPoint = collision.ClosestPoint(hitbox.bounds.center);

                    // Check whether the collision is from above the player
                    if (closestPoint.y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }

                int hitDamage = 1;
                int hitDirection;

                if (collision.bounds.center.x > transform.position.x)
                {
                    hitDirection = 1;
                }
                else
                {
                    hitDirection = -1;
                }

                iHited.TakeHit(hitDamage, hitDirection, HitEffectsScript.HitEffect.None);

                // A registered hit triggers the explosion only once, because isExploding stays
                // true until the next OnEnable.
                if (iHited.HasTakenHit)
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
            }
        }
    }

    /// <summary>
    /// Shared by landing and by impact, this stops the loop with a fade, plays the explode sound
    /// and kills the flight tween, so the projectile stops where it is.
    /// </summary>
    private void Explode()
    {
        loopSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_green_projectile_explode, transform.position);

        KillCurrentTweenIfNotNull();

        isExploding = true;
        anim.SetTrigger("explode");
    }

    private void KillCurrentTweenIfNotNull()
    {
        if (currentTween != null)
        {
            currentTween.Kill();
        }
    }

    /// <summary>
    /// The activeSelf check means a second call after the object has been disabled does not return
    /// it to the pool twice.
    /// </summary>
    public void ReturnToPool()
    {
        if (this.gameObject != null)
        {
            if (this.gameObject.activeSelf)
            {
                tairaBoss.ReturnToPool(this.gameObject);
            }
        }
    }
}
