/*
 * Runs a falling jade comet taken from the boss's pool. Each activation resets its flags and timer
 * and restarts its looping sound, FixedUpdate drives it straight down at a speed read from the
 * boss data curve, and trigger contacts either damage characters or, on the ground, start the
 * explosion. Explode pins it at the configured ground height and fires the animator trigger, and
 * the animation then calls ReturnToPool, which fades the sound and gives the object back to the
 * boss.
 */
using UnityEngine;
using UnityEngine.Events;

public class TairaJadeComet : MonoBehaviour
{
    [SerializeField] Collider2D thisCollider;
    [SerializeField] Rigidbody2D rb;
    [SerializeField] Animator anim;

    private TairaBossScript tairaBoss;
    private bool alreadyHit = false;
    private bool isExploding;
    private float curveTime;

    /// <summary>
    /// Created once and reused: ReturnToPool only stops it, so it stays valid and OnEnable restarts
    /// the same instance.
    /// </summary>
    private FMOD.Studio.EventInstance loopSound;

    private void Awake()
    {
        tairaBoss = FindObjectOfType<TairaBossScript>();

    }

    private void OnEnable()
    {
        alreadyHit = false;
        isExploding = false;
        curveTime = 0f;
        if (!loopSound.isValid())
        {
            loopSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_jade_comet_impact);
        }
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(loopSound, gameObject);
        loopSound.start();
    }

    private void FixedUpdate()
    {
        if (!isExploding)
        {
            // In FixedUpdate Time.deltaTime is the fixed step, so curveTime is seconds since
            // activation; a curve value of 6 at 0.5 s gives velocity (0, -6).
            curveTime += Time.deltaTime;
            rb.velocity = tairaBoss.tairaData.jadeCometSpeedCurve.Evaluate(curveTime) * Vector2.down;
        } else
        {
            rb.velocity = Vector2.zero;
        }
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable _hittableObject = collision.GetComponent<IDamageable>();

        // Other damageables on the character layer are hit on every stay frame; the player only
        // until one hit lands this activation.
        if (collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer && _hittableObject != null && (!collision.CompareTag("PlayerTag") || !alreadyHit))
        {
            GameMaster.EnemyDownwardsHitOnPlayer = true;

            int dirToHit;

            //Bounce direction is opposite to obj - for ex: obj is on the right side of colliders center
            if (thisCollider.bounds.center.x > collision.bounds.center.x)
            {
                dirToHit = -1;
            }
            //bounce to the right
            else
            {
                dirToHit = 1;
            }

            _hittableObject.TakeHit(1, dirToHit, HitEffectsScript.HitEffect.None);

            if (_hittableObject.HasTakenHit && collision.CompareTag("PlayerTag"))
            {
                alreadyHit = true;
            }
        }

        else if (!isExploding && collision.gameObject.layer == (int)GameMaster.Layers.GroundLayer)
        {
            Explode();
        }
    }

    private void Explode()
    {
        isExploding = true;
        GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.jadeCometScreenShakeValues.x, tairaBoss.tairaData.jadeCometScreenShakeValues.y, 1);
        transform.position = new Vector2(transform.position.x, tairaBoss.tairaData.jadeCometGroundHeight);
        anim.SetTrigger("explode");
    }

    //Called By Animation
    public void ReturnToPool()
    {
        if (gameObject != null && tairaBoss != null)
        {
            if (loopSound.isValid())
            {
                loopSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
            tairaBoss.ReturnToPool(gameObject);
        }
    }
}
