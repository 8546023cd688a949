/*
 * Drives one pooled banner attack in two timed phases. During the follow time after OnEnable, a
 * tween raises the banner three units while Update eases its X toward a point ahead of the current
 * enemy target, clamped to the arena. After the extra hold time, it falls by tween to a height
 * picked from the arena section that LateUpdate last recorded. Until the fall starts, LateUpdate
 * keeps only the matching aftershock indicator lit. When the fall tween completes, it plays
 * sounds, shakes the camera and activates one aftershock object, while OnTriggerStay2D damages
 * characters the banner touches.
 */
using DG.Tweening;
using FMODUnity;
using UnityEngine;

public class CyanBannerScript : MonoBehaviour     // Script for a banner that the boss crosses over the screen with, which reactivates a different
{                                                 // aftershock object (like a breaking floor) when it hits the ground to don't leave it passable anymore

    private Animator anim;
    private BossCyan bossCyan;

    /// <summary>
    /// Set on each enable; both the follow window and the moment of the fall are measured from it.
    /// </summary>
    private float startTime;
    /// <summary>
    /// Once true it stays true until the next enable, ending the X follow, the fall check and
    /// LateUpdate's section and indicator updates.
    /// </summary>
    private bool startedToFall;
    private float speed;
    private Vector2 targetPosition;
    private float spawnPositionY;
    /// <summary>
    /// 1 is left, 2 is central and 3 is right, as written by LateUpdate; only 2 makes the fall land
    /// at the arena floor height, the others use the platform height.
    /// </summary>
    private int arenaSection;

    /// <summary>
    /// Holds whichever tween is running, rise or fall, and is nulled on completion so OnDisable
    /// only kills a live one.
    /// </summary>
    private Tween currentTween;

    private Transform followTransform;
    private float followPositionX;
    /// <summary>
    /// Reset to true on each enable and cleared after a landed hit on the player, so the player
    /// takes at most one landed hit per activation while other damageables can be hit on every
    /// trigger stay.
    /// </summary>
    private bool newAttack;
    private Rigidbody2D targetRb;

    private float followAheadDistance;
    private int followAheadDirection;

    private void Awake()
    {
        anim = GetComponent<Animator>();
        bossCyan = FindObjectOfType<BossCyan>();
    }

    private void OnEnable()
    {
        // Index 0 of the shared target list is the tracked target, and the lead point starts at
        // its current X.
        followTransform = GameMaster.CurrentTargetForEnemiesList[0];
        followPositionX = followTransform.position.x;
        targetRb = followTransform.GetComponentInParent<Rigidbody2D>();
        newAttack = true;

        startTime = Time.time;
        startedToFall = false;
        speed = bossCyan.bossCyanData.bannerFallSpeed;
        spawnPositionY = transform.position.y;
        // Rises 3 units above the spawn height over exactly the follow window, so the rise ends
        // when target tracking stops.
        currentTween = transform.DOMoveY(spawnPositionY + 3, bossCyan.bossCyanData.bannerFollowTime).SetEase(Ease.OutSine).OnComplete(() => { currentTween = null; });
    }

