/*
 * Drives one pooled projectile of the pink boss, whose kind (basic bullet, shuriken, giant bullet,
 * walking cat that can become a tiger, or a buffed stomp, tail whip or rasengan trail) is copied
 * from a static field each time the object is enabled. OnEnable sets damage, sound and either a
 * speed curve or a DOTween path for that kind. FixedUpdate turns the curve into Rigidbody
 * velocity, and Update ends the projectile by time or boss state. Trigger callbacks deal damage
 * and call Explode, and animation events call the public methods. ReturnToPool undoes the
 * per-spawn state and hands the object back to the boss's pool list.
 */
using DG.Tweening;
using UnityEngine;

public class BossPinkBasicBulletScript : MonoBehaviour, IDamageable
{
    Rigidbody2D rb;
    Collider2D hitbox;
    BossPink bossPink;

    float curveTime;
    float speedMultiplier;

    [SerializeField] Animator anim;
    [SerializeField] SpriteRenderer spriteRenderer;

    [SerializeField] Transform auxTransform;

    [SerializeField] ParticleSystem shurikenTrail;
    [SerializeField] AfterimageObjScript shurikenAfterimage;
    [SerializeField] GameObject shurikenSpriteObj;
    [SerializeField] ParticleSystem[] buffedTailWhipToFade;
    [SerializeField] ParticleSystem giantBulletTrail; //This is inside the bullet object!

    /// <summary>
    /// OnEnable copies this into thisBulletType, so its value at the moment of activation decides
    /// the kind, and changing it later does not affect bullets already active.
    /// </summary>
    public static pinkBulletType currentStaticBulletType; //Set this before calling the pool's spawn method
    Tween currentTween;

    pinkBulletType thisBulletType;
    /// <summary>
    /// Despite the name, this holds the full spawn position; the Shuriken_Hell return tween moves
    /// back to it.
    /// </summary>
    Vector3 startPosX; //For Shurikens only, start at default, used to go "Home" after traveling
    AnimationCurve currentCurve;
    bool isExploding;
    bool isFading;
    /// <summary>
    /// Assigned in the type branches of OnEnable and replaced by TigerTransformation.
    /// </summary>
    int bulletDamage; //Set at bullet's Awake based on the type that was spawned

