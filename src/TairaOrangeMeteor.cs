/*
 * Moves a pooled meteor straight down its own up axis. It damages characters it overlaps and
 * explodes once when it reaches ground. The looping fall sound is created once per object and
 * restarted on each enable, so it survives the trip back to the pool. The explosion stops the
 * loop, shakes the camera, triggers the explode animation and shows the water effects.
 * DestroyThisIfPossible then hands the object back to the boss pool.
 */
using Rewired;
using UnityEngine;

public class TairaOrangeMeteor : MonoBehaviour
{
    [SerializeField] private GameObject waterEffectsObj;
    private Rigidbody2D rb;
    private TairaBossScript tairaBoss;
    private Animator anim;
    private bool isExploding;
    private bool alreadyHit;
    private FMOD.Studio.EventInstance loopSound;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        tairaBoss = FindObjectOfType<TairaBossScript>();
    }

    private void OnEnable()
    {
        isExploding = false;
        alreadyHit = false;
        // Pooled objects keep their old state, so each enable clears both flags and sets the fall
        // velocity again.
        rb.velocity = -1f * tairaBoss.tairaData.orangeMeteorFallSpeed * transform.up;

        waterEffectsObj.SetActive(false);

        if (!loopSound.isValid())
        {
            loopSound = AudioSingletonScript.Instance.CreateEventInstance(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_orange_meteor_loop);
        }
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(loopSound, gameObject, false);
        loopSound.start();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageTarget = collision.GetComponent<IDamageable>();
        if (damageTarget != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer)
        {
            // The player is hit at most once per meteor, while other characters are hit on every
            // frame they overlap it.
            if (!collision.CompareTag("PlayerTag") || !alreadyHit)
            {
                if (collision.CompareTag("PlayerTag"))
                {
                    GameMaster.EnemyDownwardsHitOnPlayer = true;
                }
                // The hit direction comes from the sign of the meteor's right axis and not from
                // the target's position.
                damageTarget.TakeHit(2f, transform.right.x >= 0 ? 1 : -1, HitEffectsScript.HitEffect.None);

                if (collision.CompareTag("PlayerTag") && damageTarget.HasTakenHit)
                {
                    // This is only set if the hit actually landed, so a player who took no damage
                    // can still be hit on a later frame.
                    alreadyHit = true;
                }
                // Returning here skips the ground check for this frame. Once the player has been
                // hit, their contact falls through to it.
                return;
            }
        }

        if (!isExploding && collision.CompareTag("GroundTag"))
        {
            loopSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

            GameMaster.gameMasterStaticRef.QueueShakeCamera(tairaBoss.tairaData.orangeMeteorShakeIntensityAndDuration.x, tairaBoss.tairaData.orangeMeteorShakeIntensityAndDuration.y, 2);

            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.taira_orange_meteor_impact, transform.position);

            // The isExploding guard makes the impact happen only once, even though OnTriggerStay2D
            // keeps firing while the meteor overlaps the ground.
            isExploding = true;
            anim.SetTrigger("tairaExplodeTrigger");
            rb.velocity = Vector2.zero;

            waterEffectsObj.SetActive(true);
        }
    }

    public void DestroyThisIfPossible()
    {
        if (gameObject != null && tairaBoss != null)
        {
            tairaBoss.ReturnToPool(gameObject);
        }
    }
}
