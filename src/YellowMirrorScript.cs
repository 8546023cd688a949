/*
 * Controls the yellow boss's mirror, which starts spinning in FixedUpdate and returns to the
 * boss's virtual position after its skills. Each frame in a fight, Update checks whether a reflect
 * can begin. If so, the mirror flies to a point ahead of the tracked projectile, turns toward the
 * first enemy target and sets the reflect cooldown start. Otherwise, once a return has been
 * requested and the boss allows it, the mirror re-parents and glides home. Laser and Radiate
 * unparent the mirror and hand off to the laser and radiate scripts. Every move goes through
 * CurrentMirrorMoveTween, which is killed before a new one starts; a non-null tween counts as the
 * mirror being busy.
 */
using DG.Tweening;
using UnityEngine;

public class YellowMirrorScript : MonoBehaviour
{
    [SerializeField] YellowLaserScript laserScript;
    [SerializeField] RadiateParentScript radiateParentScript;
    [SerializeField] Animator anim;
    [SerializeField] AfterimageObjScript afterimageObj;
    [SerializeField] SpriteRenderer mirrorSprite;
    [SerializeField] public ParticleSystem[] lasersPulseParticles;
    [SerializeField] GameObject reflectParticlesObj;
    public BossYellow bossYellow;
    public bool isReflecting;
    /// <summary>
    /// Set by SetMirrorShouldReturnToDefaultPos and consumed by Update once the boss allows the
    /// mirror back.
    /// </summary>
    private bool shouldReturnToDefaultPos;
    public Tween CurrentMirrorMoveTween { get; private set; }
    public bool MirrorIsRotating { get; private set; }
    Vector2 lastBossPosition;
    private void Awake()
    {
        bossYellow = FindObjectOfType<BossYellow>();
    }
    void Start()
    {
        MirrorIsRotating = true;
    }
    void Update()
    {
        if (GameMaster.IsFightingBoss)
        {
            // A reflect needs all of these: reflect unlocked, its cooldown check passing, a
            // projectile to use, no laser or radiate running, and the boss not in its blink
            // attack.
            if (bossYellow != null && bossYellow.UnlockedMirrorReflect &&
                bossYellow.CheckReflectCooldown() && bossYellow.ProjectileToUseMirrorOn != null
                && !laserScript.laserIsActive && !radiateParentScript.radiateIsActive &&
                bossYellow.BossYellowSM.CurrentState != bossYellow.YellowAtkBlink)
            {
                isReflecting = true;
                MirrorIsRotating = false;
                // Places the mirror ahead along the projectile's z rotation. At angle 0 with
                // distance 3, a projectile at (5,2) gives (8,2).
                float projectilePosAngle = (bossYellow.ProjectileToUseMirrorOn.transform.rotation.eulerAngles.z) * Mathf.Deg2Rad;
                Vector2 newPos = new Vector2(
                bossYellow.ProjectileToUseMirrorOn.transform.position.x + Mathf.Cos(projectilePosAngle) * bossYellow.bossYellowData.mirrorInDistanceFromHomingProjectile,
                bossYellow.ProjectileToUseMirrorOn.transform.position.y + Mathf.Sin(projectilePosAngle) * bossYellow.bossYellowData.mirrorInDistanceFromHomingProjectile);
                bossYellow.CurrentMirrorPositionIn = newPos;
                // Angle of the vector from the target to the mirror point. In the example above,
                // with the target at (0,2), this gives 0; the sprite then gets 180, so its right
                // axis faces the target.
                bossYellow.CurrentMirrorRotationIn = Mathf.Atan2((newPos.y - GameMaster.CurrentTargetForEnemiesList[0].position.y), (newPos.x - GameMaster.CurrentTargetForEnemiesList[0].position.x)) * Mathf.Rad2Deg;
                // The projectile is told to be teleported to the same point.
                bossYellow.ProjectileToUseMirrorOn.SetProjectileToBeTeleportedWithMirror(newPos);
                mirrorSprite.transform.rotation = Quaternion.Euler(0, 0, bossYellow.CurrentMirrorRotationIn + 180);
                MoveMirrorToReflectPosition(bossYellow.CurrentMirrorPositionIn);
                anim.SetBool("turn", true);
                // The reflect cooldown starts when the reflect begins, not when it ends.
                bossYellow.ReflectCooldownStartTime = Time.time;
            }
            else if (shouldReturnToDefaultPos && bossYellow.MirrorCanReturnToBoss)
            {
                ReturnMirrorToDefaultPos();
            }
        }
        else
        {
            gameObject.SetActive(false);
        }

    }
    private void FixedUpdate()
    {
        if (MirrorIsRotating)
        {
            mirrorSprite.transform.Rotate(0, 0, bossYellow.bossYellowData.mirrorRotateSpeed * Time.deltaTime);
        }
    }
    public void DetachMirrorDuringBlink()
    {
        // During a reflect the move in flight is kept so the mirror still reaches its point.
        // Unparenting stops the boss's blink from carrying the mirror along.
        lastBossPosition = bossYellow.yellowVirtualPosition.position;
        if (isReflecting == false)
        {
            KillCurrentTweenIfNotNull();
        }
        transform.parent = null;
    }
    public bool CheckIfMirrorIsUsingSkill()
    {
        // Also true while the mirror is not parented to the virtual position, so a free-standing
        // mirror counts as busy until it is home.
        return isReflecting || laserScript.laserIsActive || radiateParentScript.radiateIsActive ||
            CurrentMirrorMoveTween != null || transform.parent != bossYellow.yellowVirtualPosition;
    }
    public void ResetMirrorRotation()
    {
        mirrorSprite.transform.rotation = Quaternion.Euler(Vector3.zero);
    }
    public void CallSpawnAfterimage()
    {
        afterimageObj.SpawnAfterimage();
    }
    public void ProjectileWasReflected()
    {
        reflectParticlesObj.transform.rotation = mirrorSprite.transform.rotation;
        reflectParticlesObj.SetActive(true);
        KillCurrentTweenIfNotNull();
        // Subtracting the vector along the sprite's right axis, which faces the target, pushes the
        // mirror away from it. For example, distance 2 with right = (-1,0) moves it 2 units toward
        // +x.
        Vector2 knockbackVector = (bossYellow.bossYellowData.mirrorReflectKnockbackDistance * mirrorSprite.transform.right);
        Vector2 knockBackPos = new Vector2(transform.position.x - knockbackVector.x, transform.position.y - knockbackVector.y);
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowMirror_Impact, transform.position);
        // On completion the animation resets, the reflect is cleared and a return is requested;
        // Update then brings the mirror home when the boss allows.
        CurrentMirrorMoveTween = transform.DOMove(knockBackPos, bossYellow.bossYellowData.mirrorReflectKnockbackDuration).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            CurrentMirrorMoveTween = null;
            anim.SetBool("turn", false);
            SetIsReflectingFalse();
            SetMirrorShouldReturnToDefaultPos();
        });
    }
    public void SetIsReflectingFalse()
    {
        isReflecting = false;
    }
    public void MoveMirrorToRadiatePosition()
    {
        KillCurrentTweenIfNotNull();
        transform.parent = null;
        // Travel time grows with distance: 8 units × 0.25 gives 2 seconds. The same time is added
        // to the hub state's idle time and passed to InvokeRadiate.
        float travelTime = Vector2.Distance(transform.position, bossYellow.bossYellowData.mirrorRadiatePosition) * bossYellow.bossYellowData.mirrorRadiateMoveTimeMultiplier;
        bossYellow.BossYellowHubState.AddIdleTime(travelTime);
        radiateParentScript.InvokeRadiate(travelTime);
        CurrentMirrorMoveTween = transform.DOMove(bossYellow.bossYellowData.mirrorRadiatePosition, travelTime).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            CurrentMirrorMoveTween = null;
        });
    }
    public void MoveMirrorToReflectPosition(Vector2 targetPos)
    {
        KillCurrentTweenIfNotNull();
        transform.parent = null;
        MirrorIsRotating = false;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowMirror_Fly, transform.position);
        CurrentMirrorMoveTween = transform.DOMove(targetPos, bossYellow.bossYellowData.mirrorReflectTravelDuration)
        .SetEase(Ease.OutSine).OnComplete(() =>
        {
            CurrentMirrorMoveTween = null;
        });
    }
    public void SetMirrorShouldReturnToDefaultPos()
    {
        // Cancels any pending Invoke of this method by name, so a delayed call does not run it
        // again later.
        CancelInvoke("SetMirrorShouldReturnToDefaultPos");
        shouldReturnToDefaultPos = true;
    }
    void ReturnMirrorToDefaultPos()
    {
        shouldReturnToDefaultPos = false;
        reflectParticlesObj.SetActive(false);
        KillCurrentTweenIfNotNull();
        // Re-parenting first makes local zero the boss's virtual position; the trip takes a fixed
        // 1 second.
        transform.parent = bossYellow.yellowVirtualPosition;
        MirrorIsRotating = true;
        CurrentMirrorMoveTween = transform.DOLocalMove(Vector2.zero, 1).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            // The laser pulse particle group is hidden only once the mirror has arrived.
            lasersPulseParticles[0].transform.parent.gameObject.SetActive(false);
            MirrorIsRotating = true;
            CurrentMirrorMoveTween = null;
        });
    }
    public void Laser()
    {
        if (!laserScript.laserIsActive)
        {
            transform.parent = null;
            KillCurrentTweenIfNotNull();
            CurrentMirrorMoveTween = transform.DOMoveY(transform.position.y + bossYellow.bossYellowData.mirrorLaserUpTweenDistance, bossYellow.bossYellowData.mirrorLaserUpTweenDuration).SetEase(Ease.OutSine).OnComplete(() =>
            {
                CurrentMirrorMoveTween = null;
            });
            // Pushing the start 99 seconds ahead holds the laser cooldown while the beam is up;
            // the laser's DisableThis sets it back to Time.time.
            bossYellow.LaserBeamCooldownStartTime = Time.time + 99;
            laserScript.laserIsActive = true;
            lasersPulseParticles[0].transform.parent.gameObject.SetActive(true);
            // Cleared before enabling so the beam's OnEnable aims at the target.
            YellowLaserScript.radiateAttack = false;
            laserScript.gameObject.SetActive(true);
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowLaser_Single, transform.position);
        }
    }
    public void Radiate()
    {
        if (!radiateParentScript.radiateIsActive)
        {
            transform.parent = null;
            // Same 99-second hold, here for the radiate cooldown while the radiate runs.
            bossYellow.RadiateCooldownStartTime = Time.time + 99;
            MoveMirrorToRadiatePosition();
        }
    }
    public void KillCurrentTweenIfNotNull()
    {
        if (CurrentMirrorMoveTween != null)
        {
            CurrentMirrorMoveTween.Kill();
            CurrentMirrorMoveTween = null;
        }
    }
}
