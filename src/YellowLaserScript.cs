/*
 * Runs the yellow mirror's laser beam. When enabled, it aims at the first enemy target plus an
 * angle offset and widens, and Update then turns it toward the target at a rate taken from a
 * curve. Once the collider is enabled, FixedUpdate stretches the beam to a ground raycast from the
 * mirror and moves the ground-hit particle group and a shared FMOD sound to the impact point. The
 * static radiateAttack flag turns off aiming for the radiate variant. The static
 * laserAlreadyHitPlayer flag limits player damage to one landed hit per activation, shared by all
 * instances.
 */
using DG.Tweening;
using UnityEngine;

public class YellowLaserScript : MonoBehaviour
{
    public bool laserIsActive;
    /// <summary>
    /// Set by the mirror before enabling the beam. When true, the beam keeps its placed rotation
    /// and DisableThis does not set the laser cooldown.
    /// </summary>
    public static bool radiateAttack;
    BossYellow bossYellow;
    Collider2D hitbox;
    Rigidbody2D rb;
    public static bool laserAlreadyHitPlayer;
    float aimCurveTime;
    Tween currentTween;
    /// <summary>
    /// Latches on the first step the hitbox is seen enabled and stays on until OnEnable, so the
    /// length keeps updating even if the collider is later turned off.
    /// </summary>
    bool hitboxStarted;
    [SerializeField] ParticleSystem[] laserGroundHitParticles;
    /// <summary>
    /// Static so every laser shares one ground-hit sound instance, which is created lazily on the
    /// first ground hit.
    /// </summary>
    public static FMOD.Studio.EventInstance laserHitGroundSound;
    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        bossYellow = FindObjectOfType<BossYellow>();
        hitbox = GetComponent<Collider2D>();
    }
    private void Update()
    {
        if (!radiateAttack)
        {
            Vector3 targetPos = (GameMaster.CurrentTargetForEnemiesList[0].position - bossYellow.yellowMirror.transform.position).normalized;
            Quaternion targetRot = Quaternion.LookRotation(Vector3.forward, targetPos);
            // LookRotation with the target as the up vector points the beam's up axis at the
            // target; keeping only z keeps the turn in the 2D plane.
            Quaternion fixedRot = Quaternion.Euler(0, 0, targetRot.eulerAngles.z);
            aimCurveTime += Time.deltaTime;
            // Caps the turn at curve(aimCurveTime) × deltaTime degrees. For example, a curve value
            // of 90 at 0.02 seconds allows 1.8 degrees this frame. aimCurveTime restarts on each
            // enable.
            Quaternion rotation = Quaternion.RotateTowards(transform.rotation, fixedRot, bossYellow.bossYellowData.mirrorLaserAimSpeedCurve.Evaluate(aimCurveTime) * Time.deltaTime);
            rb.SetRotation(rotation);
        }
    }
    void FixedUpdate()
    {
        if (hitbox.enabled || hitboxStarted)
        {
            if (!hitboxStarted)
            {
                hitboxStarted = true;
                // Collapses the length to 0 while keeping full width, so the beam grows out from
                // the mirror on the next step.
                transform.localScale = new Vector2(1, 0);
            }
            else
            {
                float distance;
                Vector2 hitPoint;
                distance = GetDistanceToGround2D(bossYellow.yellowMirror.transform, 30, bossYellow.bossYellowData.whatIsGround, out hitPoint);
                // Length scale = distance / 22.5 + 0.01; a ground hit 9 units away gives 0.41.
                transform.localScale = new Vector2(1, distance / 22.5f + 0.01f);
                // GetDistanceToGround2D leaves hitPoint at zero when nothing tagged as ground is
                // hit.
                if(hitPoint!=Vector2.zero)
                {
                    // The particle group is switched on once per activation, and the sound starts
                    // only if it is not already playing.
                    if (!laserGroundHitParticles[0].transform.parent.gameObject.activeSelf)
                    {
                        laserGroundHitParticles[0].transform.parent.gameObject.SetActive(true);
                        if(!laserHitGroundSound.isValid())
                        {
                            laserHitGroundSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowLaser_HitGround);
                        }
                        FMOD.Studio.PLAYBACK_STATE state;
                        laserHitGroundSound.getPlaybackState(out state);
                        if (state != FMOD.Studio.PLAYBACK_STATE.PLAYING)
                        {
                            // Attaching makes the sound follow the particle group as it moves to
                            // each new hit point.
                            FMODUnity.RuntimeManager.AttachInstanceToGameObject(laserHitGroundSound, laserGroundHitParticles[0].transform.parent.gameObject);
                            laserHitGroundSound.start();
                        }
                    }
                    laserGroundHitParticles[0].transform.parent.transform.position = hitPoint;
                }
            }
        }
    }
    public void DeactivateEffects()
    {
        // Only narrows the width to zero over half a second; it does not disable the object.
        currentTween = transform.DOScaleX(0, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            currentTween = null;
        });
        for (int i = 0; i < laserGroundHitParticles.Length; i++)
        {
            laserGroundHitParticles[i].Stop();
        }

        // Only the first pulse system is checked to decide whether to stop them all.
        if (!bossYellow.yellowMirror.lasersPulseParticles[0].isStopped)
        {
            for (int i = 0; i < bossYellow.yellowMirror.lasersPulseParticles.Length; i++)
            {
                bossYellow.yellowMirror.lasersPulseParticles[i].Stop();
            }
        }
    }

    public float GetDistanceToGround2D(Transform origin, float maxDistance, LayerMask groundLayer, out Vector2 hitPoint)
    {
        hitPoint = Vector2.zero;
        // Casts along the beam's up axis from the mirror, masked to the ground layer. The first
        // hit in the returned array that carries GroundTag wins.
        RaycastHit2D[] hits = Physics2D.RaycastAll(origin.position, transform.up, maxDistance, groundLayer);
        foreach (var hit in hits)
        {
            if (hit.collider != null && hit.collider.CompareTag("GroundTag"))
            {
                hitPoint = hit.point;
                return hit.distance;
            }
        }
        // On a miss, hitPoint stays at zero.
        return -1f; // No ground found
    }
    private void OnEnable()
    {
        if (!radiateAttack)
        {
            Vector3 targetPos = (GameMaster.CurrentTargetForEnemiesList[0].position - bossYellow.yellowMirror.transform.position).normalized;
            Quaternion targetRot = Quaternion.LookRotation(Vector3.forward, targetPos);
            int angleAdjust;
            // If the target is at or right of the mirror, the offset is added; otherwise it is
            // subtracted. With an offset of 30 and a target at z = 200 facing right, the beam
            // starts at 230 and Update sweeps it in.
            if (GameMaster.CurrentTargetForEnemiesList[0].position.x >= bossYellow.yellowMirror.transform.position.x)
            { angleAdjust = 1; }
            else
            {
                angleAdjust = -1;
            }
            Quaternion addedRot = Quaternion.Euler(0, 0, targetRot.eulerAngles.z + bossYellow.bossYellowData.mirrorLaserAimAddedAngle * angleAdjust);
            transform.rotation = addedRot;
            aimCurveTime = 0;
        }
        // Width 0, length 1, then the width tweens to 0.9 over 0.5 seconds.
        transform.localScale = new Vector2(0, 1);
        currentTween = transform.DOScaleX(0.9f, 0.5f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            currentTween = null;
        });
        // Reset on each activation so the player can be hit once more.
        laserAlreadyHitPlayer = false;
        if (laserHitGroundSound.isValid())
        {
            FMOD.Studio.PLAYBACK_STATE state;
            laserHitGroundSound.getPlaybackState(out state);
            if (state == FMOD.Studio.PLAYBACK_STATE.PLAYING)
            {
                laserHitGroundSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
        }
        // Hiding the group lets FixedUpdate show it again and restart the sound on the first
        // ground hit.
        laserGroundHitParticles[0].transform.parent.gameObject.SetActive(false);
        hitboxStarted = false;
    }
    public void DisableThis()
    {
        // Asks the mirror to go home. For the aimed laser, the cooldown start replaces the
        // Time.time + 99 hold set by the mirror's Laser.
        bossYellow.yellowMirror.SetMirrorShouldReturnToDefaultPos();
        if (!radiateAttack)
        {
            bossYellow.LaserBeamCooldownStartTime = Time.time;
        }
        laserIsActive = false;
        gameObject.SetActive(false);
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable hit = collision.GetComponent<IDamageable>();
        // Only IDamageable objects on the character layer are hit.
        if (hit != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
        {
            // The player is skipped once already hit; other characters take a hit on every stay
            // call.
            if (!(collision.CompareTag("PlayerTag") && laserAlreadyHitPlayer))
            {
                if (collision.CompareTag("PlayerTag"))
                {
                    // If the point on the player's collider closest to the beam's center lies at
                    // its top edge (within 0.01), the hit is flagged as coming from above.
                    if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }
                int angleAdjust;
                // The side is passed to TakeHit: -1 when the laser's pivot is at or right of the
                // target, 1 otherwise.
                if (transform.position.x >= collision.transform.position.x)
                { angleAdjust = -1; }
                else
                {
                    angleAdjust = 1;
                }
                hit.TakeHit(bossYellow.bossYellowData.mirrorLaserDamage, angleAdjust,HitEffectsScript.HitEffect.GuardBreakOnPlayer);
                // Latches only when the hit landed, so a hit the player avoided lets later stay
                // calls try again.
                if (collision.gameObject.CompareTag("PlayerTag") && hit.HasTakenHit)
                {
                    laserAlreadyHitPlayer = true;
                }
            }
        }
    }
}