    private void Update()
    {
        if (Time.time < startTime + bossCyan.bossCyanData.bannerFollowTime) // Updating target's position while time hasn't ended yet
        {
            // A new target at index 0 is adopted only when it is not tagged as the player;
            // otherwise the banner keeps its previous target.
            if (followTransform != GameMaster.CurrentTargetForEnemiesList[0]) // Updating target if it has changed
            {       
                if(GameMaster.CurrentTargetForEnemiesList[0].gameObject.CompareTag("PlayerTag") == false)
                {
                    followTransform = GameMaster.CurrentTargetForEnemiesList[0];
                    targetRb = followTransform.GetComponentInParent<Rigidbody2D>();
                }
            }

            // Reset every frame so a missing or inactive target, or one without a Rigidbody2D,
            // gets no lead.
            followAheadDistance = 0;
            if (followTransform != null && followTransform.gameObject.activeSelf == true)
            {
                if (targetRb != null)
                {
                    // While the player dodge-rolls and strong winds are off, the lead is the full
                    // distance in the player's facing direction.
                    if (followTransform.CompareTag("PlayerTag") == true && bossCyan.Player.StateMachine.CurrentState == bossCyan.Player.DodgeRollState 
                                                                                && bossCyan.StrongWindsActive == false)
                    {
                        followAheadDistance = bossCyan.bossCyanData.bannerFollowAheadDistance;
                        followAheadDirection = bossCyan.Player.FacingDirection;
                    }
                    else
                    {
                        // Otherwise the lead scales with horizontal speed. Example: lead 2, max
                        // speed 10 and velocity.x of -5 give InverseLerp 0.5, a lead of 1 and
                        // direction -1; speeds at or above the max give the full lead.
                        followAheadDistance = Mathf.Lerp(0, bossCyan.bossCyanData.bannerFollowAheadDistance, 
                            (Mathf.InverseLerp(0, bossCyan.bossCyanData.bannerFollowAheadTargetMaxSpeed, Mathf.Abs(targetRb.velocity.x))));

                        // Zero velocity counts as rightward, which has no effect because the lead
                        // is then zero.
                        if (targetRb.velocity.x >= 0)
                        {
                            followAheadDirection = 1;
                        }
                        else
                        {
                            followAheadDirection = -1;
                        }
                    }                    
                }

                // Continuing the example, a target at x 8 gives followPositionX 7. After the
                // follow window this value stays frozen, and the banner keeps easing toward it
                // during the hold.
                followPositionX = followTransform.position.x + (followAheadDistance * followAheadDirection);
            }
        }

        if (!startedToFall) // Starts the movement when it's time
        {
            // The fall starts once the follow time plus the hold time have passed since enable;
            // until then the else branch keeps moving X.
            if (Time.time >= startTime + bossCyan.bossCyanData.bannerFollowTime + bossCyan.bossCyanData.bannerHoldTime)
            {
                float targetHeight;

                // This reads the section that LateUpdate stored on the previous frame, because
                // LateUpdate stops updating it once startedToFall is set.
                if (arenaSection == 2)
                {
                    targetHeight = bossCyan.bossCyanData.arenaFloorHeight;
                }
                else
                {
                    targetHeight = bossCyan.bossCyanData.cyanPlatformsHeight;
                }
                // X is the banner's current position, so it drops straight down, landing the added
                // distance above the chosen surface height.
                targetPosition = new Vector2(transform.position.x, targetHeight + bossCyan.bossCyanData.bannerAddedDistanceWhenGrounded);
                // Setting the flag here ends tracking and LateUpdate's indicator updates, so the
                // DisableEffect calls below clear whichever indicator was lit.
                startedToFall = true;
                anim.SetTrigger("fall");
                BannerFall();   

                // Disable indicators of other arena sections

                bossCyan.cyanBannerAftershockFloor.CyanBannerIndicatorScript.DisableEffect();
                bossCyan.cyanBannerAftershockPlatformRight.CyanBannerIndicatorScript.DisableEffect();
                bossCyan.cyanBannerAftershockPlatformLeft.CyanBannerIndicatorScript.DisableEffect();
            }
            else // Update banner position while waiting to fall
            {
                // Each frame moves a fraction bannerFollowXSpeed * deltaTime of the remaining gap,
                // which makes the smoothing depend on frame rate; the result is clamped to
                // arenaLimitsX while Y stays where the rise tween put it.
                transform.position = new Vector3(Mathf.Clamp(Mathf.Lerp(transform.position.x, followPositionX, 
                    bossCyan.bossCyanData.bannerFollowXSpeed * Time.deltaTime), bossCyan.bossCyanData.arenaLimitsX.x, bossCyan.bossCyanData.arenaLimitsX.y), transform.position.y, transform.position.z);
            }                 
        }
    }

