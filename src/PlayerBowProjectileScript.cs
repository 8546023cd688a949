/*
 * Pooled arrow that flies along its local right axis at the player's bow speed until it hits a
 * damageable, a ground collider or an allowed wall, or until arrowMaxDuration runs out. OnEnable
 * resets the per-shot state and starts a looping sound attached to the arrow. OnTriggerStay2D
 * deals damage and calls Explode, which stops particles and sound, fixes the position and sets
 * isExploding so FixedUpdate holds the arrow still. ReturnToPool then hands the object back to the
 * player's pool list and deactivates it.
 */
using FMOD.Studio;
using FMODUnity;
using System.Collections.Generic;
using UnityEngine;

public class PlayerBowProjectileScript : MonoBehaviour
{
    [SerializeField] private float arrowMaxDuration = 1.5f;
    [SerializeField] private int timelinePos;
    [SerializeField] private Transform auxTransform;
    [SerializeField] private Animator anim;
    [SerializeField] private ParticleSystem[] particleSystems;

    private Collider2D hitbox;

    private Player player;
    private Rigidbody2D rb;

    /// <summary>
    /// Targets this arrow has already damaged since it was enabled; OnEnable clears it so each shot
    /// starts with an empty list.
    /// </summary>
    private List<IDamageable> damagedReferenceList = new List<IDamageable>();

    private float startTime;
    private int projectileDirection;
    private bool isExploding;
    private bool canCollideWithWall;

    private EventInstance arrowLoopSound;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        hitbox = GetComponent<Collider2D>();

        player = FindObjectOfType<Player>();
    }

    private void OnEnable()
    {
        damagedReferenceList.Clear();

        isExploding = false;

        startTime = Time.time;

        // The direction comes from the rigidbody's rotation at enable time, so the rotation must
        // be set before the object is activated. 0 and -180 are horizontal shots that may hit
        // walls, while 90 and -90 are vertical shots that ignore walls. Any other angle leaves the
        // values from the previous shot in place.
        if (rb.rotation == 0)
        {
            projectileDirection = 1;
            canCollideWithWall = true;
        }
        else if (rb.rotation == -180)
        {
            projectileDirection = -1;
            canCollideWithWall = true;
        }
        else if (rb.rotation == 90)
        {
            projectileDirection = 2;
            canCollideWithWall = false;
        }
        else if (rb.rotation == -90)
        {
            projectileDirection = 3;
            canCollideWithWall = false;
        }

        // Any earlier loop instance is released before a new one is created, so a reused arrow
        // keeps at most one loop running.
        if (arrowLoopSound.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(arrowLoopSound);
        }

        arrowLoopSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyanBasicArrowLoop);
        RuntimeManager.AttachInstanceToGameObject(arrowLoopSound, gameObject, false);
        arrowLoopSound.start();
    }

    private void FixedUpdate()
    {
        if (!isExploding)
        {
            rb.velocity = player.playerData.playerBowData.bowProjectileSpeed * transform.right;

            // With the default 1.5, an arrow enabled at time 10.0 explodes in place on the first
            // physics step at or after 11.5.
            if (Time.time >= startTime + arrowMaxDuration)
            {
                Explode(transform.position);
            }
        }
        else
        {
            rb.velocity = Vector2.zero;
        }
    }

    private bool CheckIfReferenceIsInList(IDamageable reference)
    {
        for (int c = 0; c < damagedReferenceList.Count; c++)
        {
            if (damagedReferenceList[c] == reference)
            {
                return true;
            }
        }
        return false;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable iDamageable = collision.GetComponent<IDamageable>();
        if (iDamageable != null)
        {
            // A target that is not yet in this arrow's list has its HasTakenHit flag cleared, so a
            // flag left set by another source does not stop the first hit from this arrow. Targets
            // already in the list keep their flag and are not hit again.
            if (!CheckIfReferenceIsInList(iDamageable))
            {
                iDamageable.HasTakenHit = false;
            }

            if (!iDamageable.HasTakenHit)
            {
                Vector2 col = collision.ClosestPoint(auxTransform.position);
                int x;

                // Both branches test the same condition: contact left of auxTransform gives x = 1
                // and a hit direction of -1, and contact to the right gives x = -1 and direction
                // 1.
                if (col.x < auxTransform.position.x)
                {
                    x = 1;
                }
                else
                {
                    x = -1;
                }

                if (col.x < auxTransform.position.x)
                {
                    projectileDirection = -1;
                }
                else
                {
                    projectileDirection = 1;
                }

                iDamageable.TakeHit(player.playerData.playerBowData.bowDamage, projectileDirection, HitEffectsScript.HitEffect.Bow, hitbox);

                // HasTakenHit is read again after TakeHit, so only a hit the target accepted is
                // recorded, gives bow usage points and makes the arrow explode.
                if (iDamageable.HasTakenHit)
                {
                    damagedReferenceList.Add(iDamageable);

                    player.IncreaseMostUsedSkillsTemporaryList(DataSingleton.Kami.CYAN, player.playerData.playerBowData.bowUsagePointsHit);

                    if (!isExploding)
                    {
                        // The explosion is nudged 0.01 toward the arrow's side of the contact; for
                        // example, contact at x = 4.0 left of auxTransform places it at 4.01.
                        Explode(new Vector2(col.x + 0.01f * x, col.y));
                    }
                }
            }
        }

        if (!isExploding)
        {
            // Ground always stops the arrow, but walls stop it only when OnEnable allowed it,
            // which is the horizontal case; the explosion sits at the point on the collider
            // closest to auxTransform.
            if ((collision.CompareTag("WallTag") && canCollideWithWall) || collision.CompareTag("GroundTag"))
            {
                Explode(collision.ClosestPoint(auxTransform.position));

                player.gameMaster.QueueShakeCamera(player.playerData.playerBowData.bowShakeIntensity, player.playerData.playerBowData.bowShakeDuration, 0);
            }
        }
    }

    private void Explode(Vector2 position)
    {
        for (int c = 0; c < particleSystems.Length; c++)
        {
            particleSystems[c].Stop();
        }

        if (arrowLoopSound.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(arrowLoopSound);
        }

        gameObject.transform.position = position;
        AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.cyanBasicArrowExplosion, position);
        anim.SetTrigger("explosion");
        // Once this is set, FixedUpdate keeps velocity at zero and OnTriggerStay2D skips the wall
        // and ground check and the explosion after a hit, so the arrow explodes only once per
        // shot.
        isExploding = true;
        rb.velocity = Vector2.zero;
    }

    /// <summary>
    /// Releases the loop sound if it is still valid, adds the object back to the player's pool
    /// list, then deactivates it and resets its position and rotation to zero.
    /// </summary>
    private void ReturnToPool()
    {
        if (arrowLoopSound.isValid())
        {
            AudioSingletonScript.Instance.StopAndReleaseEventInstance(arrowLoopSound);
        }

        player.gameObjectPoolPlayer.Add(gameObject);
        gameObject.SetActive(false);
        gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0, 0, 0));
    }
}
