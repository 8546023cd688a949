/*
 * Drops a pooled rock at a set speed with a random spin direction and a random starting sprite. It
 * explodes either on a character it damages or on a wall or ground. Explode freezes the body and
 * zeroes gravity, which is why Awake saves the starting gravity scale and OnEnable puts it back. A
 * wall or ground impact also spawns a water object, hides the rock and returns it to the pool one
 * second later. The static lastCollapseHitTime is shared by every rock and records when any rock
 * last hit the player.
 */
using Rewired;
using UnityEngine;

public class TairaOrangeRock : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Animator anim;
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private Collider2D hitbox;
    [SerializeField] private ParticleSystem trailParticles;

    [SerializeField] private GameObject lightObj;

    private TairaBossScript tairaBoss;
    private bool isExploding;
    private bool alreadyHitPlayer;
    public static float lastCollapseHitTime;
    public bool HasTakenHit { get; set; }
    private float startingGravityScale;

    private void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();

        startingGravityScale = rb.gravityScale;
    }

    private void OnEnable()
    {
        lightObj.SetActive(true);
        anim.enabled = true;

        alreadyHitPlayer = false;
        HasTakenHit = false;
        isExploding = false;

        anim.SetBool("explode", false);
        rb.velocity = new Vector2(0f, -tairaBoss.tairaData.orangeRockFallSpeed);
        // This undoes the zero gravity that Explode left on the last use.
        rb.gravityScale = startingGravityScale;

        // The integer Random.Range(0, 2) yields either 0 or 1, so each enable picks one of two
        // values here and, below, one of two spin signs.
        anim.SetInteger("startSpriteModifier", Random.Range(0, 2));

        if (Random.Range(0, 2) == 0)
        {
            rb.angularVelocity = tairaBoss.tairaData.orangeRockRotationSpeed;
        }
        else
        {
            rb.angularVelocity = -tairaBoss.tairaData.orangeRockRotationSpeed;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageTarget = collision.GetComponent<IDamageable>();
        // A damageable collider never reaches the wall and ground branch, even when it fails the
        // layer or repeat-hit check.
        if (damageTarget != null)
        {
            if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && (!collision.CompareTag("PlayerTag") || !alreadyHitPlayer))
            {
                // The direction is -1 when the rock is to the right of the target and 1 otherwise.
                damageTarget.TakeHit(1f, transform.position.x > collision.transform.position.x ? -1 : 1, HitEffectsScript.HitEffect.None);

                // The explosion only happens when the hit landed. A miss leaves the rock falling.
                if (damageTarget.HasTakenHit)
                {
                    anim.SetBool("explode", true);
                    Explode();
                    if (collision.CompareTag("PlayerTag"))
                    {
                        alreadyHitPlayer = true;
                        lastCollapseHitTime = Time.time;
                    }
                }
            }
        }
        else if (!isExploding)
        {
            if (collision.CompareTag("WallTag") || collision.CompareTag("GroundTag"))
            {
                // The water object is placed at y = 0, directly under the rock's x position,
                // whatever height the impact happened at.
                tairaBoss.ActivateObjFromPool(tairaBoss.tairaData.orangeRockHitWaterObj, new Vector2(transform.position.x, 0f), Quaternion.Euler(0f, 0f, 0f));

                AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_orange_rockImpact, transform.position);

                Explode();
                anim.enabled = false;
                spriteRenderer.sprite = null;
                lightObj.SetActive(false);
                hitbox.enabled = false;
                // Clearing the sprite and disabling the hitbox hide the rock at once, while the
                // one-second delay lets the stopped trail particles fade before the object is
                // pooled.
                Invoke(nameof(DestroyThisIfPossible), 1f);
            }
        }
    }

    private void Explode()
    {
        trailParticles.Stop();

        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.orangeRockShakeIntensityAndDuration.x, tairaBoss.tairaData.orangeRockShakeIntensityAndDuration.y, 0);

        isExploding = true;
        rb.velocity = Vector2.zero;
        rb.angularVelocity = 0f;
        rb.gravityScale = 0f;
    }

    private void DestroyThisIfPossible()
    {
        // The object is only returned while it is still active.
        if (gameObject.activeSelf && tairaBoss != null)
        {
            tairaBoss.ReturnToPool(gameObject);
        }
    }
}
