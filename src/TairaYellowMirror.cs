/*
 * Drives one laser mirror of the boss attack. On enable it widens from zero X scale with a tween,
 * fades its sprite in from Update, and starts a looping sound. Once its hitbox is enabled,
 * FixedUpdate casts from the parent along the mirror's up axis to find ground, stretches the beam
 * to that distance and places the ground-hit particles there. OnTriggerStay2D damages characters,
 * and the static laserAlreadyHitPlayer flag, shared by every mirror, limits the player to one hit
 * until any mirror is enabled again. DisableThis starts the fade-out, detaches the parent and
 * hands the parent object back to the boss pool after 4 seconds.
 */
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class TairaYellowMirror : MonoBehaviour
{
    public bool laserIsActive;
    private TairaBossScript tairaBoss;
    private Collider2D hitbox;

    public static bool laserAlreadyHitPlayer;

    private Tween currentTween;

    private bool hitboxStarted;

    [SerializeField] private ParticleSystem[] laserGroundHitParticles;
    [SerializeField] private ParticleSystem[] lasersPulseParticles;
    [SerializeField] private SpriteRenderer mirrorSpriteRenderer;

    private float fadeCurveTime;
    private bool fadeIn;

    private Material material;

    private EventInstance loopSound;

    private void Awake()
    {
        // The boss supplies tuning data (fade duration, ground mask) and the pool that
        // ReturnToPool uses.
        tairaBoss = FindObjectOfType<TairaBossScript>();
        hitbox = GetComponent<Collider2D>();

        // Each mirror gets its own material copy, so the _AddedColor fade does not affect other
        // sprites sharing the original material.
        material = Instantiate(mirrorSpriteRenderer.material);
        mirrorSpriteRenderer.material = material;
    }

    private void OnEnable()
    {
        material.SetColor("_AddedColor", Color.white);
        material.SetFloat("_AddedColorFade", 0f);

        transform.localScale = new Vector2(0f,1f);

        fadeCurveTime = tairaBoss.tairaData.yellowMirrorFadeDuration;
        fadeIn = true;

        // Grows to 0.9 of full width over 0.5 s; Y scale is driven separately by FixedUpdate once
        // the hitbox is live.
        currentTween = transform.DOScaleX(0.9f, 0.5f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
        });

        laserAlreadyHitPlayer = false;
        // The ground-hit particles stay hidden until a raycast actually finds ground.
        laserGroundHitParticles[0].transform.parent.gameObject.SetActive(false);
        hitboxStarted = false;

        // The sound instance is created once and reused on later enables; it is only stopped, not
        // released, when the mirror goes back to the pool.
        if (!loopSound.isValid())
        {
            loopSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_yellow_laser);
        }
        RuntimeManager.AttachInstanceToGameObject(loopSound, gameObject, false);
        loopSound.start();
    }

    private void Update()
    {
        // fadeCurveTime counts down from yellowMirrorFadeDuration, and one block serves both
        // directions. Fading in with a 1 s duration and 0.25 s left, InverseLerp(1, 0, 0.25) gives
        // opacity 0.75; fading out, InverseLerp(0, 1, 0.25) gives 0.25.
        if(fadeCurveTime > 0)
        {
            fadeCurveTime -= Time.deltaTime;
            float t;

            if (fadeIn)
            {
                t = Mathf.InverseLerp(tairaBoss.tairaData.yellowMirrorFadeDuration, 0f, fadeCurveTime);
                mirrorSpriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(mirrorSpriteRenderer.color, t);
             
            }
            else
            {
                t = Mathf.InverseLerp(0f, tairaBoss.tairaData.yellowMirrorFadeDuration, fadeCurveTime);
                mirrorSpriteRenderer.color = GameMaster.ReturnColorWithTargetOpacity(mirrorSpriteRenderer.color, t);
            }

            // The white added-colour overlay follows the same t as the opacity.
            material.SetFloat("_AddedColorFade", t);
        }
    }

    private void FixedUpdate()
    {
        // On the first physics step after the hitbox is enabled, only hitboxStarted is set; the
        // beam starts stretching on the next step. After that it keeps updating even if the hitbox
        // is disabled again.
        if (hitbox.enabled || hitboxStarted)
        {
            if (!hitboxStarted)
            {
                hitboxStarted = true;
            }
            else
            {
                float distToGround = GetDistanceToGround2D(transform.parent, 30f, tairaBoss.tairaData.whatIsGround, out Vector2 hitPoint);

                // Scale Y of 1 covers 22.5 units, so a ground distance of 11.25 gives 0.5 + 0.01 =
                // 0.51.
                transform.localScale = new Vector2(1f, distToGround / 22.5f + 0.01f);

                // A zero hitPoint means no ground was found, so the particles are neither shown
                // nor moved.
                if (hitPoint != Vector2.zero)
                {
                    if (!laserGroundHitParticles[0].transform.parent.gameObject.activeSelf)
                    {
                        laserGroundHitParticles[0].transform.parent.gameObject.SetActive(true);
                    }
                    
                    laserGroundHitParticles[0].transform.parent.transform.position = hitPoint;
                }
            }
        }

    }

    /// <summary>
    /// Closes the beam horizontally to zero over 0.5 s and stops every ground-hit particle system.
    /// The pulse systems are stopped only when the first one is still running.
    /// </summary>
    public void DeactivateEffects()
    {
        currentTween = transform.DOScaleX(0f, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            currentTween = null;
        });

        for (int i = 0; i < laserGroundHitParticles.Length; i++)
        {
            laserGroundHitParticles[i].Stop();
        }

        if (!lasersPulseParticles[0].isStopped)
        {
            for (int i = 0; i < lasersPulseParticles.Length; i++)
            {
                lasersPulseParticles[i].Stop();
            }
        }
        
    }

    /// <summary>
    /// Returns the distance to the first hit in the RaycastAll result that is tagged GroundTag, and
    /// writes its point to hitPoint. When no such hit exists it returns -1 and hitPoint stays
    /// Vector2.zero. The ray starts at origin but points along this mirror's up axis.
    /// </summary>
    public float GetDistanceToGround2D(Transform origin, float maxDistance, LayerMask groundLayer, out Vector2 hitPoint)
    {
        hitPoint = Vector2.zero;

        foreach (var hit in Physics2D.RaycastAll(origin.position, transform.up, maxDistance, groundLayer))
        {
            if (hit.collider != null && hit.collider.CompareTag("GroundTag"))
            {
                hitPoint = hit.point;

                return hit.distance;
            }
        }

        return -1f;
    }

    /// <summary>
    /// Starts the fade-out by restarting the countdown with fadeIn false. It then detaches the
    /// parent from its own parent so that the parent keeps its world position, and schedules the
    /// return to the pool 4 seconds later.
    /// </summary>
    public void DisableThis()
    {
        laserIsActive = false;

        fadeCurveTime = tairaBoss.tairaData.yellowMirrorFadeDuration;

        fadeIn = false;

        transform.parent.parent = null;
        Invoke(nameof(ReturnToPool), 4f);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // This runs every physics step while overlapping, so characters other than the player take
        // a hit each step; the player is skipped once laserAlreadyHitPlayer is set.
        IDamageable damageable = collision.GetComponent<IDamageable>();

        if (damageable != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
        {
            if (!collision.CompareTag("PlayerTag") || !laserAlreadyHitPlayer)
            {
                if (collision.CompareTag("PlayerTag"))
                {
                    // The downward-hit flag is raised before TakeHit, so the player's hit handling
                    // can read it.
                    GameMaster.EnemyDownwardsHitOnPlayer = true;
                }

                damageable.TakeHit(1f, 2, HitEffectsScript.HitEffect.GuardBreakOnPlayer, null);

                // The shared flag is set only if the hit actually registered, so a hit the player
                // ignores still leaves the laser able to hit later.
                if(collision.gameObject.CompareTag("PlayerTag") && damageable.HasTakenHit)
                {
                    laserAlreadyHitPlayer = true;
                }
            }
        }
    }

    /// <summary>
    /// The parent object, not this mirror alone, goes back to the boss pool. The loop sound fades
    /// out but stays valid for reuse on the next enable.
    /// </summary>
    private void ReturnToPool()
    {
        if (tairaBoss != null && gameObject != null)
        {
            if (loopSound.isValid())
            {
                loopSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }

            tairaBoss.ReturnToPool(transform.parent.gameObject);
        }
    }
}