    private void LateUpdate() // Update the aftershock indicator objects
    {
        // Left edge of the arena. Example: midpoint 0, size 30 and platform length 8 give a start
        // of -15, so X below -7 is section 1, X below 7 is section 2 and anything else is section
        // 3.
        float proportionalArenaStart = bossCyan.bossCyanData.cyanArenaHorizontalMidPoint - (bossCyan.bossCyanData.cyanArenaHorizontalSize / 2);

        // While the banner is still following, exactly one indicator is active after each frame.
        if (!startedToFall)
        {
            if (transform.position.x < proportionalArenaStart + bossCyan.bossCyanData.bannerPlatformLength) // Banner in left side of the arena
            {
                arenaSection = 1;
                bossCyan.cyanBannerAftershockPlatformLeft.CyanBannerIndicatorScript.ActivateEffect();
                bossCyan.cyanBannerAftershockPlatformRight.CyanBannerIndicatorScript.DisableEffect();
                bossCyan.cyanBannerAftershockFloor.CyanBannerIndicatorScript.DisableEffect();
            }
            else if (transform.position.x < (proportionalArenaStart + bossCyan.bossCyanData.cyanArenaHorizontalSize) - bossCyan.bossCyanData.bannerPlatformLength) 
            {     // Banner in central part of the arena
                arenaSection = 2;
                bossCyan.cyanBannerAftershockFloor.CyanBannerIndicatorScript.ActivateEffect();
                bossCyan.cyanBannerAftershockPlatformRight.CyanBannerIndicatorScript.DisableEffect();
                bossCyan.cyanBannerAftershockPlatformLeft.CyanBannerIndicatorScript.DisableEffect();
            }
            else
            {   // Banner in right side of the arena
                arenaSection = 3;
                bossCyan.cyanBannerAftershockPlatformRight.CyanBannerIndicatorScript.ActivateEffect();
                bossCyan.cyanBannerAftershockFloor.CyanBannerIndicatorScript.DisableEffect();
                bossCyan.cyanBannerAftershockPlatformLeft.CyanBannerIndicatorScript.DisableEffect();
            }
        }    
    }

    private void OnTriggerStay2D(Collider2D collision) // Activates if the banner is falling to hit something
    {
        IDamageable target = collision.GetComponent<IDamageable>();

        if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && target != null) // Hitting an enemy
        {
            if (collision.gameObject.CompareTag("PlayerTag") == false || newAttack == true)
            {
                if (collision.gameObject.CompareTag("PlayerTag"))
                {
                    // Set for any player contact before TakeHit, with no check of where the banner
                    // touched.
                    GameMaster.EnemyDownwardsHitOnPlayer = true;
                }
                int hitDamage = bossCyan.bossCyanData.bannerDamage;
                // Damage comes from the boss data, and the direction argument is the fixed value 2
                // rather than a left or right sign.
                target.TakeHit(hitDamage, 2, HitEffectsScript.HitEffect.None);

                if (collision.gameObject.CompareTag("PlayerTag") && target.HasTakenHit == true) // Mark logic if it hit player
                {                    
                    // Only a landed hit clears newAttack, so a contact that does not land lets the
                    // banner try again on later trigger stays; the mark explodes only when that
                    // hit also dealt damage.
                    newAttack = false;
                    if (bossCyan.Player.HasTakenDamage == true && bossCyan.CurrentMark != null)
                    {
                        bossCyan.CurrentMark.ExplodeMark();                       
                    }
                }
            }
        }
    }

    private void BannerFall() 
    {
        // DOMove's second argument is a duration in seconds, so bannerFallSpeed sets how long the
        // fall takes rather than a velocity.
        currentTween = transform.DOMove(targetPosition, speed).SetEase(Ease.InOutSine)
            .OnComplete(() => {
                currentTween = null;
                AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanWarBanner_HitGround, transform.position);
                AudioSingletonScript.Instance.PlayOneShot(bossCyan.fmodEventsData.fmodBossData.cyanWarBanner_Aftershock, transform.position);
                bossCyan.gameMaster.QueueShakeCamera(bossCyan.bossCyanData.bannerShakeIntensity, bossCyan.bossCyanData.bannerShakeDuration, 1);
                anim.SetTrigger("grounded");

            // Logic to activate a different aftershock platforms for each arena section (floor or left/right platforms)

                if (targetPosition.y < 1)
                {
                    // One aftershock object is activated per fall, chosen from targetPosition
                    // rather than from arenaSection.
                    bossCyan.cyanBannerAftershockFloor.gameObject.SetActive(true);
                }
                else if (targetPosition.x < 20) 
                {
                    bossCyan.cyanBannerAftershockPlatformLeft.gameObject.SetActive(true);
                }
                else
                {
                    bossCyan.cyanBannerAftershockPlatformRight.gameObject.SetActive(true);
                }
        });
    }

    public void ReturnToPool()
    {
        if (gameObject.activeSelf) // To avoid returning more than one instance
        {
            bossCyan.ReturnObjectToPool(gameObject);
        }
    }

    private void OnDisable()
    {
        // Killing the running tween stops a rise or fall from continuing on a pooled, inactive
        // banner, and its completion callback never fires.
        if (currentTween != null)
        {
            currentTween.Kill();
        }        
    }
}
