/*
 * Damages targets on the character layer that stay inside a pooled mandala bomb, sets its scale on
 * each activation and queues a camera shake. The static bigMandala flag, shared by every bomb,
 * picks scale, sound and shake, so it must be set before a bomb is enabled. alreadyHit limits the
 * player to one hit per activation and is reset in OnEnable for reuse from the pool. ReturnToPool
 * hands the object back to BossYellow's pool and drops it from the active bomb list.
 */
using UnityEngine;

public class BossYellowMandalaBomb : MonoBehaviour
{
    [SerializeField] private Collider2D hitbox;
    private BossYellow bossYellow;

    private bool alreadyHit;

    public static bool bigMandala = false;

    private void Awake()
    {
        // Uses the first BossYellow found in the scene; every bomb reads its data and pool from
        // it.
        bossYellow = FindObjectOfType<BossYellow>();
    }

    private void OnEnable()
    {
        if (bigMandala)
        {
            transform.localScale = Vector2.one * bossYellow.bossYellowData.mandalaBigScale;
        }
        else
        {
            transform.localScale = Vector2.one * bossYellow.bossYellowData.mandalaDefaultScale;
            // Only the default size plays the bomb sound here.
            AudioSingletonScript.Instance.PlayOneShot(AudioSingletonScript.Instance.fmodEventsData.fmodBossData.yellowMandalaBomb, transform.position);
        }
        alreadyHit = false;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        IDamageable damageable = collision.GetComponent<IDamageable>();
        if (damageable != null && collision.gameObject.layer == (int)GameMaster.Layers.CharacterLayer) //Check if can be hit and is player layer
        {
            // Other damageables are hit on every physics step they overlap.
            if (!collision.CompareTag("PlayerTag") || !alreadyHit) //Player can only take 1 hit
            {
                if (collision.CompareTag("PlayerTag"))
                {
                    if (collision.ClosestPoint(hitbox.bounds.center).y >= collision.bounds.center.y + collision.bounds.extents.y - 0.01f)
                    {
                        GameMaster.EnemyDownwardsHitOnPlayer = true;
                    }
                }
                int direction;
                // If the target centre lies inside the hitbox, ClosestPoint returns that centre
                // itself. Example: hitbox centre x 0 and target centre x 0.4 give 1; a target at
                // exactly x 0 gives -1.
                if (hitbox.ClosestPoint(collision.bounds.center).x > hitbox.bounds.center.x)
                {
                    direction = 1;
                }
                else
                {
                    direction = -1;
                }

                damageable.TakeHit(bossYellow.bossYellowData.mandalaBombDamage, direction, HitEffectsScript.HitEffect.None, hitbox);

                if (collision.CompareTag("PlayerTag"))
                {
                    if (damageable.HasTakenHit)
                    {
                        alreadyHit = true;
                    }
                }
            }
        }
    }

    public void StartShake()
    {
        if (bigMandala)
        {
            // Big bombs use the frenzy values with a last argument of 1; default bombs use their
            // own values with 0.
            bossYellow.gameMaster.QueueShakeCamera(bossYellow.bossYellowData.mandalaFrenzyMoonExplosionShakeIntAndDur.x, bossYellow.bossYellowData.mandalaFrenzyMoonExplosionShakeIntAndDur.y, 1);
        }
        else
        {
            GameMaster.gameMasterStaticRef.QueueShakeCamera(bossYellow.bossYellowData.mandalaBombShakeIntensityAndDuration.x, bossYellow.bossYellowData.mandalaBombShakeIntensityAndDuration.y, 0);
        }
    }

    private void ReturnToPool()
    {
        // The activeSelf check stops a second call from adding the same object to the pool twice.
        if (gameObject.activeSelf && bossYellow != null)
        {
            bossYellow.gameObjectPoolBossYellow.Add(gameObject);
            gameObject.SetActive(false);
            gameObject.transform.SetPositionAndRotation(Vector3.zero, Quaternion.Euler(0f, 0f, 0f));

            if (bossYellow.mandalaBombsList.Contains(gameObject))
            {
                bossYellow.mandalaBombsList.Remove(gameObject);
            }
        }
    }
}
