/*
 * Drives one salt projectile of the orange boss that jumps in an arc and splits into two smaller
 * salts when it lands. On enable it reads the shared generation index and uses it to pick its
 * scale, jump distance, height and duration from the boss data, then starts a DOTween jump. Update
 * marks the salt as falling once half the jump has passed. OnTriggerStay2D then decides between a
 * player or decoy hit, a plain stop, or a ground split. Every path goes through Explode, which
 * hides the salt, may spawn two children from the pool, and hands the object back to the pool
 * after a delay.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class BossOrangeSaltProjectile : MonoBehaviour
{
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private Collider2D hitbox;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Sprite[] possibleSprites;
    [SerializeField] private GameObject saltFloorExplosionObj;
    [SerializeField] private float delayToReturnToPool = 1.5f;

    /// <summary>
    /// Shared by all salts. Each salt copies it on enable, and it is raised by at most one step per
    /// split in Explode.
    /// </summary>
    public static int globalDivisionIndex;
    private int localDivisionIndex;
    /// <summary>
    /// Once a player hit sets this, every salt skips the player-layer branch for as long as it
    /// stays true.
    /// </summary>
    public static bool saltAlreadyHitPlayer;
    /// <summary>
    /// Live salt count, raised in each OnEnable and lowered in each Explode.
    /// </summary>
    public static int saltTotalNumber;
    private Tween currentTween;
    private BossOrange bossOrange;
    private Vector3 workVector;
    private bool isExploding;
    private float lastHeight;
    private bool isFalling;
    private float tweenDuration, startTime;

    private void Awake()
    {
        bossOrange = FindObjectOfType<BossOrange>();
    }

    private void OnEnable()
    {
        startTime = Time.time;
        hitbox.enabled = true;
        saltFloorExplosionObj.SetActive(false);
        spriteRenderer.enabled = true;
        spriteRenderer.sprite = possibleSprites[UnityEngine.Random.Range(0, possibleSprites.Length)];
        saltTotalNumber++;
        isFalling = false;
        lastHeight = transform.position.y;

        // The local copy fixes this salt's generation, so later splits by other salts do not
        // change its size or path.
        localDivisionIndex = globalDivisionIndex;
        isExploding = false;
        //scale
        workVector.Set(bossOrange.bossOrangeData.saltScaleArray[localDivisionIndex], bossOrange.bossOrangeData.saltScaleArray[localDivisionIndex], transform.localScale.z);
        transform.localScale = workVector;

        //calculate target
        float targetPositionX;
        // A first-generation salt aims past the current target, at least saltMinDistanceFromBoss
        // away. Example: salt at x 0, target at x 3, minimum 5, extents 0.5, facing 1 gives 0 +
        // (0.5 + 0.01 + 5) * 1 = 5.51, which is then clamped to the arena limits.
        if (localDivisionIndex == 0)
        {
            targetPositionX = Mathf.Clamp(Mathf.Abs(transform.position.x - GameMaster.CurrentTargetForEnemiesList[0].position.x), bossOrange.bossOrangeData.saltMinDistanceFromBoss, float.MaxValue);
            targetPositionX = Mathf.Clamp(transform.position.x + (hitbox.bounds.extents.x + 0.01f + targetPositionX) * bossOrange.FacingDirection, bossOrange.bossOrangeData.saltArenaLimitsX.x, bossOrange.bossOrangeData.saltArenaLimitsX.y);
        }
        else
        {
            // Children are spawned with Y rotations of 0 and 180, so transform.right.x is +1 or -1
            // and the two halves jump in opposite directions.
            targetPositionX = transform.position.x + bossOrange.bossOrangeData.saltJumpDistanceArray[localDivisionIndex] * transform.right.x;
        }
        workVector.Set(targetPositionX, bossOrange.bossOrangeData.saltFloorHeight, transform.position.z);
        // A pooled object may still hold a tween from its last use, so that tween is killed before
        // the new jump starts.
        KillCurrentTween();
        tweenDuration = bossOrange.bossOrangeData.saltJumpDurationArray[globalDivisionIndex];
        currentTween = transform.DOJump(workVector, bossOrange.bossOrangeData.saltJumpHeightArray[globalDivisionIndex], 1, tweenDuration)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                // Clearing the reference here means Update looks for the halfway point only while
                // the jump is still running.
                currentTween = null;
            });
    }

    private void Update()
    {
        // With one linear jump the peak is at half the duration, so after that the salt is
        // descending. Only a descending salt can split on ground in OnTriggerStay2D, which stops a
        // salt rising through ground colliders from splitting.
        if (!isFalling)
        {
            if (currentTween != null)
            {
                if (Time.time > startTime + tweenDuration * 0.5f)
                {
                    isFalling = true;
                }
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!isExploding)
        {
            IDamageable hit = collision.GetComponentInParent<IDamageable>();
            if (hit != null)
            {
                // Because && binds tighter than ||, a layer 26 collider passes on its own. A layer
                // 12 collider must also meet all of these: no earlier player hit, BossCanDie true,
                // and the player not in the dash state.
                if (collision.gameObject.layer == 12 && !saltAlreadyHitPlayer && GameMaster.BossCanDie && !(bossOrange.Player.StateMachine.CurrentState == bossOrange.Player.DashState) || collision.gameObject.layer == 26)
                {
                    //Direction hit
                    int d;
                    // d is the direction passed to TakeHit: -1 when the salt is to the right of
                    // the collider, otherwise 1.
                    if (transform.position.x > collision.transform.position.x)
                    {
                        d = -1;
                    }
                    else { d = 1; }

                    // A layer 12 hit while PetalsBorrowedTimeIsActive is true skips the stacking
                    // and falls to the else branch, where it takes the 9999 hit.
                    if (collision.gameObject.layer == 12 && !bossOrange.Player.PetalsBorrowedTimeIsActive)
                    {
                        Explode(false, GameMaster.playerStaticRef.playerPositionVirtual.position);
                        bossOrange.PlayerDevourStacks++;
                        saltAlreadyHitPlayer = true;
                        DataSingleton.Kami k = GameMaster.playerStaticRef.ReturnMostUsedPlayerSkillExceptPetals();
                        // nullKami means there is no skill to mark. Otherwise the HUD entry at the
                        // enum's index is shown and that skill is set to locked.
                        if (k != DataSingleton.Kami.nullKami)
                        {
                            bossOrange.saltHudArray[(int)k].gameObject.SetActive(true);
                            GameMaster.gameMasterStaticRef.SetTargetSkillUnlockedTo(k, false);
                        }
                        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.orange_Salt_MarkStack, transform.position);
                        // The check is >=, so every stack gained at or past the threshold spawns
                        // another ready mark.
                        if (bossOrange.PlayerDevourStacks >= bossOrange.bossOrangeData.devourStacksToReady)
                        {
                            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.orange_Salt_DevourMark, transform.position);
                            Instantiate(bossOrange.bossOrangeData.devourReadyMarkObj, bossOrange.Player.transform.position, Quaternion.Euler(Vector3.zero));
                        }

                    }
                    else
                    {

                        if (collision.gameObject.layer == 26)
                        {
                            Explode(false, collision.bounds.center);
                            bossOrange.Player.KillPlayerDecoyIfPossible();
                        }
                        else
                        {
                            Explode(false, collision.bounds.center);
                            hit.TakeHit(9999f, d, HitEffectsScript.HitEffect.None, null);
                        }
                    }
                }
                else
                {
                    // Damageable colliders that fail the test above stop only child salts, and
                    // only on layers 21 or 17. A first-generation salt passes through them.
                    if (localDivisionIndex > 0 && (collision.gameObject.layer == 21 || collision.gameObject.layer == 17))
                    {
                        Explode(false);
                    }
                }
            }
            else
            {
                // Walls stop any salt without splitting it. Ground splits a salt only after it has
                // started falling.
                if (collision.CompareTag("WallTag"))
                {
                    Explode(false);
                }
                else
                {
                    if (isFalling)
                    {
                        if (collision.CompareTag("GroundTag"))
                        {
                            Explode(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs the shared explode logic first, then shows the pooled hit effect at the given point.
    /// </summary>
    private void Explode(bool divide, Vector2 hitPosition)
    {
        Explode(divide);
        bossOrange.ActivateObjectFromPool(bossOrange.bossOrangeData.saltHitPlayerObj, hitPosition, Quaternion.Euler(Vector3.zero));
    }
    private void Explode(bool divide)
    {
        isExploding = true;
        spriteRenderer.enabled = false;
        hitbox.enabled = false;
        // The floor explosion stays visible until ReturnToPool hides it.
        saltFloorExplosionObj.SetActive(true);
        if (divide)
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.orange_Salt_Split, transform.position);
            // Both children of a split land separately. Only the first lander whose generation
            // still matches the static index raises it. The other child still spawns its own pair
            // if the limit allows. Example with saltNumberOfDivisions 3: 1 salt lands, index 0
            // becomes 1, 2 children are spawned; each child spawns 2 more while the index is 2,
            // giving 4; the next landing raises it to 3 and no more are spawned.
            if (localDivisionIndex == globalDivisionIndex)
            {
                // The raise comes before the spawn calls so the new salts, which copy the static
                // value on enable, take the next generation's entries.
                globalDivisionIndex++;
            }
            if (globalDivisionIndex < bossOrange.bossOrangeData.saltNumberOfDivisions)
            {
                bossOrange.ActivateObjectFromPool(bossOrange.bossOrangeData.saltObj, transform.position, Quaternion.Euler(0, 0, 0));
                bossOrange.ActivateObjectFromPool(bossOrange.bossOrangeData.saltObj, transform.position, Quaternion.Euler(0, 180, 0));
            }
        }
        else
        {
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.orange_Salt_Hit, transform.position);
        }
        // isExploding and the disabled hitbox stop Explode from running twice for one life, so
        // this decrement matches the single increment made in OnEnable.
        saltTotalNumber--;
        KillCurrentTween();
        // Invoke finds the method by its name string, so renaming ReturnToPool breaks the return
        // without a compile error.
        Invoke("ReturnToPool", delayToReturnToPool);
    }

    private void KillCurrentTween()
    {
        if (currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }
    }
    private void ReturnToPool()
    {
        // The explosion is hidden before the object goes back to the pool. OnEnable hides it again
        // on reuse.
        saltFloorExplosionObj.SetActive(false);
        bossOrange.ReturnObjectToPool(gameObject);
    }
}