    public enum pinkBulletType
    {
        //Careful changing this order. They are used in the Animator
        Basic,
        Shuriken_Default,
        Shuriken_Hell,
        GiantBullet,
        WalkingCat,
        Tiger,
        BuffedRasenganTrail,
        BuffedTailWhip,
        BuffedStomp,
        /// <summary>
        /// Shares GiantBullet's integer, so the Animator parameter and every comparison in this
        /// script treat it exactly as GiantBullet.
        /// </summary>
        GiantBulletIndicator = GiantBullet, // a pattern whose type is this fires one giant bullet
    }

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        // Every projectile reads its tuning data, pool and camera shake from this one boss, so a
        // BossPink must exist in the scene when the projectile wakes.
        bossPink = FindObjectOfType<BossPink>();
        hitbox = GetComponent<Collider2D>();
    }

    private void OnEnable()
    {
        // Pooled objects keep their fields between uses, so each flag, trigger and the old tween
        // are cleared before the new kind is configured.
        isFading = false;
        alreadyHitPlayer = false;
        isExploding = false;
        anim.ResetTrigger("trigger");
        anim.ResetTrigger("explode");

        thisBulletType = currentStaticBulletType;
        KillCurrentTweenIfNotNull();
        speedMultiplier = 1f;

        anim.SetInteger("bulletType", (int)thisBulletType);
        spriteRenderer.enabled = true;
        spriteRenderer.sortingLayerName = "Foreground";

        if (thisBulletType == pinkBulletType.BuffedStomp)
        {
            spriteRenderer.sortingLayerName = "Enemy And Platforms";
            currentCurve = bossPink.bossPinkData.buffStompCurve;
            bulletDamage = bossPink.bossPinkData.stompDamage;
        }
        else if (thisBulletType == pinkBulletType.BuffedTailWhip)
        {
            soundLoop = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_Bullet_TailWhipBuffed);
            FMODUnity.RuntimeManager.AttachInstanceToGameObject(soundLoop, gameObject);
            soundLoop.start();

            currentCurve = bossPink.bossPinkData.buffTailWhipProjectileCurve;
            bulletDamage = bossPink.bossPinkData.tailWhipDamage;
        }
        else if (thisBulletType == pinkBulletType.BuffedRasenganTrail)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_Bullet_RasenganExplosion, transform.position);

            spriteRenderer.sortingLayerName = "Enemy And Platforms";
            bulletDamage = bossPink.bossPinkData.rasenganDamage;
        }
        else if (thisBulletType == pinkBulletType.WalkingCat)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_WalkingCat_Peek, transform.position);

            bulletDamage = bossPink.bossPinkData.catDamage;
            // Marking the player as already hit stops the peeking cat from dealing contact damage;
            // it can only hurt once it explodes, which clears the flag in
            // ActivateCatExplosionEffect.
            alreadyHitPlayer = true;

            // The cat walks toward the far side of the arena: spawned at x = 4 it gets direction
            // -1, at x = -4 direction 1.
            if (transform.position.x > 0f)
            {
                CatWalkDirection = -1;
            }
            else
            {
                CatWalkDirection = 1;
            }
        }
        else if (thisBulletType == pinkBulletType.GiantBullet)
        {
            giantBulletTrail.gameObject.SetActive(true);
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_GiantBullet_Cast, transform.position);
            bulletDamage = bossPink.bossPinkData.giantBulletDamage;
        }
        else if (thisBulletType == pinkBulletType.Shuriken_Default || thisBulletType == pinkBulletType.Shuriken_Hell)
        {
            soundLoop = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_Shuriken_Loop);
            FMODUnity.RuntimeManager.AttachInstanceToGameObject(soundLoop, gameObject);
            soundLoop.start();

            shurikenAfterimage.spawnImagesAutomatically = true;
            bulletDamage = bossPink.bossPinkData.shurikenDamage;

            startPosX = transform.position;

            float travelDurationBack;
            Vector3 movePosition;
            float travelDuration;

            if (thisBulletType == pinkBulletType.Shuriken_Hell)
            {
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_GenericBulletCast, bossPink.transform.position);
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_Shuriken_Group, transform.position);

                // Target point is the spawn plus the facing angle's unit vector times the hell
                // distance; at 90 degrees, cos is 0 and sin is 1, so the shuriken moves straight
                // up by that distance.
                movePosition = new Vector3(startPosX.x + (Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad)) * bossPink.bossPinkData.shurikenTravelDistanceHell, startPosX.y + (Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad)) * bossPink.bossPinkData.shurikenTravelDistanceHell, startPosX.z);
                // Duration scales with distance, so a multiplier of 0.1 and a distance of 8 give
                // 0.8 seconds each way.
                travelDuration = bossPink.bossPinkData.shurikenTravelTimeMultiplierHell * bossPink.bossPinkData.shurikenTravelDistanceHell;
                travelDurationBack = bossPink.bossPinkData.shurikenTravelTimeMultiplierHell * bossPink.bossPinkData.shurikenTravelDistanceHell;

                currentTween = transform.DOMove(movePosition, travelDuration).SetEase(Ease.InOutSine).SetDelay(bossPink.bossPinkData.shurikenGoDelay).OnComplete(() =>
                {
                    // Turning 180 degrees on Y mirrors the shuriken for the return leg, and
                    // clearing alreadyHitPlayer lets the same shuriken hit the player again on the
                    // way back.
                    transform.Rotate(0f, 180f, 0f);
                    alreadyHitPlayer = false;
                    currentTween = transform.DOMove(startPosX, travelDurationBack).SetEase(Ease.InSine).SetDelay(bossPink.bossPinkData.shurikenReturnDelay).OnComplete(() =>
                    {
                        currentTween = null;
                    });
                });
            }
            else
            {
                // Counts ground shurikens currently active; Update decrements it when one reaches
                // its duration.
                shurikenActiveCount++;
                movePosition = new Vector3(startPosX.x + (Mathf.Cos(transform.eulerAngles.z * Mathf.Deg2Rad)) * bossPink.bossPinkData.shurikenTravelDistanceGroundIn, startPosX.y + (Mathf.Sin(transform.eulerAngles.z * Mathf.Deg2Rad)) * bossPink.bossPinkData.shurikenTravelDistanceGroundIn, startPosX.z);
                travelDuration = bossPink.bossPinkData.shurikenTravelTimeMultiplierGround * bossPink.bossPinkData.shurikenTravelDistanceGroundIn;
                travelDurationBack = bossPink.bossPinkData.shurikenTravelTimeMultiplierGround * bossPink.bossPinkData.shurikenTravelDistanceGroundOut;

                currentTween = transform.DOMove(movePosition, travelDuration).SetEase(Ease.InOutSine).OnComplete(() =>
                {
                    transform.Rotate(0f, 180f, 0f);
                    alreadyHitPlayer = false;

                    int goDirection;
                    // The outward leg is horizontal toward the arena centre: at x = 3 it moves
                    // left by shurikenTravelDistanceGroundOut, at x = -3 it moves right.
                    if (transform.position.x > 0f)
                    {
                        goDirection = -1;
                    }
                    else
                    {
                        goDirection = 1;
                    }

                    currentTween = transform.DOMoveX(transform.position.x + (bossPink.bossPinkData.shurikenTravelDistanceGroundOut * goDirection), travelDurationBack).SetEase(Ease.InSine).SetDelay(bossPink.bossPinkData.shurikenReturnDelay).OnComplete(() =>
                    {
                        currentTween = null;
                    });
                });
            }
        }
        else
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_GenericBulletCast, bossPink.transform.position);
            bulletDamage = bossPink.bossPinkData.basicBulletDamage;
            currentCurve = bossPink.bossPinkData.basicBulletSpeedCurve;
        }

        // Both the speed curve and the lifetime checks in Update are measured from this reset.
        curveTime = 0f;
    }

    private void Update()
    {
        // Projectiles remove themselves as soon as the boss fight ends or the boss enters
        // SecondDeathRage, whatever their kind.
        if (!GameMaster.IsFightingBoss || bossPink.SecondDeathRage)
        {
            ReturnToPool();
            return;
        }

        if (thisBulletType == pinkBulletType.WalkingCat)
        {
            // Bounds are mirrored: with catSpawnPosition.x = 10, a cat walking right is pooled
            // once x reaches 10, and one walking left once x reaches -10.
            if ((CatWalkDirection == 1 && transform.position.x >= bossPink.bossPinkData.catSpawnPosition.x) || (CatWalkDirection == -1 && transform.position.x <= -bossPink.bossPinkData.catSpawnPosition.x))
            {
                ReturnToPool();
                return;
            }
        }

        // isFading makes each fade trigger fire only once; the Animator then plays the fade for
        // the current bulletType.
        if (!isFading)
        {
            if (thisBulletType == pinkBulletType.Shuriken_Default)
            {
                if (curveTime >= bossPink.bossPinkData.shurikenDurationDefault)
                {
                    shurikenActiveCount--;
                    isFading = true;
                    anim.SetTrigger("trigger");
                }
            }
            else if (thisBulletType == pinkBulletType.Shuriken_Hell)
            {
                if (curveTime >= bossPink.bossPinkData.shurikenDurationHell)
                {
                    isFading = true;
                    anim.SetTrigger("trigger");
                }
            }
            else if (thisBulletType == pinkBulletType.Basic)
            {
                // && binds tighter than ||, so this reads as (state is Attack0 and past the hell
                // limit) or (state is anything else and past the default limit).
                if (bossPink.BossPinkSM.CurrentState == bossPink.BossPinkAttack0 && curveTime >= bossPink.bossPinkData.basicBulletMaxDurationHell || bossPink.BossPinkSM.CurrentState != bossPink.BossPinkAttack0 && curveTime >= bossPink.bossPinkData.basicBulletMaxDurationDefault)
                {
                    isFading = true;
                    anim.SetTrigger("trigger");
                }
            }
        }
    }

    public void SetLayerToEnemy()
    {
        spriteRenderer.sortingLayerName = "Enemy And Platforms";
    }

    void FixedUpdate()
    {
        if (thisBulletType == pinkBulletType.Shuriken_Default || thisBulletType == pinkBulletType.Shuriken_Hell)
        {
            //Stopped using transform.rotates because they suffer from gimbal lock
            shurikenSpriteObj.transform.rotation = Quaternion.Euler(shurikenSpriteObj.transform.eulerAngles.x, shurikenSpriteObj.transform.eulerAngles.y, shurikenSpriteObj.transform.eulerAngles.z + (Time.deltaTime * bossPink.bossPinkData.shurikenRotationSpeed));
        }

        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so curveTime advances
        // once per physics step.
        curveTime += Time.deltaTime;

        // With no curve the body is held still, so tween-driven kinds (shurikens, tiger jumps) and
        // exploding bullets are not also pushed by physics.
        if (currentCurve != null)
        {
            rb.velocity = transform.right * currentCurve.Evaluate(curveTime) * speedMultiplier;
        }
        else
        {
            rb.velocity = Vector2.zero;
        }
    }

    public int CatWalkDirection { get; private set; }

    /// <summary>
    /// OnEnable assigns no curve for GiantBullet, so it stays at rest until this sets its angle and
    /// speed curve and restarts curveTime at 0.
    /// </summary>
    public void FireGiantBullet(float newAngle) //Called by FireGiantBulletState through BossPink
    {
        curveTime = 0f;
        anim.SetTrigger("trigger");

        transform.rotation = Quaternion.Euler(0f, 0f, newAngle);
        currentCurve = bossPink.bossPinkData.giantBulletSpeedCurve;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Touching a character makes the cat explode; damage itself comes from OnTriggerStay2D
        // once isExploding is true.
        if (thisBulletType == pinkBulletType.WalkingCat && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && !isExploding)
        {
            Explode();
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageableComponent = collision.GetComponent<IDamageable>();



        //Damaging Part

        if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && damageableComponent != null)
        {
            // Non-player damageables can be hit on every stay frame; the player is hit at most
            // once until alreadyHitPlayer is cleared.
            if (!collision.CompareTag("PlayerTag") || !alreadyHitPlayer)
            {
                if (thisBulletType != pinkBulletType.WalkingCat || isExploding)
                {
                    if (collision.CompareTag("PlayerTag"))
                    {
                        // The player's closest point to the bullet's centre only reaches the
                        // player's top edge when the bullet touches from above; the 0.01 tolerance
                        // counts a contact right at the edge.
                        if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f) //Inside area is centermax.y - 0.01f or so. We check if touching or above.
                        {
                            GameMaster.EnemyDownwardsHitOnPlayer = true;
                        }
                    }

                    int directionToHit;
                    // A bullet nearly still horizontally (speed up to 0.1) with no tween running
                    // passes 2 instead of a side; otherwise the side of auxTransform that the
                    // contact point lies on decides: right is 1, left is -1.
                    if (Mathf.Abs(rb.velocity.x) <= .1f && currentTween == null)
                    {
                        directionToHit = 2;
                    }
                    else if (collision.ClosestPoint(hitbox.bounds.center).x > auxTransform.position.x)
                    {
                        directionToHit = 1;
                    }
                    else
                    {
                        directionToHit = -1;
                    }

                    if (thisBulletType == pinkBulletType.Tiger)
                    {
                        damageableComponent.TakeHit(bulletDamage, directionToHit, HitEffectsScript.HitEffect.GuardBreakOnPlayer, null);
                    }
                    else
                    {
                        damageableComponent.TakeHit(bulletDamage, directionToHit, HitEffectsScript.HitEffect.None, null);
                    }

                    // Follow-up effects run only when the target reports it accepted the hit.
                    if (damageableComponent.HasTakenHit)
                    {
                        if (collision.CompareTag("PlayerTag"))
                        {
                            alreadyHitPlayer = true;

                            if (thisBulletType == pinkBulletType.Tiger)
                            {
                                if (bossPink.Player.HasTakenDamage)
                                {
                                    tigerHasHitPlayer = true;
                                }
                            }
                        }

                        // Only these three kinds are used up by a hit; shurikens, tigers, stomps,
                        // rasengan trails and exploding cats pass through and keep dealing damage.
                        switch (thisBulletType)
                        {
                            case pinkBulletType.Basic:
                            case pinkBulletType.GiantBullet:
                            case pinkBulletType.BuffedTailWhip:

                                if (!isExploding)
                                {
                                    Explode();
                                }

                                break;

                            default: break;
                        }
                    }

                    return;
                }
            }
        }

        if (!isExploding)
        {
            if (collision.CompareTag("WallTag") || collision.CompareTag("GroundTag"))
            {
                // The tail whip projectile explodes on walls but passes along the ground.
                if (thisBulletType == pinkBulletType.Basic || thisBulletType == pinkBulletType.GiantBullet || (thisBulletType == pinkBulletType.BuffedTailWhip && collision.CompareTag("WallTag")))
                {
                    Explode();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Besides hit handling, this is reached from TakeHit and OnTriggerEnter2D; callers check
    /// isExploding first so the effects run once per explosion.
    /// </summary>
    public void Explode()
    {
        switch (thisBulletType)
        {
            case pinkBulletType.GiantBullet:
                giantBulletTrail.Stop();
                SetCurveNull();
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_GiantBullet_Explosion, transform.position);
                GiantBulletShake();
                break;

            case pinkBulletType.Basic:
                SetCurveNull();
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_BasicBullet_Explosion, transform.position);
                break;

            case pinkBulletType.WalkingCat:
                bossPink.CatReference = null;
                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_WalkingCat_Explosion, transform.position);
                break;

            case pinkBulletType.BuffedTailWhip:
                for (int i = 0; i < buffedTailWhipToFade.Length; i++)
                {
                    buffedTailWhipToFade[i].Stop();
                }
                // The tail whip keeps its curve and slows by this factor while it fades, whereas
                // basic and giant bullets drop their curve and stop.
                speedMultiplier = bossPink.bossPinkData.buffTailWhipFadingSpeedMultiplier;
                break;

            default: break;
        }

        // Detaching means the explosion stays where it is even if the parent moves.
        transform.parent = null;
        isExploding = true;
        anim.SetTrigger("explode");
    }

    public void SetCurveNull()
    {
        currentCurve = null;
    }

    public void ActivateCatExplosionEffect()
    {
        // Re-enables player damage for the explosion, since the cat spawned with alreadyHitPlayer
        // set.
        alreadyHitPlayer = false;
        // PinkVfxObjScript reads this static in OnEnable, so it must be set before the pool
        // activates the effect.
        PinkVfxObjScript.pinkVfxState = 3;
        bossPink.ActivateObjectFromPool(bossPink.bossPinkData.pinkVfxObj, transform.position, Quaternion.Euler(0f, transform.eulerAngles.y, 0f), transform);
    }

    public void CatExplosionShake() //Called in its animation
    {
        bossPink.gameMaster.QueueShakeCamera(bossPink.bossPinkData.catExplosionShakeIntensity, bossPink.bossPinkData.catExplosionShakeDuration, 1);
    }

    public void GiantBulletShake()
    {
        bossPink.gameMaster.QueueShakeCamera(bossPink.bossPinkData.giantBulletShakeIntensity, bossPink.bossPinkData.giantBulletShakeDuration, 1);
    }

    public void StopShurikenTrail()
    {
        shurikenTrail.Stop();
        shurikenAfterimage.spawnImagesAutomatically = false;
    }

    public void CatStart()
    {
        bossPink.CatReference = this;
        currentCurve = bossPink.bossPinkData.catMovementCurve;
        anim.SetTrigger("trigger");
        SetLayerToEnemy();
    }

    /// <summary>
    /// Changes the cat into a Tiger in place: a new Animator state, damage and sound loop, and no
    /// curve, so the tiger moves only through TigerJump tweens.
    /// </summary>
    public void TigerTransformation()
    {
        tigerHasHitPlayer = false;

        currentCurve = null;
        thisBulletType = pinkBulletType.Tiger;
        anim.SetInteger("bulletType", (int)pinkBulletType.Tiger);
        bulletDamage = bossPink.bossPinkData.tigerDamage;
        bossPink.CatReference = null;

        soundLoop = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.pink_Tiger);
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(soundLoop, gameObject);
        soundLoop.start();
    }

    public void TigerJump()
    {
        alreadyHitPlayer = false;

        float jumpLength;

        int directionToPlayer; //Now, which direction are we going?
        if (GameMaster.CurrentTargetForEnemiesList[0].position.x > transform.position.x)
        {
            directionToPlayer = 1;
        }
        else
        {
            directionToPlayer = -1;
        }


        // The tiger only leaps at the player when already facing them; for example, with a target
        // distance of 5, an added distance of 2 and a minimum of 3 the leap is 7, while facing
        // away it is 3.
        if (CatWalkDirection == directionToPlayer)
        {
            jumpLength = Mathf.Clamp(GameMaster.ReturnDistanceBetweenEnemyTargetAnd(transform.position.x) + bossPink.bossPinkData.tigerJumpAddedTargetDistance, bossPink.bossPinkData.tigerMinJumpLength, float.MaxValue);
        }
        else
        {
            jumpLength = bossPink.bossPinkData.tigerMinJumpLength;
        }

        bossPink.gameMaster.QueueShakeCamera(bossPink.bossPinkData.tigerJumpShakeIntensityAndDuration.x, bossPink.bossPinkData.tigerJumpShakeIntensityAndDuration.y, 1);
        // The landing x is clamped between tigerJumpArenaLimits.x and .y, so a long leap stops at
        // the arena edge.
        Vector2 jumpWantedPos = new Vector2(Mathf.Clamp(transform.position.x + (jumpLength * CatWalkDirection), bossPink.bossPinkData.tigerJumpArenaLimits.x, bossPink.bossPinkData.tigerJumpArenaLimits.y), transform.position.y);
        currentTween = transform.DOJump(jumpWantedPos, bossPink.bossPinkData.tigerJumpPower, 1, bossPink.bossPinkData.tigerJumpDuration).SetEase(Ease.OutSine).OnComplete(() =>
        {
            bossPink.gameMaster.QueueShakeCamera(bossPink.bossPinkData.tigerLandShakeIntensityAndDuration.x, bossPink.bossPinkData.tigerLandShakeIntensityAndDuration.y, 1);

            // After landing the tiger slides 1 more unit the same way over 0.4 seconds, then its
            // final x is stored on the boss as LastTeleportPosX.
            currentTween = transform.DOMoveX(transform.position.x + (1f * CatWalkDirection), 0.4f).SetEase(Ease.OutSine).OnComplete(() =>
            {
                currentTween = null;
                bossPink.LastTeleportPosX = transform.position.x;
            });
        });
    }

    public void ReturnToPool()
    {
        // The activeSelf check keeps a second call in the same frame from adding the object to the
        // pool list twice.
        if (gameObject.activeSelf && bossPink != null)
        {
            soundLoop.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            if (thisBulletType == pinkBulletType.WalkingCat)
            {
                bossPink.CatReference = null;
            }

            giantBulletTrail.gameObject.SetActive(false);
            KillCurrentTweenIfNotNull();
            currentCurve = null;
            spriteRenderer.sprite = null;
            transform.parent = null;
            // The object is added to the pool before it is deactivated, and its position and
            // rotation are reset last.
            bossPink.gameObjectPoolBossPink.Add(gameObject);
            gameObject.SetActive(false);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
        }
    }

    public void KillCurrentTweenIfNotNull()
    {
        if (currentTween != null) { TweenExtensions.Kill(currentTween); currentTween = null; }
    }

    /// <summary>
    /// Shared by all instances; only Shuriken_Default bullets change it.
    /// </summary>
    public static int shurikenActiveCount;

    /// <summary>
    /// Shared flag set when a tiger's hit actually damages the player; TigerTransformation clears
    /// it.
    /// </summary>
    public static bool tigerHasHitPlayer;

    #region Adding Resonance Stuff
    public bool HasTakenHit { get; set; }
    public bool CanTakeHit { get; set; }

    /// <summary>
    /// hitEffect and attackerCollider can be null whenever this is not the boss.
    /// </summary>
    public void TakeHit(float amount, int direction, HitEffectsScript.HitEffect hitEffect, Collider2D attackerCollider)
    {
        // Only a walking cat that has not yet exploded reacts to incoming hits: it shows hit
        // effects, reports the hit and explodes, while every other kind ignores damage.
        if (thisBulletType == pinkBulletType.WalkingCat && !isExploding)
        {
            hitEffectsScript.InstantiateAppropriateHitEffectsAndSounds(hitEffect, hitbox, attackerCollider, HitEffectsScript.TargetType.NoEffectTarget);

            HasTakenHit = true;
            Explode();
        }
    }
    #endregion

    [SerializeField] HitEffectsScript hitEffectsScript;
    bool alreadyHitPlayer;

    FMOD.Studio.EventInstance soundLoop;
}
